/*
 * Finds the drawn path between two selected tiles on a board padded with a one-cell border, and
 * returns world points read from BoardPos. link first rebuilds board from grid. It then tries, in
 * order, a straight line, a single turn through either corner cell, and two turns. For two turns
 * it slides each tile outward along its row (expandX) or column (expandY) and joins two reached
 * cells with a straight segment. linkDirect checks and walks each straight segment, and the
 * getGridCell*Id helpers turn cells into board indices: a cell holding a Bun sits at its Bun
 * column and row plus one, and any other cell at its own x and y.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LinkLogic
{
	/// <summary>
	/// World positions indexed in board coordinates, so it must be at least Col by Row; every point
	/// link returns is read from here.
	/// </summary>
	private Vector3[,] boardPos;
	/// <summary>
	/// Playing area without the border; link reads grid[i - 1, j - 1] for each inner board cell, so
	/// grid needs at least Col - 2 columns and Row - 2 rows.
	/// </summary>
	private GridCell[,] grid;
	/// <summary>
	/// Bordered copy built by link; its outer ring holds new GridCells made from their own board
	/// indices.
	/// </summary>
	private GridCell[,] board;
	/// <summary>
	/// Board dimensions including the one-cell border on every side.
	/// </summary>
	private int row, col;

	public LinkLogic ()
	{

	}

	public Vector3[,] BoardPos {
		get {
			return this.boardPos;
		}
		set {
			boardPos = value;
		}
	}
		
	public GridCell[,] Grid {
		get {
			return this.grid;
		}
		set {
			grid = value;
		}
	}

	public GridCell[,] Board {
		get {
			return this.board;
		}
		set {
			board = value;
		}
	}

	public int Row {
		get {
			return this.row;
		}
		set {
			row = value;
		}
	}

	public int Col {
		get {
			return this.col;
		}
		set {
			col = value;
		}
	}	

	/// <summary>
	/// Returns the polyline from p1 to p2: p1's point, the points along each segment, each turn
	/// point and p2's point. The same cell, tiles from different sets, or a pair with no path of at
	/// most two turns all give an empty list.
	/// </summary>
	public List<Vector3> link (GridCell p1, GridCell p2)
	{
		// Rebuilt on every call so it reflects grid as it is now; anything assigned through Board
		// is replaced.
		board = new GridCell[Col, Row];

		for (int i = 0; i < Col; i++) {
			for (int j = 0; j < Row; j++) {
				// Outer ring of the board; every other cell maps one step up and left into grid,
				// e.g. board[1,1] is grid[0,0].
				if (j == 0 || j == (Row - 1) || i == 0 || i == (Col - 1)) {
					board [i, j] = new GridCell (i, j);
				} else {
					board [i, j] = grid [i - 1, j - 1];
				}
			}
		}


		List<Vector3> list = new List<Vector3> ();
		List<GridCell> l1 = new List<GridCell> ();
		List<GridCell> l2 = new List<GridCell> ();	

		if (p1.Equals (p2)) {
			return list;
		}

		// Only tiles of the same set can link; the checks below go from fewest turns to most, and
		// the first success is returned.
		if (p1.Bun.Type.Set == p2.Bun.Type.Set) {
			List<Vector3> tem = linkDirect (p1, p2);
			if (tem != null) {
				Debug.Log ("Link 1");
				list.Add (BoardPos [p1.Bun.Col + 1, p1.Bun.Row + 1]);
				list.AddRange (tem);
				list.Add (BoardPos [p2.Bun.Col + 1, p2.Bun.Row + 1]);
				return list;
			}

			// One-turn corner sharing p1's column and p2's row; Bun coordinates get one added
			// because of the border. Example: p1 at Bun (2,3) and p2 at (5,6) give board[3,7].
			GridCell gc = board [p1.Bun.Col + 1, p2.Bun.Row + 1];

			// The corner is used only if it has no Bun or its type set is Empty.
			if (gc.Bun == null || gc.Type.Set == BunType.Empty) {
				List<Vector3> tem2 = linkDirect (p1, gc);
				List<Vector3> tem3 = linkDirect (gc, p2);
				if (tem2 != null && tem3 != null) {
					Debug.Log ("Link 2");
					list.Add (BoardPos [p1.Bun.Col + 1, p1.Bun.Row + 1]);
					list.AddRange (tem2);
					list.Add (BoardPos [getGridCellColId (gc), getGridCellRowId (gc)]);
					list.AddRange (tem3);
					list.Add (BoardPos [p2.Bun.Col + 1, p2.Bun.Row + 1]);
					return list;
				}
			}

			// Other corner: p2's column and p1's row.
			gc = board [p2.Bun.Col + 1, p1.Bun.Row + 1];

			if (gc.Bun == null || gc.Type.Set == BunType.Empty) {
				List<Vector3> tem2 = linkDirect (p1, gc);
				List<Vector3> tem3 = linkDirect (gc, p2);
				if (tem2 != null && tem3 != null) {
					Debug.Log ("Link 3");
					list.Add (BoardPos [p1.Bun.Col + 1, p1.Bun.Row + 1]);
					list.AddRange (tem2);
					if (gc.Bun != null) {
						list.Add (BoardPos [gc.Bun.Col + 1, gc.Bun.Row + 1]);
					} else {
						list.Add (BoardPos [gc.x, gc.y]);
					}
					list.AddRange (tem3);
					list.Add (BoardPos [p2.Bun.Col + 1, p2.Bun.Row + 1]);
					return list;
				}
			}

			// Two turns: collect the cells each tile reaches horizontally without crossing a
			// blocking tile, then look for a pair in one column joined by a clear vertical
			// segment.
			expandX (p1, l1);
			expandX (p2, l2);

			foreach (GridCell p in l1) {
				foreach (GridCell q in l2) {
					if (isGridCellOneColumn (p, q)) {
						List<Vector3> tem4 = linkDirect (p, q);
						if (tem4 != null) {
							Debug.Log ("Link 4");
							list.Add (BoardPos [getGridCellColId (p1), getGridCellRowId (p1)]);
							// p was reached from p1 along a row with no blocking cell between
							// them, so this straight segment exists; the same holds for q and p2.
							list.AddRange (linkDirect (p1, p));
							list.Add (BoardPos [getGridCellColId (p), getGridCellRowId (p)]);
							list.AddRange (linkDirect(p,q));
							list.Add (BoardPos [getGridCellColId (q), getGridCellRowId (q)]);
							list.AddRange (linkDirect (q, p2));
							list.Add (BoardPos [getGridCellColId (p2), getGridCellRowId (p2)]);
							return list;
						}
					}
				}
			}
			 

			// Same search rotated: expandY clears and refills both lists with vertically reachable
			// cells, and pairs in one row are joined horizontally.
			expandY (p1, l1);
			expandY (p2, l2);

			foreach (GridCell p in l1) {
				foreach (GridCell q in l2) {
					if (isGridCellOneRow (p, q)) {
						List<Vector3> tem4 = linkDirect (p, q);
						if (tem4 != null) {
							list.Add (BoardPos [getGridCellColId (p1), getGridCellRowId (p1)]);
							list.AddRange (linkDirect (p1, p));
							list.Add (BoardPos [getGridCellColId (p), getGridCellRowId (p)]);
							list.AddRange (linkDirect(p,q));
							list.Add (BoardPos [getGridCellColId (q), getGridCellRowId (q)]);
							list.AddRange (linkDirect (q, p2));
							list.Add (BoardPos [getGridCellColId (p2), getGridCellRowId (p2)]);
							return list;
						}
					}
				}
			}
			// No path of at most two turns was found.
			return list;
		} else {
			return list;
		}
	}

	/// <summary>
	/// Returns the points strictly between p1 and p2, ordered from p1. Neighbours or the same cell
	/// give an empty list; cells that are not aligned, or are blocked, give null. A cell blocks
	/// when it holds a Bun whose set is not Empty.
	/// </summary>
	private List<Vector3> linkDirect (GridCell p1, GridCell p2)
	{
		List<Vector3> list = new List<Vector3> ();

		// by row
		if (isGridCellOneColumn (p1, p2)) {
			int min = Mathf.Min (getGridCellRowId (p1), getGridCellRowId (p2));
			int max = Mathf.Max (getGridCellRowId (p1), getGridCellRowId (p2));
			bool linkable = true;
			if (getGridCellRowId (p1) < getGridCellRowId (p2)) {
				for (int i = min + 1; i < max; i++) {
					if (board [getGridCellColId (p1), i].Bun != null && board [getGridCellColId (p1), i].Bun.Type.Set != BunType.Empty) {
						linkable = false;
						break;
					}
					list.Add (BoardPos [getGridCellColId (p1), i]);
				}
			} else {
				for (int i = max - 1; i > min; i--) {
					if (board [getGridCellColId (p1), i].Bun != null && board [getGridCellColId (p1), i].Bun.Type.Set != BunType.Empty) {
						linkable = false;
						break;
					}
					list.Add (BoardPos [getGridCellColId (p1), i]);
				}
			}

			if (linkable) {				
				return list;
			} 
		}



		// by col
		if (isGridCellOneRow (p1, p2)) {
			// Reached when the cells are in different columns or the column walk was blocked; it
			// mirrors the column case along the shared row.
			int min = Mathf.Min (getGridCellColId (p1), getGridCellColId (p2));
			int max = Mathf.Max (getGridCellColId (p1), getGridCellColId (p2));
			bool linkable = true;
			if (getGridCellColId (p1) < getGridCellColId (p2)) {
				for (int i = min + 1; i < max; i++) {
					if (board [i, getGridCellRowId (p1)].Bun != null && board [i, getGridCellRowId (p1)].Bun.Type.Set != BunType.Empty) {
						linkable = false;
						break;
					}
					list.Add (BoardPos [i, getGridCellRowId (p1)]);
				}
			} else {
				for (int i = max - 1; i > min; i--) {
					if (board [i, getGridCellRowId(p1)].Bun != null && board [i, getGridCellRowId(p1)].Bun.Type.Set != BunType.Empty) {
						linkable = false;
						break;
					}
					list.Add (BoardPos [i, getGridCellRowId (p1)]);
				}
			}

			if (linkable) {				
				return list;
			} 
		}


		// Points gathered before a block are dropped, and null signals that no straight path
		// exists.
		list.Clear ();
		return null;
	}

	/// <summary>
	/// Fills l with cells in p's board row, first to the right up to Col - 1, then to the left down
	/// to 0, each walk stopping before the first blocking cell. Example: p at Bun column 2 (board
	/// 3) in an empty row with Col 6 gives board columns 4, 5, 2, 1, 0, which is also the order
	/// link tries them in.
	/// </summary>
	private void expandX (GridCell p, List<GridCell> l)
	{
		// Cleared first because link reuses the same lists for expandX and expandY.
		l.Clear ();

		for (int i = p.Bun.Col + 1 + 1; i < Col; i++) {
			if (board [i, p.Bun.Row + 1].Bun != null && board [i, p.Bun.Row + 1].Bun.Type.Set != BunType.Empty) {
				break;
			}
			l.Add (board [i, p.Bun.Row + 1]);
		}

		for (int i = p.Bun.Col + 1 - 1; i >= 0; i--) {
			if (board [i, p.Bun.Row + 1].Bun != null && board [i, p.Bun.Row + 1].Bun.Type.Set != BunType.Empty) {
				break;
			}
			l.Add (board [i, p.Bun.Row + 1]);
		}
	}

	/// <summary>
	/// Column counterpart of expandX: higher row indices up to Row - 1 first, then lower ones down
	/// to 0, each walk stopping at the first blocking cell.
	/// </summary>
	private void expandY (GridCell p, List<GridCell> l)
	{
		l.Clear ();

		for (int i = p.Bun.Row + 1 + 1; i < Row; i++) {
			if (board [p.Bun.Col + 1, i].Bun != null && board [p.Bun.Col + 1, i].Bun.Type.Set != BunType.Empty) {
				break;
			}
			l.Add (board [p.Bun.Col + 1, i]);
		}

		for (int i = p.Bun.Row + 1 - 1; i >= 0; i--) {
			if (board [p.Bun.Col + 1, i].Bun != null && board [p.Bun.Col + 1, i].Bun.Type.Set != BunType.Empty) {
				break;
			}
			l.Add (board [p.Bun.Col + 1, i]);
		}
	}

	/// <summary>
	/// True when both cells share a board column, using Bun.Col + 1 for cells with a Bun and x
	/// otherwise, the same mapping as getGridCellColId.
	/// </summary>
	public bool isGridCellOneColumn (GridCell gc1, GridCell gc2)
	{
		int col1 = 0, col2 = 0;
		if (gc1.Bun != null) {
			col1 = gc1.Bun.Col + 1;
		} else {
			col1 = gc1.x;
		}

		if (gc2.Bun != null) {
			col2 = gc2.Bun.Col + 1;
		} else {
			col2 = gc2.x;
		}

		if (col1 == col2) {
			return true;
		} else {
			return false;
		}

	}


	/// <summary>
	/// Row counterpart of isGridCellOneColumn, comparing Bun.Row + 1 or y.
	/// </summary>
	public bool isGridCellOneRow (GridCell gc1, GridCell gc2)
	{
		int row1 = 0, row2 = 0;
		if (gc1.Bun != null) {
			row1 = gc1.Bun.Row + 1;
		} else {
			row1 = gc1.y;
		}

		if (gc2.Bun != null) {
			row2 = gc2.Bun.Row + 1;
		} else {
			row2 = gc2.y;
		}

		if (row1 == row2) {
			return true;
		} else {
			return false;
		}

	}

	/// <summary>
	/// Board row of a cell: Bun.Row + 1 steps past the border, while a cell without a Bun, such as
	/// a border cell, already carries its board row in y.
	/// </summary>
	public int getGridCellRowId (GridCell gc)
	{
		if (gc.Bun != null) {
			return gc.Bun.Row + 1;
		} else {
			return gc.y;
		}		
	}

	public int getGridCellColId (GridCell gc)
	{
		if (gc.Bun != null) {
			return gc.Bun.Col + 1;
		} else {
			return gc.x;
		}
	}
}
