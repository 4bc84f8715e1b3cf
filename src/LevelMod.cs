/// <summary>
/// 关卡模式.
/// </summary>
public enum LevelMod
{
	Normal,
	Fog,
	Reborn,
	Left,
	Right,
	Down
}
