/// <summary>
/// 方块组别.
/// </summary>
public enum CellGroupType
{
	None
}
