/// <summary>
/// 收集目标：Rest从0数到Total.
/// </summary>
public struct TargetValue
{
	public BunEffect Effect;
	public int Total;
	public int Rest;
}
