/// <summary>
/// 拥有的道具.
/// </summary>
public struct EffectTool
{
	public string toolName;
	public BunEffect Effect;
}
