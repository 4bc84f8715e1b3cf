/*
 * Keeps the board's tile types and runs the rules of play on it. Every scan goes through Cells,
 * which reads curSize, so CurSize must be set before setup or any search. InitTableBunTypes deals
 * colours in pairs, and TouchLogic turns two taps into a link found by LinkLogic. The tool methods
 * collect hit cells and mark them Die, and the fall and slide methods swap tile sprites with empty
 * ones. CheckTableBunEmpty then refills empty cells in colour pairs. The methods share
 * selectedCell, cellPos (filled by CellPosReset) and static LoadingController fields for targets
 * and move counts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 游戏核心逻辑：表格、连线、道具、特殊方块和下落.
/// </summary>
public class GameLogic
{
	/// <summary>
	/// Indexed [column, row], with row 0 at the bottom, since falling moves tiles toward lower
	/// rows.
	/// </summary>
	private GridCell[,] gameGrid = new GridCell[Const.MAX_COLS_COUNT, Const.MAX_ROWS_COUNT];
	/// <summary>
	/// World position of each cell. Any entry not filled by CellPosReset stays at the zero vector,
	/// so MoveBun and Reborn would send sprites there.
	/// </summary>
	private Vector3[,] cellPos = new Vector3[Const.MAX_COLS_COUNT, Const.MAX_ROWS_COUNT];
	private LinkLogic linkManager = new LinkLogic();
	private GameSizeItem curSize;
	// 第一次点击选中的格子
	private GridCell selectedCell;

	// 可以连线的方块效果
	private static readonly BunEffect[] linkEffects = {
		BunEffect.Bun, BunEffect.Windmill, BunEffect.Pet, BunEffect.Step, BunEffect.Second, BunEffect.Score, BunEffect.Counter,
		BunEffect.Bombo_T_Shape, BunEffect.Bombo_Five, BunEffect.Bombo_Four_H, BunEffect.Bombo_Four_V
	};

	// 旁边消除时会反应的方块
	private static readonly BunEffect[] nextEffects = { BunEffect.Bug, BunEffect.Cage, BunEffect.Wood, BunEffect.Grass, BunEffect.Guid };

	/// <summary>
	/// Every cell object is made once and kept. LinkLogic gets the same array, so it sees every
	/// type change made here.
	/// </summary>
	public GameLogic()
	{
		for (int x = 0; x < Const.MAX_COLS_COUNT; x++) {
			for (int y = 0; y < Const.MAX_ROWS_COUNT; y++) {
				gameGrid[x, y] = new GridCell(x, y);
			}
		}
		linkManager.Grid = gameGrid;
	}

	public GridCell[,] GameGrid {
		get { return this.gameGrid; }
	}

	public Vector3[,] CellPos {
		get { return this.cellPos; }
	}

	public LinkLogic LinkManager {
		get { return this.linkManager; }
	}

	public GameSizeItem CurSize {
		get { return this.curSize; }
		set { this.curSize = value; }
	}

	#region 格子判断

	private static bool IsColour(BunType set)
	{
		// Red through DarkYellow count as colours; Empty and Other do not.
		return set > BunType.Empty && set < BunType.Other;
	}

	// 静止的方块才能被道具和下落处理
	private static bool IsIdle(GridCell cell)
	{
		if (cell.Bun == null) {
			return false;
		}
		BunState s = cell.Bun.Status;
		// A tile showing a hint still counts as at rest, so hints do not stop tools or linking.
		return s == BunState.Yes || s == BunState.Tip || s == BunState.Tiping || s == BunState.Tiped;
	}

	private static bool HasTile(GridCell cell)
	{
		return cell.Bun != null && cell.Type.Set != BunType.Empty;
	}

	private static bool IsLinkable(GridCell cell)
	{
		return IsIdle(cell) && IsColour(cell.Type.Set) && cell.Type.Action != BunAction.Locked
			&& System.Array.IndexOf(linkEffects, cell.Type.Effect) >= 0;
	}

	private static bool IsEmpty(GridCell cell)
	{
		// An empty cell still holds a sprite in state Yes. MoveBun swaps that sprite back into the
		// cell a tile leaves.
		return cell.Bun != null && cell.Bun.Status == BunState.Yes && cell.Type.Set == BunType.Empty;
	}

	// 可以移动的方块
	private static bool IsMovable(GridCell cell)
	{
		// Only resting, unlocked tiles that are not walls fall or slide.
		return HasTile(cell) && cell.Bun.Status == BunState.Yes && cell.Type.Action != BunAction.Locked && cell.Type.Effect != BunEffect.Wall;
	}

	private List<GridCell> Cells(System.Predicate<GridCell> match)
	{
		List<GridCell> list = new List<GridCell>();
		// Scans columns first, within the current level's size only.
		for (int x = 0; x < curSize.columns; x++) {
			for (int y = 0; y < curSize.rows; y++) {
				if (match(gameGrid[x, y])) {
					list.Add(gameGrid[x, y]);
				}
			}
		}
		return list;
	}

	private static void Shuffle<T>(List<T> list)
	{
		// Fisher–Yates shuffle. The integer Random.Range excludes its upper bound, so k runs from
		// 0 to i.
		for (int i = list.Count - 1; i > 0; i--) {
			int k = Random.Range(0, i + 1);
			T t = list[i];
			list[i] = list[k];
			list[k] = t;
		}
	}

	private BunType RandomColour()
	{
		// With bunTypeCount 3, Random.Range gives 0 to 2, so the result is Red, Blue or Green.
		return (BunType)(1 + Random.Range(0, curSize.bunTypeCount));
	}

	#endregion

	public void SetGridCellType(int x, int y, TypeSet type)
	{
		// Coordinates outside the full grid are ignored.
		if (x < 0 || y < 0 || x >= Const.MAX_COLS_COUNT || y >= Const.MAX_ROWS_COUNT) {
			return;
		}
		gameGrid[x, y].Type = Copy(type);
	}

	// The cell keeps its own copy: a change made on a tile's TypeSet in place stays on the tile.
	private static TypeSet Copy(TypeSet type)
	{
		return new TypeSet(type.Effect, type.Set, type.Action, type.Count);
	}

	/// <summary>
	/// 初始化表格：成对的颜色，然后放关卡的特殊方块，每个有颜色的方块都有同色的另一个.
	/// </summary>
	public void InitTableBunTypes()
	{
		selectedCell = null;
		// All cells are shuffled, so every later assignment by list order lands on a random cell.
		List<GridCell> cells = Cells(c => true);
		Shuffle(cells);
		TypeSet[] specials = UserDataController.GetLevelTiles(LoadingController.gameStatus.currentLevel);
		int index = 0;
		// Tiles without a partner take cells of their own; mud and colour balls get a colour too.
		foreach (TypeSet t in specials) {
			if (t.Set == BunType.Other || t.Effect == BunEffect.Mud || t.Effect == BunEffect.Colour) {
				BunType set = t.Set == BunType.Other ? BunType.Other : RandomColour();
				// A pet starts above the bottom row: it flies to the target only when it falls there.
				if (t.Effect == BunEffect.Pet) {
					// A pet is swapped into the current slot from the first later cell above row
					// 0.
					int above = cells.FindIndex(index, c => c.y > 0);
					GridCell cell = cells[above];
					cells[above] = cells[index];
					cells[index] = cell;
				}
				cells[index++].Type = new TypeSet(t.Effect, set, t.Action, t.Count);
			}
		}
		// An odd remainder leaves one cell empty so the rest pair up. For example, 56 cells with 3
		// unpaired specials leaves 53, so one empty cell leaves 52, which makes 26 pairs.
		if ((cells.Count - index) % 2 == 1) {
			cells[index++].Type = new TypeSet(BunEffect.Bun, BunType.Empty, BunAction.Move, 0);
		}
		int paired = index;
		// Consecutive shuffled cells get the same colour, so each colour appears an even number of
		// times.
		for (; index + 1 < cells.Count; index += 2) {
			BunType colour = RandomColour();
			cells[index].Type = new TypeSet(BunEffect.Bun, colour, BunAction.Move, 0);
			cells[index + 1].Type = new TypeSet(BunEffect.Bun, colour, BunAction.Move, 0);
		}
		// The other special tiles keep the colour of the cell they take, so every colour still pairs.
		foreach (TypeSet t in specials) {
			// These specials overwrite cells from the start of the paired range, keeping each
			// cell's colour. They stop once cells run out.
			if (!(t.Set == BunType.Other || t.Effect == BunEffect.Mud || t.Effect == BunEffect.Colour) && paired < cells.Count) {
				cells[paired].Type = new TypeSet(t.Effect, cells[paired].Type.Set, t.Action, t.Count);
				paired++;
			}
		}
	}

	/// <summary>
	/// 点击：第一次选中，第二次同色有路径就连线.
	/// </summary>
	public bool TouchLogic(SpriteBun bun, int mode)
	{
		GridCell cell = gameGrid[bun.Col, bun.Row];
		// Taps on empty, uncoloured tiles are ignored.
		if (!IsColour(cell.Type.Set)) {
			return false;
		}
		// A selection whose tile has gone or lost its colour is dropped before this tap is
		// handled.
		if (selectedCell != null && (selectedCell.Bun == null || !IsColour(selectedCell.Type.Set))) {
			selectedCell = null;
		}
		if (selectedCell == null) {
			selectedCell = cell;
			bun.IsSelected = true;
			return false;
		}
		if (selectedCell == cell) {
			bun.IsSelected = false;
			selectedCell = null;
			return false;
		}
		SpriteBun from = selectedCell.Bun;
		List<Vector3> path = linkManager.link(selectedCell, cell);
		from.IsSelected = false;
		// An empty path means no link. The tapped tile shows the wrong-tip effect and becomes the
		// new selection.
		if (path.Count == 0) {
			BunTableController.Instance.HitWrongTips(bun);
			selectedCell = cell;
			bun.IsSelected = true;
			return false;
		}
		// Only a successful link returns true. It marks both tiles Link, uses one move of a Move
		// target and counts the move.
		selectedCell = null;
		BunTableController.Instance.LinkLine(path.ToArray(), from, bun);
		from.Status = BunState.Link;
		bun.Status = BunState.Link;
		if (LoadingController.gameTarget.Set == TargetSet.Move) {
			LoadingController.gameTarget.Rest--;
		}
		LoadingController.moveCount++;
		return true;
	}

	/// <summary>
	/// 提示：返回一对可以连线的格子；死局时重建表格并返回空表.
	/// </summary>
	public List<GridCell> TipsShow()
	{
		List<GridCell> pair = FindLinkablePair();
		// Rebuilds only when no pair exists, no tile is still running and linkable tiles remain.
		// The list returned is then empty.
		if (pair.Count == 0 && LoadingController.runningBunCount == 0 && Cells(IsLinkable).Count > 0) {
			RebuildTable();
		}
		return pair;
	}

	private List<GridCell> FindLinkablePair()
	{
		// Tries every pair in scan order and returns the first same-colour pair LinkLogic can
		// join, or an empty list.
		List<GridCell> cells = Cells(IsLinkable);
		List<GridCell> pair = new List<GridCell>();
		for (int i = 0; i < cells.Count; i++) {
			for (int j = i + 1; j < cells.Count; j++) {
				if (cells[i].Type.Set == cells[j].Type.Set && linkManager.link(cells[i], cells[j]).Count > 0) {
					pair.Add(cells[i]);
					pair.Add(cells[j]);
					return pair;
				}
			}
		}
		return pair;
	}

	/// <summary>
	/// 死局：重新分配剩下方块的颜色.
	/// </summary>
	public void RebuildTable()
	{
		// The same colours are reshuffled across the same tiles, so each colour count, and with it
		// the pairing, is kept.
		List<GridCell> cells = Cells(IsLinkable);
		List<BunType> colours = new List<BunType>();
		foreach (GridCell cell in cells) {
			colours.Add(cell.Type.Set);
		}
		// At most ten shuffles, stopping at the first one in which FindLinkablePair finds a pair.
		for (int tries = 0; tries < 10; tries++) {
			Shuffle(colours);
			for (int i = 0; i < cells.Count; i++) {
				TypeSet t = cells[i].Type;
				cells[i].Bun.Type = new TypeSet(t.Effect, colours[i], t.Action, t.Count);
			}
			if (FindLinkablePair().Count > 0) {
				break;
			}
		}
		selectedCell = null;
		foreach (GridCell cell in cells) {
			cell.Bun.IsSelected = false;
			cell.Bun.Status = BunState.Rebuild;
		}
	}

	#region 道具范围

	private List<GridCell> HitCells(System.Predicate<GridCell> inside)
	{
		// Tools hit only resting tiles that are not empty and not walls.
		return Cells(c => HasTile(c) && IsIdle(c) && c.Type.Effect != BunEffect.Wall && inside(c));
	}

	public List<GridCell> GetBombCell(int x, int y)
	{
		// A 3 by 3 block cut off at the edges; at corner (0,0) it covers at most four cells.
		return HitCells(c => Mathf.Abs(c.x - x) <= 1 && Mathf.Abs(c.y - y) <= 1);
	}

	public List<GridCell> GetCrossCell(int x, int y)
	{
		// The whole row and column through (x, y), counting that cell once.
		return HitCells(c => c.x == x || c.y == y);
	}

	public List<GridCell> GetColourCell(int x, int y)
	{
		BunType set = gameGrid[x, y].Type.Set;
		// An uncoloured source cell gives an empty list.
		return HitCells(c => IsColour(set) && c.Type.Set == set);
	}

	// 推土机扫过的两行：本行和下一行（第0行时为上一行）
	public List<GridCell> GetPushCell(int x, int y)
	{
		// Row 0 pairs with row 1; any other row pairs with the row below it. For example, y = 3
		// gives rows 3 and 2.
		int second = y - 1 >= 0 ? y - 1 : y + 1;
		return HitCells(c => c.y == y || c.y == second);
	}

	private int Kill(List<GridCell> cells)
	{
		// Only marks the tiles Die; the count returned is the number of cells hit.
		foreach (GridCell cell in cells) {
			cell.Bun.Status = BunState.Die;
		}
		return cells.Count;
	}

	public int KillRow(int row)
	{
		return Kill(HitCells(c => c.y == row));
	}

	public int KillCol(int col)
	{
		return Kill(HitCells(c => c.x == col));
	}

	public int Kill3X3(SpriteBun bun)
	{
		return Kill(GetBombCell(bun.Col, bun.Row));
	}

	public int Kill5X5(SpriteBun bun)
	{
		return Kill(HitCells(c => Mathf.Abs(c.x - bun.Col) <= 2 && Mathf.Abs(c.y - bun.Row) <= 2));
	}

	#endregion

	#region 特殊方块

	private List<GridCell> Neighbours(int x, int y)
	{
		// The up to four cells that share a side with (x, y) inside the level.
		return Cells(c => Mathf.Abs(c.x - x) + Mathf.Abs(c.y - y) == 1);
	}

	public void GetNextCells(int x, int y, ref ArrayList resultList)
	{
		foreach (GridCell cell in Neighbours(x, y)) {
			// Appends without checking for repeats, so a cell next to two cleared tiles is added
			// once for each call.
			if (IsIdle(cell) && System.Array.IndexOf(nextEffects, cell.Type.Effect) >= 0) {
				resultList.Add(cell);
			}
		}
	}

	// 虫子传染到旁边的普通方块
	public GridCell GetBugSonCell(int x, int y)
	{
		// A random plain neighbour for the bug to spread to, or null if there is none.
		List<GridCell> cells = Neighbours(x, y).FindAll(IsPlain);
		return cells.Count == 0 ? null : cells[Random.Range(0, cells.Count)];
	}

	private static bool IsPlain(GridCell cell)
	{
		return cell.Bun != null && cell.Bun.Status == BunState.Yes && cell.Type.Effect == BunEffect.Bun && IsColour(cell.Type.Set) && cell.Type.Action != BunAction.Locked;
	}

	private GridCell RandomPlainCell()
	{
		List<GridCell> cells = Cells(IsPlain);
		return cells.Count == 0 ? null : cells[Random.Range(0, cells.Count)];
	}

	public GridCell GetRandomCellTool()
	{
		return RandomPlainCell();
	}

	public GridCell GetComboRandomCell()
	{
		return RandomPlainCell();
	}

	// 风车：随机一个普通方块变成道具
	public void WindmillAction()
	{
		GridCell cell = GetRandomCellTool();
		if (cell == null) {
			return;
		}
		BunEffect[] tools = { BunEffect.Bomb, BunEffect.Cross, BunEffect.Push };
		// The new tool has colour Other, so IsLinkable never accepts it for linking.
		cell.Bun.Type = new TypeSet(tools[Random.Range(0, tools.Length)], BunType.Other, BunAction.Move, 0);
		cell.Bun.SetBunImage();
	}

	// 连击奖励：随机一个普通方块变成同色的横消或竖消方块
	public void AwardCombosTool()
	{
		GridCell cell = GetComboRandomCell();
		if (cell == null) {
			return;
		}
		BunEffect effect = Random.Range(0, 2) == 0 ? BunEffect.Bombo_Four_H : BunEffect.Bombo_Four_V;
		// Keeps the tile's colour, so its pair still matches.
		cell.Bun.Type = new TypeSet(effect, cell.Type.Set, BunAction.Move, 0);
		cell.Bun.SetBunImage();
	}

	// 关卡目标要求消除的方块
	public List<SpriteBun> GetAttackTarget()
	{
		List<SpriteBun> list = new List<SpriteBun>();
		foreach (GridCell cell in Cells(c => HasTile(c) && IsIdle(c))) {
			foreach (TargetValue tv in LoadingController.gameTarget.List) {
				// Collects resting tiles whose effect matches a target entry with Total above
				// Rest.
				if (tv.Effect == cell.Type.Effect && tv.Total > tv.Rest) {
					list.Add(cell.Bun);
					break;
				}
			}
		}
		return list;
	}

	#endregion

	#region 下落模式

	// 方块移到空格，空格移到方块原来的位置
	private void MoveBun(GridCell from, GridCell to, BunState state)
	{
		// The two sprites swap cells and both cells copy their new sprite's type. The empty sprite
		// jumps into place at once, while the moving one animates toward its target in the given
		// state.
		SpriteBun moving = from.Bun;
		SpriteBun empty = to.Bun;
		// A selected tile that moves loses its selection.
		if (selectedCell == from) {
			moving.IsSelected = false;
			selectedCell = null;
		}
		to.Bun = moving;
		from.Bun = empty;
		moving.Col = to.x;
		moving.Row = to.y;
		empty.Col = from.x;
		empty.Row = from.y;
		to.Type = Copy(moving.Type);
		from.Type = Copy(empty.Type);
		empty.transform.position = cellPos[from.x, from.y];
		moving.TargetPosition = cellPos[to.x, to.y];
		moving.Status = state;
	}

	// 同一行或列上，方块沿(dx,dy)方向能到达的最远空格
	private int FindFarthest(GridCell cell, int dx, int dy)
	{
		int x = cell.x, y = cell.y;
		// Steps while the next cell is inside the level and empty. For example, a tile at y 5 with
		// empty cells at rows 4 and 3 and a tile at row 2 returns 3.
		while (x + dx >= 0 && x + dx < curSize.columns && y + dy >= 0 && y + dy < curSize.rows && IsEmpty(gameGrid[x + dx, y + dy])) {
			x += dx;
			y += dy;
		}
		// Returns the column for horizontal steps and the row for vertical ones; an unmoved tile
		// returns its own coordinate.
		return dx != 0 ? x : y;
	}

	public int FindPositionToFallY(GridCell cell)
	{
		return FindFarthest(cell, 0, -1);
	}

	public int FindPositionToLeftX(GridCell cell)
	{
		return FindFarthest(cell, -1, 0);
	}

	public void BunFallColumn(int x, int y)
	{
		GridCell cell = gameGrid[x, y];
		if (!IsMovable(cell)) {
			return;
		}
		int toY = FindPositionToFallY(cell);
		if (toY != y) {
			MoveBun(cell, gameGrid[x, toY], BunState.Fall);
		}
	}

	public void CheckTableBunFall()
	{
		for (int x = 0; x < curSize.columns; x++) {
			// Rows go bottom-up from row 1, so each tile finds the empty cells left by the tiles
			// below it that moved first.
			for (int y = 1; y < curSize.rows; y++) {
				BunFallColumn(x, y);
			}
		}
	}

	// 每行的方块向左(dx=-1)或向右(dx=1)滑到最远的空格，离目标边近的先动
	private void Slide(int dx)
	{
		for (int y = 0; y < curSize.rows; y++) {
			for (int i = 1; i < curSize.columns; i++) {
				// Sliding left scans columns from 1 upward; sliding right scans from the
				// second-to-last column down to 0. Either way, tiles nearest the target edge move
				// first.
				int x = dx < 0 ? i : curSize.columns - 1 - i;
				GridCell cell = gameGrid[x, y];
				if (IsMovable(cell)) {
					int toX = FindFarthest(cell, dx, 0);
					if (toX != x) {
						MoveBun(cell, gameGrid[toX, y], BunState.Left);
					}
				}
			}
		}
	}

	public void CheckTableBunFallLeft()
	{
		Slide(-1);
	}

	public void CheckTableBunFallRight()
	{
		Slide(1);
	}

	public void CheckTableBunLeft()
	{
		CheckTableBunFallLeft();
	}

	/// <summary>
	/// 空格成对重生新方块.
	/// </summary>
	public void CheckTableBunEmpty()
	{
		// Empty cells are shuffled and refilled two at a time in one colour. An odd last cell
		// stays empty.
		List<GridCell> cells = Cells(IsEmpty);
		Shuffle(cells);
		for (int i = 0; i + 1 < cells.Count; i += 2) {
			BunType colour = RandomColour();
			Reborn(cells[i], new TypeSet(BunEffect.Bun, colour, BunAction.Move, 0));
			Reborn(cells[i + 1], new TypeSet(BunEffect.Bun, colour, BunAction.Move, 0));
		}
	}

	private void Reborn(GridCell cell, TypeSet type)
	{
		// The reborn tile gets normal scale and this cell's position before its Reborn state
		// starts.
		cell.Bun.Type = type;
		cell.Bun.transform.localScale = BunTableController.normalScaleVector3;
		cell.Bun.TargetPosition = cellPos[cell.x, cell.y];
		cell.Bun.Status = BunState.Reborn;
	}

	/// <summary>
	/// 向下模式：宠物目标没有完成时，顶行出现一个宠物.
	/// </summary>
	public void CreatePetByStep()
	{
		// Sums Total minus Rest over the pet targets. A pet appears only when that sum is
		// positive, no pet is on the board and the top row has an empty cell.
		int wanted = 0;
		foreach (TargetValue tv in LoadingController.gameTarget.List) {
			if (tv.Effect == BunEffect.Pet) {
				wanted += tv.Total - tv.Rest;
			}
		}
		if (wanted <= 0 || Cells(c => c.Type.Effect == BunEffect.Pet && c.Type.Set != BunType.Empty).Count > 0) {
			return;
		}
		List<GridCell> top = Cells(c => c.y == curSize.rows - 1 && IsEmpty(c));
		if (top.Count > 0) {
			Reborn(top[Random.Range(0, top.Count)], new TypeSet(BunEffect.Pet, BunType.Other, BunAction.Move, 0));
		}
	}

	#endregion

	#region 位置

	// 有方块的最高行
	public int CheckTableMaxRow()
	{
		// Returns 0 when no tile remains as well as when tiles remain only in row 0.
		int max = 0;
		foreach (GridCell cell in Cells(HasTile)) {
			max = Mathf.Max(max, cell.y);
		}
		return max;
	}

	public void CellPosReset()
	{
		// Reads each cell's position from its sprite, so it must run after the sprites are placed.
		foreach (GridCell cell in Cells(c => c.Bun != null)) {
			cellPos[cell.x, cell.y] = cell.Bun.transform.position;
		}
	}

	public Vector3 GetColCenterPosition(int colId)
	{
		// Midpoint between the bottom and top cells of the column within the level.
		return (cellPos[colId, 0] + cellPos[colId, curSize.rows - 1]) / 2;
	}

	public Vector3 GetRowCenterPosition(int rowId)
	{
		return (cellPos[0, rowId] + cellPos[curSize.columns - 1, rowId]) / 2;
	}

	#endregion
}
