/// <summary>
/// 方块状态.
/// </summary>
public enum BunState
{
	Empty,
	Born,
	/// <summary>
	/// Yes is the still state; GameLogic also counts the three Tip states as still.
	/// </summary>
	Yes,
	Moving,
	Unlock,
	Skin,
	Decrease,
	Bug,
	Reborn,
	Reborning,
	Reborned,
	Die,
	Dieing,
	Died,
	Fall,
	Falling,
	Falled,
	Left,
	Lefting,
	Lefed,
	Rebuild,
	Tip,
	Tiping,
	Tiped,
	Link,
	Linking,
	Linked
}
