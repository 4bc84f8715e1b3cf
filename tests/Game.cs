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

	/// <summary>Two plain tiles of one colour on the same outer edge: a path round the border
	/// always joins them.</summary>
	public static GridCell[] EdgePair()
	{
		List<GridCell> edge = new List<GridCell>();
		for (int i = 0; i < Const.MAX_COLS_COUNT; i++) {
			edge.Add(Cell(i, 0));
		}
		foreach (GridCell a in edge) {
			foreach (GridCell b in edge) {
				if (a != b && a.Type.Effect == BunEffect.Bun && b.Type.Effect == BunEffect.Bun && a.Type.Set == b.Type.Set && a.Type.Set != BunType.Empty) {
					return new GridCell[] { a, b };
				}
			}
		}
		return null;
	}
}
