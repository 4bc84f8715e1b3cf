/// <summary>
/// 游戏区域大小.
/// </summary>
public class GameSizeItem
{
	public int columns;
	public int rows;
	public float gridWidth;
	public float bunScale;
	public int bunTypeCount;

	/// <summary>
	/// Copies each argument unchanged into the public field of the same name; the fields stay
	/// writable afterwards.
	/// </summary>
	public GameSizeItem(int columns, int rows, float gridWidth, float bunScale, int bunTypeCount)
	{
		this.columns = columns;
		this.rows = rows;
		this.gridWidth = gridWidth;
		this.bunScale = bunScale;
		this.bunTypeCount = bunTypeCount;
	}
}
