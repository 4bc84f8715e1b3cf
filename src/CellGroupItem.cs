/*
 * Holds one group of grid cells: its group type, the SpriteBun at its center and the list of
 * cells. The list starts empty, so GroupList is non-null unless the setter assigns null.
 */
using System.Collections.Generic;

/// <summary>
/// 方块组.
/// </summary>
public class CellGroupItem
{

	/// <summary>
	/// 分组组别.
	/// </summary>
	private CellGroupType groupType;

	/// <summary>
	/// 组中心.
	/// </summary>
	private SpriteBun centerBun;
	
	/// <summary>
	/// 分组列表.
	/// </summary>
	private List<GridCell> groupList = new List<GridCell>();

	public CellGroupItem ()
	{
	
	}
	
	public CellGroupType GroupType {
		
		get{ return groupType; }
		set{ groupType = value; }
	}	

	public SpriteBun CenterBun {
		
		get{ return centerBun; }
		set{ centerBun = value; }
	}

	public List<GridCell> GroupList {
		
		get{ return groupList; }
		set{ groupList = value; }
	}
	

}
