/// <summary>
/// 目标类型：计时，计步，收集.
/// </summary>
public enum TargetSet
{
	Empty,
	Move,
	Amount
}
