/// <summary>
/// 游戏进度.
/// </summary>
public struct GameStatus
{
	public PlayStatus playStatus;
	// 当前关卡，从0开始
	public int currentLevel;
	public ulong totalScore;
	public int stars;
}
