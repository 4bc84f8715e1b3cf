/*
 * Exercises the game's rules through a running game: each test starts it with Game.Start, usually
 * opens a level with Game.PlayLevel, sets tiles directly through each cell's Bun.Type, then drives
 * play with Player taps, clicks and timed waits and checks cell types, coin counts, PlayerPrefs
 * and LoadingController state. Board and Link share the live board, since Board overwrites every
 * cell and Link reads the cells as they stand. One static CoinDbo serves all tests, so tests that
 * depend on the balance first move it to a known amount instead of assuming one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules, branches and error paths that the jobs rest on, related cases together.</summary>
public class RuleTests : GameTest
{
	/// <summary>
	/// Shared by every test, so its balance carries over between them; AddCoin(1000 - CoinNum())
	/// sets it to exactly 1000 whatever it held before.
	/// </summary>
	static CoinDbo dbo = new CoinDbo();

	/// <summary>Empties the board and puts tiles of the given colours at (col, row).</summary>
	static void Board(params (int x, int y, BunType set, BunEffect effect)[] tiles)
	{
		// Every cell is first reset to an empty plain tile, so no tile from the level's own layout
		// can open or block a link.
		foreach (GridCell c in Game.Cells()) {
			c.Bun.Type = new TypeSet(BunEffect.Bun, BunType.Empty, BunAction.Move, 0);
		}
		foreach (var t in tiles) {
			// Walls get BunAction.Locked and every other effect gets Move; the count is always 0.
			Game.Cell(t.x, t.y).Bun.Type = new TypeSet(t.effect, t.set, t.effect == BunEffect.Wall ? BunAction.Locked : BunAction.Move, 0);
		}
		// Gives the game 0.05 s after the types change, before any tap or query.
		Player.Wait(0.05f);
	}

	/// <summary>
	/// Returns the path between two cells, empty when they cannot be joined; the counts asserted
	/// below match one point per cell on the path, ends included, so a straight run from x=1 to x=4
	/// gives 4.
	/// </summary>
	static List<Vector3> Link(int x1, int y1, int x2, int y2)
	{
		// Indexed [x, y] and sized to the board maximum; each slot is filled from the live cells.
		GridCell[,] grid = new GridCell[Const.MAX_COLS_COUNT, Const.MAX_ROWS_COUNT];
		foreach (GridCell c in Game.Cells()) {
			grid[c.x, c.y] = c;
		}
		return Game.BoardLink(grid).link(Game.Cell(x1, y1), Game.Cell(x2, y2));
	}

	[Fact]
	public void CoinsPayEachToolsPriceAndRefuseWhatIsNotHeld()
	{
		Game.Start();
		// Moves the shared balance to exactly 1000.
		dbo.AddCoin(1000 - dbo.CoinNum());
		// Only the first six are bought; the last entry, priced 200, is used for the refusal
		// below.
		var prices = new[] {
			(CoinDbo.KEY_TOOL_DOUBLE, 50), (CoinDbo.KEY_TOOL_STEP, 100), (CoinDbo.KEY_TOOL_BOMB, 50), (CoinDbo.KEY_TOOL_THUNDER, 100),
			(CoinDbo.KEY_TOOL_BALLOON, 150), (CoinDbo.KEY_TOOL_BULLDOZER, 200), (CoinDbo.KEY_TEMP_TOOL_STEP, 100),
			(CoinDbo.KEY_TEMP_TOOL_BOMB, 150), (CoinDbo.KEY_TEMP_TOOL_CROSS, 200)
		};
		int coins = 1000;
		// Each purchase takes its price: 1000 - 50 - 100 - 50 - 100 - 150 - 200 leaves 350.
		foreach (var (key, price) in prices.Take(6)) {
			Assert.True(dbo.BuyTool(key, 1));
			coins -= price;
			Assert.Equal(coins, dbo.CoinNum());
			Assert.Equal(1, dbo.GetToolNumByName(key));
		}
		Assert.Equal(6, dbo.GetTool().Count);
		// Spends 350 - 199 = 151 so that 199 is left, one short of the 200 asked for the temporary
		// cross.
		dbo.ConsumeCoin(coins - 199);
		coins = 199;
		// A refused purchase leaves both the balance and the tool count unchanged.
		Assert.False(dbo.BuyTool(CoinDbo.KEY_TEMP_TOOL_CROSS, 1));
		Assert.Equal(coins, dbo.CoinNum());
		Assert.Equal(0, dbo.GetToolNumByName(CoinDbo.KEY_TEMP_TOOL_CROSS));
		Assert.False(dbo.BuyTool("num_unknown", 1));
		// Only one bomb is held, so consuming 2 fails and consuming 1 succeeds.
		Assert.False(dbo.ConsumeTool(CoinDbo.KEY_TOOL_BOMB, 2));
		Assert.True(dbo.ConsumeTool(CoinDbo.KEY_TOOL_BOMB, 1));
		// Spending more than the balance fails; spending all of it leaves 0.
		Assert.False(dbo.ConsumeCoin(coins + 1));
		Assert.True(dbo.ConsumeCoin(coins));
		Assert.Equal(0, dbo.CoinNum());
	}

	/// <summary>
	/// Null daysAgo stores no last day, as on a first visit. Yesterday with combo 1 moves to day 2;
	/// today keeps the combo; three days ago breaks the chain back to day 1, paying the same 110 as
	/// a first visit. Day 5 pays a varying amount, so its -1 is never compared.
	/// </summary>
	[Theory]
	[InlineData(null, 0, 1, 110)]
	[InlineData(0, 1, 0, 105)]
	[InlineData(1, 1, 2, 115)]
	[InlineData(3, 2, 1, 110)]
	[InlineData(1, 4, 5, -1)]
	public void DailyRewardFollowsTheChainOfDays(int? daysAgo, int comboDays, int day, int coins)
	{
		Game.Start();
		if (daysAgo.HasValue) {
			// The last day is stored as the DateTime text shifted back by daysAgo.
			PlayerPrefs.SetString("last_day", string.Empty + DateTime.Now.AddDays(-daysAgo.Value));
			PlayerPrefs.SetInt("combo_day", comboDays);
		} else {
			PlayerPrefs.SetString("last_day", string.Empty);
		}
		// Starting the player again runs the daily check against the prefs just written.
		Player.Start(Application.persistentDataPath);
		Player.Wait(0.1f);
		// The fifth day's coins are only checked within 105 to 154, and the combo goes back to 0.
		if (day == 5) {
			Assert.InRange(dbo.CoinNum(), 105, 154);
			Assert.Equal("day5_bg2", GameObject.Find("Day5-Box").GetComponent<UISprite>().spriteName);
			Assert.Equal(0, PlayerPrefs.GetInt("combo_day"));
		} else {
			Assert.Equal(coins, dbo.CoinNum());
			// Day 0 marks a visit on the same day, where the stored combo must stay as it was.
			Assert.Equal(day == 0 ? comboDays : day, PlayerPrefs.GetInt("combo_day"));
		}
	}

	[Fact]
	public void LinkLogicJoinsOneColourByAtMostTwoTurns()
	{
		Game.Start();
		Game.PlayLevel(0);
		// No turn, one turn, two turns inside, through the border, blocked, other colour.
		Board((1, 2, BunType.Red, BunEffect.Bun), (4, 2, BunType.Red, BunEffect.Bun),
			(1, 4, BunType.Blue, BunEffect.Bun), (3, 6, BunType.Blue, BunEffect.Bun),
			(2, 5, BunType.Green, BunEffect.Bun), (4, 3, BunType.Green, BunEffect.Bun), (3, 4, BunType.Yellow, BunEffect.Bun), (2, 4, BunType.Yellow, BunEffect.Bun),
			(3, 0, BunType.Pink, BunEffect.Bun), (5, 0, BunType.Pink, BunEffect.Bun), (4, 0, BunType.Purple, BunEffect.Wall), (4, 1, BunType.Purple, BunEffect.Bun));
		// Red pair on one row with nothing between them: 4 cells.
		Assert.Equal(4, Link(1, 2, 4, 2).Count);
		// Blue needs one turn, since the yellows at (2,4) and (3,4) close the straight route: 5
		// cells.
		Assert.Equal(5, Link(1, 4, 3, 6).Count);
		// Green needs two turns inside the board.
		Assert.NotEmpty(Link(2, 5, 4, 3));
		// Pink is split by the wall at (4,0) with a tile below it, so the path must run outside
		// the board's edge.
		Assert.NotEmpty(Link(3, 0, 5, 0));
		Assert.Empty(Link(1, 2, 1, 4));
		// A cell never links to itself.
		Assert.Empty(Link(1, 2, 1, 2));
		// Red at (0,3) and (2,3) are hemmed in by blue and green, so every route either crosses a
		// tile or needs more than two turns.
		Board((0, 3, BunType.Red, BunEffect.Bun), (2, 3, BunType.Red, BunEffect.Bun), (1, 3, BunType.Blue, BunEffect.Bun),
			(0, 2, BunType.Blue, BunEffect.Bun), (0, 4, BunType.Blue, BunEffect.Bun), (2, 2, BunType.Blue, BunEffect.Bun), (2, 4, BunType.Blue, BunEffect.Bun),
			(1, 2, BunType.Green, BunEffect.Bun), (1, 4, BunType.Green, BunEffect.Bun));
		Assert.Empty(Link(0, 3, 2, 3));
	}

	[Fact]
	public void TapsSelectDeselectAndMoveTheSelectionOnAWrongHit()
	{
		Game.Start();
		Game.PlayLevel(0);
		Board((0, 0, BunType.Red, BunEffect.Bun), (6, 7, BunType.Blue, BunEffect.Bun), (3, 3, BunType.Red, BunEffect.Bun),
			(3, 2, BunType.Green, BunEffect.Bun), (3, 4, BunType.Green, BunEffect.Bun), (2, 3, BunType.Green, BunEffect.Bun), (4, 3, BunType.Green, BunEffect.Bun));
		// The first tap selects, a second tap on the same cell deselects.
		Player.Tap(0, 0);
		Assert.True(Game.Cell(0, 0).Bun.IsSelected);
		Player.Tap(0, 0);
		Assert.False(Game.Cell(0, 0).Bun.IsSelected);
		Player.Tap(0, 0);
		// Tapping another colour moves the selection to that cell and shows the wrong_hit sprite.
		Player.Tap(6, 7);
		Assert.False(Game.Cell(0, 0).Bun.IsSelected);
		Assert.True(Game.Cell(6, 7).Bun.IsSelected);
		Assert.Contains(Engine.AllObjects(), go => go.GetComponent<tk2dSprite>() != null && go.GetComponent<tk2dSprite>().CurrentSprite?.name == "wrong_hit");
		Player.Tap(0, 0);
		// The red at (3,3) has green on all four sides, so it cannot link to (0,0); the test
		// expects it in BunState.Yes and Rest still at 20.
		Player.Tap(3, 3);
		Assert.Equal(BunState.Yes, Game.Cell(3, 3).Bun.Status);
		Assert.Equal(20, LoadingController.gameTarget.Rest);
	}

	[Fact]
	public void ADeadBoardIsRebuiltAtTheNextHint()
	{
		Game.Start();
		Game.PlayLevel(0);
		// Thirteen tiles with no linkable pair.
		Board((3, 3, BunType.Red, BunEffect.Bun), (3, 5, BunType.Blue, BunEffect.Bun), (2, 4, BunType.Blue, BunEffect.Bun), (4, 4, BunType.Red, BunEffect.Bun),
			(3, 4, BunType.Green, BunEffect.Bun), (2, 3, BunType.Green, BunEffect.Bun), (4, 3, BunType.Green, BunEffect.Bun), (2, 5, BunType.Green, BunEffect.Bun), (4, 5, BunType.Green, BunEffect.Bun),
			(3, 2, BunType.Yellow, BunEffect.Bun), (3, 6, BunType.Yellow, BunEffect.Bun), (1, 4, BunType.Yellow, BunEffect.Bun), (5, 4, BunType.Yellow, BunEffect.Bun));
		Assert.Empty(Link(3, 3, 4, 4));
		// After 5.5 s the hint fires on the dead board; tiles show the Tiping status and the
		// rebuilt board still holds 13 tiles.
		Player.Wait(5.5f);
		Assert.Contains(Game.Cells(), c => c.Bun.Status == BunState.Tiping);
		Assert.Equal(13, Game.Cells().Count(c => c.Type.Set != BunType.Empty));
	}

	[Fact]
	public void ToolTilesClearTheirShapeAndSpareWalls()
	{
		Game.Start();
		Game.PlayLevel(0);
		// Even columns red, odd columns blue.
		foreach (GridCell c in Game.Cells()) {
			c.Bun.Type = new TypeSet(BunEffect.Bun, c.x % 2 == 0 ? BunType.Red : BunType.Blue, BunAction.Move, 0);
		}
		// Each entry holds the tool's effect, its colour and the cells it must clear around (3,3):
		// Bomb the 3x3 block, Cross row and column 3, Colour every odd, blue column, Push rows 2
		// and 3.
		var shapes = new (BunEffect effect, BunType set, Func<GridCell, bool> hit)[] {
			(BunEffect.Bomb, BunType.Other, c => Math.Abs(c.x - 3) <= 1 && Math.Abs(c.y - 3) <= 1),
			(BunEffect.Cross, BunType.Other, c => c.x == 3 || c.y == 3),
			(BunEffect.Colour, BunType.Blue, c => c.x % 2 == 1),
			(BunEffect.Push, BunType.Other, c => c.y == 3 || c.y == 2)
		};
		foreach (var shape in shapes) {
			foreach (GridCell c in Game.Cells()) {
				c.Bun.Type = new TypeSet(BunEffect.Bun, c.x % 2 == 0 ? BunType.Red : BunType.Blue, BunAction.Move, 0);
			}
			// (3,2) lies inside every shape, so each round checks that the wall survives.
			Game.Cell(3, 2).Bun.Type = new TypeSet(BunEffect.Wall, BunType.Other, BunAction.Locked, 0);
			Game.Cell(3, 3).Bun.Type = new TypeSet(shape.effect, shape.set, BunAction.Move, 0);
			Player.Wait(0.05f);
			Player.Tap(3, 3);
			Player.Wait(3f);
			foreach (GridCell c in Game.Cells()) {
				bool cleared = c.Type.Set == BunType.Empty;
				// A cell must be empty exactly when the shape covers it and it is not a wall; the
				// message names the effect and cell.
				Assert.True(cleared == (shape.hit(c) && c.Type.Effect != BunEffect.Wall), shape.effect + " at " + c.x + "," + c.y);
			}
			// Puts playStatus back to Play before the next round's tap.
			LoadingController.gameStatus.playStatus = PlayStatus.Play;
		}
	}

	[Fact]
	public void NeighboursOfAClearReactAndSpecialTilesCount()
	{
		Game.Start();
		Game.PlayLevel(0);
		// Score tiles, so that the bug cannot take one of them over after the first tap.
		Board((0, 0, BunType.Red, BunEffect.Score), (2, 0, BunType.Red, BunEffect.Score));
		// Cage over a blue tile, with count 1.
		Game.Cell(0, 1).Bun.Type = new TypeSet(BunEffect.Cage, BunType.Blue, BunAction.Locked, 1);
		Game.Cell(2, 1).Bun.Type = new TypeSet(BunEffect.Grass, BunType.Other, BunAction.Locked, 2);
		Game.Cell(3, 0).Bun.Type = new TypeSet(BunEffect.Bug, BunType.Other, BunAction.Locked, 0);
		// Targets in the order cage, bug, grass, each totalling 1; the final check reads Rest in
		// this order.
		LoadingController.gameTarget.List = new ArrayList {
			new TargetValue { Effect = BunEffect.Cage, Total = 1 }, new TargetValue { Effect = BunEffect.Bug, Total = 1 }, new TargetValue { Effect = BunEffect.Grass, Total = 1 }
		};
		Player.Wait(0.05f);
		// Linking the two score tiles clears them and acts on their neighbours: the cage below
		// (0,0) turns into a plain blue, the grass below (2,0) drops from 2 to 1, and the bug
		// beside (2,0) is cleared.
		Player.Tap(0, 0);
		Player.Tap(2, 0);
		Player.Wait(2f);
		Assert.Equal(BunType.Blue, Game.Cell(0, 1).Type.Set);
		Assert.Equal(BunEffect.Bun, Game.Cell(0, 1).Type.Effect);
		Assert.Equal(BunType.Empty, Game.Cell(3, 0).Type.Set);
		Assert.Equal(1, Game.Cell(2, 1).Type.Count);
		Assert.Equal(new[] { 1, 1, 0 }, LoadingController.gameTarget.List.Cast<TargetValue>().Select(t => t.Rest));
	}

	/// <summary>
	/// Level 9 slides tiles left and level 10 slides them right.
	/// </summary>
	[Theory]
	[InlineData(9, -1)]
	[InlineData(10, 1)]
	public void LeftAndRightModesSlideTilesIntoClearedCells(int level, int dx)
	{
		Game.Start();
		Game.PlayLevel(level);
		// The tile between the red pair and the green further down both slide to the edge column
		// once the pair is cleared.
		Board((0, 0, BunType.Red, BunEffect.Bun), (6, 0, BunType.Red, BunEffect.Bun), (3, 0, BunType.Blue, BunEffect.Bun), (3, 5, BunType.Green, BunEffect.Bun));
		Player.Tap(0, 0);
		Player.Tap(6, 0);
		Player.Wait(2f);
		// Column 0 for leftward slides, the last column for rightward ones.
		int edge = dx < 0 ? 0 : Const.MAX_COLS_COUNT - 1;
		Assert.Equal(BunType.Blue, Game.Cell(edge, 0).Type.Set);
		Assert.Equal(BunType.Green, Game.Cell(edge, 5).Type.Set);
		Assert.Equal(BunType.Empty, Game.Cell(3, 5).Type.Set);
	}

	[Fact]
	public void RebornModeRefillsEmptyCellsInPairsEveryThirdMove()
	{
		Game.Start();
		Game.PlayLevel(3);
		// The checks treat the second argument as the number of links made.
		Game.LinkUntil(() => false, 2);
		int before = Game.Cells().Count(c => c.Type.Set == BunType.Empty);
		Assert.True(before >= 4);
		// The third move refills the cells empty then; its own pair empties after.
		Game.LinkUntil(() => false, 1);
		Player.Wait(1f);
		// Worked example: 4 empty before gives 0 + 2 = 2; 5 gives 1 + 2 = 3.
		Assert.Equal(before % 2 + 2, Game.Cells().Count(c => c.Type.Set == BunType.Empty));
		// The move counter starts over after the third move.
		Assert.Equal(0f, LoadingController.moveCount);
	}

	[Fact]
	public void FogShowsAfterFiveSecondsOfPlayAndFades()
	{
		Game.Start();
		Game.PlayLevel(5);
		// No fog at the start of the level.
		Assert.Null(GameObject.Find("Fog"));
		Player.Wait(5.5f);
		FogLogic fog = GameObject.Find("Fog").GetComponent<FogLogic>();
		Assert.Equal(1f, fog.GetComponent<UIWidget>().alpha);
		Player.Wait(7f);
		Assert.True(fog.GetComponent<UIWidget>().alpha < 1f);
	}

	[Fact]
	public void PetsStartAboveTheBottomFallToItAndFlyToTheTarget()
	{
		Game.Start();
		Game.PlayLevel(8);
		// Started over, level 9 would soon put its pet on the bottom row, where it never falls.
		for (int i = 0; i < 20; i++) {
			Assert.NotEqual(0, Game.Cells().Single(c => c.Type.Effect == BunEffect.Pet).y);
			Assert.True(Player.Click("Button_ShowMenu"));
			Assert.True(Player.Click("ButtonMenuRetry"));
			Player.Wait(2f);
		}
		Board((0, 0, BunType.Red, BunEffect.Bun), (2, 0, BunType.Red, BunEffect.Bun));
		// A pet on the top row, y = 7.
		Game.Cell(1, 7).Bun.Type = new TypeSet(BunEffect.Pet, BunType.Other, BunAction.Move, 0);
		Player.Tap(0, 0);
		Player.Tap(2, 0);
		Player.Wait(4f);
		// The pet placed here and the one that the next step makes at the top both arrive.
		Assert.Equal(2, ((TargetValue)LoadingController.gameTarget.List[0]).Rest);
	}

	[Theory]
	[InlineData(0, 1)]
	[InlineData(3, 1)]
	[InlineData(4, 2)]
	[InlineData(9, 2)]
	[InlineData(10, 3)]
	public void StarsFollowTheStepsLeft(int rest, int stars)
	{
		Game.Start();
		Game.PlayLevel(0);
		// Rest 0 to 3 gives 1 star, 4 to 9 gives 2, 10 and up gives 3.
		LoadingController.gameTarget.Rest = rest;
		GameLevelController.Instance.SetGameStars();
		Assert.Equal(stars, LoadingController.gameStatus.stars);
	}

	[Theory]
	[InlineData(1080, 1920, ScreenAspectRatio.AR_16_9_854x480_960x540_1280x720_1920x1080_1024x576)]
	[InlineData(600, 1024, ScreenAspectRatio.AR_16_9_1024x600)]
	[InlineData(1200, 1920, ScreenAspectRatio.AR_16_10_1920x1200)]
	[InlineData(480, 800, ScreenAspectRatio.AR_5_3_800x480)]
	[InlineData(640, 960, ScreenAspectRatio.AR_3_2_480x320_960x640)]
	[InlineData(768, 1024, ScreenAspectRatio.AR_4_3_640x480_1024x768)]
	[InlineData(1024, 1280, ScreenAspectRatio.AR_5_4_1280x1024)]
	[InlineData(1000, 1420, ScreenAspectRatio.AR_Unknown)]
	public void AspectRatioBands(int width, int height, ScreenAspectRatio ratio)
	{
		// Width is the shorter side; 1000x1420 matches no band.
		Screen.width = width;
		Screen.height = height;
		try {
			Assert.Equal(ratio, SyvolinHelper.GetScreenAspectRatio());
		} finally {
			// Restores 480x800 so later tests see that screen.
			Screen.width = 480;
			Screen.height = 800;
		}
	}

	[Fact]
	public void BottomShopSlotsAreLockedBuyableOrGetCoinsOrCounted()
	{
		Game.Start();
		Game.PlayLevel(11);
		// On level 11 slots 1 and 2 are open and slot 3 is locked.
		Assert.Null(GameObject.Find("Lock1"));
		Assert.Null(GameObject.Find("Lock2"));
		Assert.NotNull(GameObject.Find("Lock3"));
		Assert.NotNull(GameObject.Find("Button_Add2"));
		// With 99 coins slot 2 shows BuyCoin2 instead of its add button, while slot 1 keeps its
		// own.
		dbo.ConsumeCoin(dbo.CoinNum() - 99);
		Player.Wait(0.05f);
		Assert.NotNull(GameObject.Find("BuyCoin2"));
		Assert.Null(GameObject.Find("Button_Add2"));
		Assert.NotNull(GameObject.Find("Button_Add1"));
		// At 100 coins the add button returns; the purchase then takes the whole 100, and Price2
		// reads 1.
		dbo.AddCoin(1);
		Player.Wait(0.05f);
		Assert.NotNull(GameObject.Find("Button_Add2"));
		Player.Click("Button_Add2");
		Player.Click("ButtonBuyItem");
		Player.Click("Button_Add2");
		Assert.Equal(0, dbo.CoinNum());
		Assert.Equal("1", GameObject.Find("Price2").GetComponent<UILabel>().text);
	}

	[Fact]
	public void PreLevelShopRemembersChoicesAndKeepsLocksByLevel()
	{
		Game.Start();
		// Adds 100 to whatever balance is held.
		dbo.AddCoin(100);
		Player.Click("ButtonPlay");
		Player.Wait(0.1f);
		// Item 2 chosen on a later level is neither kept nor refunded where it is locked.
		Player.Click("level_btn_8");
		Player.Click("ButtonItem2");
		Player.Click("ButtonShopClose");
		Player.Wait(0.6f);
		Player.Click("level_btn_1");
		DialogShop shop = GameObject.Find("Panel-Shop").GetComponent<DialogShop>();
		// On level 1 item 2 stays locked, and tapping it leaves the total at 205.
		Assert.Equal("item_lock", shop.LockItem2.spriteName);
		Player.Click("ButtonItem2");
		Assert.Equal("205", shop.TotalCoin.text);
		Player.Click("ButtonItem1");
		Player.Click("ButtonShopClose");
		Player.Wait(0.6f);
		Player.Click("level_btn_2");
		// Item 1 chosen on level 1 shows nike_logo on level 2, and the total drops to 105.
		Assert.Equal("nike_logo", shop.LockItem1.spriteName);
		Assert.Equal("105", shop.TotalCoin.text);
	}

	[Fact]
	public void WithoutAHundredCoinsTheStepOfferIsSkippedAndTheGameIsOver()
	{
		Game.Start();
		Game.PlayLevel(0);
		// With 99 coins the step offer is skipped and play dies at once.
		dbo.ConsumeCoin(dbo.CoinNum() - 99);
		GameLevelController.Instance.OnShowPayForStepDialog();
		Assert.Equal(PlayStatus.Die, LoadingController.gameStatus.playStatus);
		dbo.AddCoin(1);
		// At 100 the offer opens; calling again while buying ends in Die.
		GameLevelController.Instance.OnShowPayForStepDialog();
		Assert.Equal(PlayStatus.Buying, LoadingController.gameStatus.playStatus);
		GameLevelController.Instance.OnShowPayForStepDialog();
		Assert.Equal(PlayStatus.Die, LoadingController.gameStatus.playStatus);
		// With no steps left, 1 s later the status becomes Failed.
		LoadingController.gameTarget.Rest = 0;
		Player.Wait(1f);
		Assert.Equal(PlayStatus.Failed, LoadingController.gameStatus.playStatus);
	}

	[Fact]
	public void LevelRecordsAreReplacedByModeAndLevelAndReadBack()
	{
		Game.Start();
		LevelsData data = new LevelsData(Const.FILE_LEVEL_DATA);
		// A record with the same first two values replaces the earlier one, so (1, 3) ends with
		// score 700 and 3 stars; (2, 3) stays a separate record.
		data.SetNewItem(1, 3, 500, 2);
		data.SetNewItem(2, 3, 100, 1);
		data.SetNewItem(1, 3, 700, 3);
		// An empty path saves where a new LevelsData with the same file name reads back.
		data.SaveDataToFile(string.Empty);
		LevelsData read = new LevelsData(Const.FILE_LEVEL_DATA);
		Assert.Equal(700, (long)read.GetDataItem(3)["score"]);
		Assert.Equal(3, (int)read.GetDataItem(3)["stars"]);
		Assert.Null(read.GetDataItem(4));
		string other = Path.Combine(Application.persistentDataPath, "elsewhere");
		read.SaveDataToFile(other);
		// The file written elsewhere holds the 2 records, (1, 3) and (2, 3).
		Assert.Equal(2, LitJson.JsonMapper.ToObject(File.ReadAllText(Path.Combine(other, Const.FILE_LEVEL_DATA))).Count);
	}

	[Fact]
	public void BestStarsAreKeptPerLevelAndSummed()
	{
		Game.Start();
		LevelsStore store = new LevelsStore();
		LoadingController.gameStatus.currentLevel = 2;
		LoadingController.gameStatus.stars = 3;
		// Level 2 keeps its best of 3 over the later 1; level 0 adds 2, giving 5 in all.
		store.SaveGameStar();
		LoadingController.gameStatus.stars = 1;
		store.SaveGameStar();
		LoadingController.gameStatus.currentLevel = 0;
		LoadingController.gameStatus.stars = 2;
		store.SaveGameStar();
		Assert.Equal(5, store.GetTotalStar());
	}
}
