/// <summary>
/// 方块动作.
/// </summary>
public enum BunAction
{
	Move,
	Locked
}
