/// <summary>
/// 方块颜色：Empty是空格，Other是没有颜色的方块.
/// </summary>
public enum BunType
{
	/// <summary>
	/// GameLogic counts only values strictly between Empty and Other as colours.
	/// </summary>
	Empty = 0,
	Red,
	Blue,
	Green,
	Yellow,
	Purple,
	Orange,
	Pink,
	LightGreen,
	LightOrange,
	DarkPink,
	DarkRed,
	DarkYellow,
	Other
}
