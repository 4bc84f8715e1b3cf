using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as a fresh process would: the game's static fields back at their first values,
/// a new data folder, a fixed random seed, and the main menu open.
/// </summary>
public static class Game
{
	static Dictionary<FieldInfo, object> firstValues;

	public static void Start()
	{
		Console.SetError(TextWriter.Null);
		if (firstValues == null) {
			firstValues = new Dictionary<FieldInfo, object>();
			foreach (Type t in typeof(GameLogic).Assembly.GetTypes()) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)) {
					if (!f.IsLiteral && !f.IsInitOnly && !t.ContainsGenericParameters) {
						firstValues[f] = f.GetValue(null);
					}
				}
			}
		}
		foreach (KeyValuePair<FieldInfo, object> v in firstValues) {
			v.Key.SetValue(null, v.Value);
		}
		UnityEngine.Random.seed = 7;
		Player.Start(Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString()));
	}

	/// <summary>From the menu through level select into level index, past the target bar.</summary>
	public static void PlayLevel(int level)
	{
		Player.Wait(0.1f);
		Assert.True(Player.Click("ButtonPlay"));
		Player.Wait(0.1f);
		Assert.True(Player.Click("level_btn_" + (level + 1)));
		Assert.True(Player.Click("ButtonPlayGame"));
		Player.Wait(2f);
		Assert.Equal(PlayStatus.Play, LoadingController.gameStatus.playStatus);
	}

	public static GridCell Cell(int col, int row)
	{
		return BunTableController.Instance.GetGridCellByXY(col, row);
	}

	public static string Sprite(int col, int row)
	{
		tk2dSprite sprite = Cell(col, row).Bun.GetComponent<tk2dSprite>();
		return sprite.CurrentSprite == null ? null : sprite.CurrentSprite.name;
	}

	/// <summary>A pair of idle tiles that the board would link now, found with the game's own
	/// LinkLogic; a pair that prefer accepts comes first.</summary>
	public static GridCell[] LinkablePair(Func<GridCell, GridCell, bool> prefer = null)
	{
		GridCell[,] grid = new GridCell[Const.MAX_COLS_COUNT, Const.MAX_ROWS_COUNT];
		List<GridCell> idle = new List<GridCell>();
		foreach (GridCell c in Cells()) {
			grid[c.x, c.y] = c;
			if (c.Bun.Status == BunState.Yes && c.Type.Set > BunType.Empty && c.Type.Set < BunType.Other && c.Type.Action == BunAction.Move
				&& (c.Type.Effect == BunEffect.Bun || c.Type.Effect == BunEffect.Score || c.Type.Effect == BunEffect.Step || c.Type.Effect == BunEffect.Windmill)) {
				idle.Add(c);
			}
		}
		LinkLogic link = BoardLink(grid);
		GridCell[] any = null;
		foreach (GridCell a in idle) {
			foreach (GridCell b in idle) {
				if (a != b && a.Type.Set == b.Type.Set && link.link(a, b).Count > 0) {
					if (prefer == null || prefer(a, b)) {
						return new GridCell[] { a, b };
					}
					any = any ?? new GridCell[] { a, b };
				}
			}
		}
		return any;
	}

	/// <summary>A LinkLogic over grid, sized as the game sizes its own.</summary>
	public static LinkLogic BoardLink(GridCell[,] grid)
	{
		LinkLogic link = new LinkLogic();
		link.Grid = grid;
		link.Col = Const.MAX_COLS_COUNT + 2;
		link.Row = Const.MAX_ROWS_COUNT + 2;
		link.BoardPos = new Vector3[link.Col, link.Row];
		return link;
	}

	public static List<GridCell> Cells()
	{
		List<GridCell> cells = new List<GridCell>();
		for (int y = 0; y < Const.MAX_ROWS_COUNT; y++) {
			for (int x = 0; x < Const.MAX_COLS_COUNT; x++) {
				cells.Add(Cell(x, y));
			}
		}
		return cells;
	}

	/// <summary>The tiles whose floor highlight is on.</summary>
	public static List<GridCell> LitFloors()
	{
		return Cells().FindAll(c => c.Bun.BunEffectFloor.gameObject.activeSelf);
	}

	/// <summary>Player.Drag up to its release: a press on name, then the pointer held over the tile
	/// at col and row. Returns where to let go.</summary>
	public static Vector3 Hold(string name, int col, int row)
	{
		Input.Pointer(GameLevelController.Instance.GameCamera.WorldToScreenPoint(GameObject.Find(name).transform.position), true);
		Engine.Frame(1f / 60f);
		Vector3 at = Player.TileOnScreen(col, row);
		Input.Pointer(at, true);
		Engine.Frame(1f / 60f);
		return at;
	}

	/// <summary>Taps the two tiles of a pair.</summary>
	public static void Link(GridCell[] pair)
	{
		Assert.NotNull(pair);
		Assert.True(Player.Tap(pair[0].x, pair[0].y));
		Assert.True(Player.Tap(pair[1].x, pair[1].y));
	}

	/// <summary>Links pairs, waiting wait seconds after each, until done says so or count links.</summary>
	public static int LinkUntil(Func<bool> done, int count, float wait = 1.2f, Func<GridCell, GridCell, bool> prefer = null)
	{
		int links = 0;
		while (!done() && links < count) {
			GridCell[] pair = LinkablePair(prefer);
			if (pair == null) {
				// A dead board is rebuilt with the next hint.
				Player.Wait(6f);
				continue;
			}
			Link(pair);
			Player.Wait(wait);
			links++;
		}
		return links;
	}
}

/// <summary>A test of the game fails too when a script threw, which the engine only logs.</summary>
public abstract class GameTest : IDisposable
{
	public void Dispose()
	{
		Assert.Empty(Engine.Errors);
	}
}
