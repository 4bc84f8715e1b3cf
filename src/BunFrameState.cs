/// <summary>
/// 方块背景状态.
/// </summary>
public enum BunFrameState
{
	Empty,
	Born
}
