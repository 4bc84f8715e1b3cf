/// <summary>
/// 表格中的一格.
/// </summary>
public class GridCell
{
	public int x;
	public int y;
	public SpriteBun Bun;
	/// <summary>
	/// Each cell gets its own TypeSet instance, starting as an Empty, movable Bun with count 0.
	/// </summary>
	public TypeSet Type = new TypeSet(BunEffect.Bun, BunType.Empty, BunAction.Move, 0);
	public SpriteBunFrame Frame;

	public GridCell(int x, int y)
	{
		this.x = x;
		this.y = y;
	}
}
