/*
 * Holds one level's goal: its mode, its move count and its collection goals.
 */
using System.Collections;

/// <summary>
/// 关卡目标：Total是步数，Rest是剩余步数，List是TargetValue.
/// </summary>
public struct Target
{
	public TargetSet Set;
	public LevelMod Mod;
	public int Total;
	public int Rest;
	/// <summary>
	/// ArrayList holds boxed TargetValue structs, so any change must be unboxed and stored back.
	/// </summary>
	public ArrayList List;
}
