/// <summary>
/// 方块效果.
/// </summary>
public enum BunEffect
{
	/// <summary>
	/// Bun is the plain tile; GameLogic links only effects in its linkEffects list.
	/// </summary>
	Bun,
	Bomb,
	Cross,
	Colour,
	Push,
	Cage,
	Wood,
	Grass,
	Guid,
	Counter,
	Bug,
	Mud,
	Pet,
	Windmill,
	Step,
	Second,
	Back,
	Score,
	Wall,
	Bombo_Four_H,
	Bombo_Four_V,
	Bombo_Five,
	Bombo_T_Shape
}
