/// <summary>
/// 游戏状态.
/// </summary>
public enum PlayStatus
{
	Start,
	Loading,
	Waiting,
	Play,
	Moving,
	Pause,
	Buying,
	Clear,
	Next,
	Retry,
	Die,
	Failed
}
