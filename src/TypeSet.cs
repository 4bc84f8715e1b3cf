/// <summary>
/// 方块类型.
/// </summary>
public class TypeSet
{
	public BunEffect Effect;
	public BunType Set;
	public BunAction Action;
	public int Count;

	/// <summary>
	/// TypeSet is a reference type, so cells that share one instance see each other's changes.
	/// </summary>
	public TypeSet(BunEffect effect, BunType set, BunAction action, int count)
	{
		this.Effect = effect;
		this.Set = set;
		this.Action = action;
		this.Count = count;
	}
}
