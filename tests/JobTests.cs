/*
 * Plays each job of the game through its menus and board with a player's clicks, taps, keys and
 * drags. It then checks stored coins and tools, PlayerPrefs, scene names, the static state in
 * LoadingController and the calls made to the Android side. Every test first calls Game.Start,
 * which puts the game's static fields back to their first values, opens a new data folder, seeds
 * Random with 7 and opens the main menu. Player.Wait calls let animations, panel slides and the
 * level intro finish before state is read. Through GameTest, a test also fails when any script
 * threw during it.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>One short test a job (DESIGN.md section 5), played through the start as a player would.</summary>
public class JobTests : GameTest
{
	static int Coins()
	{
		// A new CoinDbo is made on each call, so the count is read from storage and not from any
		// cached object.
		return new CoinDbo().CoinNum();
	}

	[Fact]
	public void J01_FirstStartGivesTheBonusOnceShowsStoredSettingsFitsCamerasAndAsksForTheBanner()
	{
		Game.Start();
		Player.Wait(0.1f);
		// 105 is the balance on a fresh data folder, bonus included; the same 105 after the
		// restart shows the bonus is paid only once.
		Assert.Equal(105, Coins());
		Assert.False(GameObject.Find("Checkbox-Sound").GetComponent<UICheckbox>().isChecked);
		Assert.Equal(65.4f, GameObject.Find("Camera-NGUI3D").GetComponent<Camera>().fieldOfView);
		Assert.Equal(-52f, GameObject.Find("Camera-Main").transform.position.z);
		Assert.Contains("showBanner(\"\")", Engine.AndroidCalls);
		Assert.True(Player.Click("Checkbox-Sound"));
		Player.Wait(0.1f);
		// Restarts the game on the current data folder, so stored coins and settings are read back
		// in place of being reset.
		Player.Start(Application.persistentDataPath);
		Player.Wait(0.1f);
		Assert.Equal(105, Coins());
		Assert.True(GameObject.Find("Checkbox-Sound").GetComponent<UICheckbox>().isChecked);
	}

	[Fact]
	public void J02_SoundAndMusicSwitchesStoreTheirSettings()
	{
		Game.Start();
		Player.Click("Checkbox-Sound");
		// GetInt defaults to 1 here, so reading 0 proves the switch wrote the key.
		Assert.Equal(0, PlayerPrefs.GetInt("isMutedBg", 1));
		Assert.False(GameObject.Find("MainMenu").GetComponent<AudioSource>().isPlaying);
		Player.Click("Checkbox-Sound");
		Assert.Equal(1, PlayerPrefs.GetInt("isMutedBg", 1));
		Assert.True(GameObject.Find("MainMenu").GetComponent<AudioSource>().isPlaying);
		Player.Click("Checkbox-Music");
		// With a default of 0, this read alone can't tell an unwritten key from a stored 0; the
		// read after 0.6 s shows the value is written only after a delay.
		Assert.Equal(0, PlayerPrefs.GetInt("isMuted", 0));
		Player.Wait(0.6f);
		Assert.Equal(1, PlayerPrefs.GetInt("isMuted", 0));
	}

	[Fact]
	public void J03_EscapeAsksForTheExitAdAndTheExitPanelClosesOrQuits()
	{
		Game.Start();
		Player.Key("Escape");
		Assert.Contains("showExitAD(\"\")", Engine.AndroidCalls);
		Player.Click("ButtonExit");
		Assert.NotNull(GameObject.Find("Panel-Exit"));
		// While the exit panel is open, the main button group must be gone from the scene.
		Assert.Null(GameObject.Find("Group-MainButtons"));
		Player.Click("ButtonExitX");
		Assert.Null(GameObject.Find("Panel-Exit"));
		Player.Click("ButtonExit");
		Player.Click("ButtonExitNo");
		Assert.NotNull(GameObject.Find("Group-MainButtons"));
		Player.Click("ButtonExit");
		Player.Click("ButtonExitYes");
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void J04_LeaderboardPanelOpensAndCloses()
	{
		Game.Start();
		Player.Click("ButtonLeaderboard");
		Player.Wait(0.6f);
		Assert.NotNull(GameObject.Find("Panel-Leaderboard"));
		Assert.Null(GameObject.Find("Group-MainButtons"));
		Player.Click("ButtonLeaderboardX");
		Player.Wait(0.6f);
		Assert.Null(GameObject.Find("Panel-Leaderboard"));
		Assert.NotNull(GameObject.Find("Group-MainButtons"));
	}

	[Fact]
	public void J05_ClassicOpensLevelSelectAndNightmareStartsALevel()
	{
		Game.Start();
		Player.Click("ButtonPlay");
		Player.Wait(0.1f);
		Assert.Equal("Levels", Application.loadedLevelName);
		// A second Game.Start in the same test resets statics and the data folder, so Nightmare is
		// tried from a fresh menu.
		Game.Start();
		Player.Click("ButtonNightmare");
		Player.Wait(0.7f);
		Assert.Equal("EasyClixClassic", Application.loadedLevelName);
		Assert.Equal(2, LoadingController.paramInt);
	}

	[Fact]
	public void J06_ContinuePanelOpensTheGameThroughLoadingOrCloses()
	{
		Game.Start();
		Player.Click("ButtonContinue");
		Player.Wait(0.6f);
		Player.Click("ButtonContinueX");
		Assert.Null(GameObject.Find("Panel-Continue"));
		Player.Click("ButtonContinue");
		Player.Wait(0.6f);
		Player.Click("ButtonContinueYes");
		// Continue passes through the Loading scene first; the game scene is only reached a
		// frame-step later.
		Assert.Equal("Loading", Application.loadedLevelName);
		Player.Wait(0.1f);
		Assert.Equal("EasyClixClassic", Application.loadedLevelName);
	}

	[Fact]
	public void J07_AndroidSideActionsAreCalled()
	{
		Game.Start();
		foreach (string button in new[] { "ButtonFeedback", "ButtonRate", "ButtonGPlus", "ButtonRank" }) {
			Player.Click(button);
		}
		// Skip(1) leaves out the first recorded call, so exactly one call must come before these
		// four, in the order of the buttons clicked.
		Assert.Equal(new[] { "GetFeedBack(\"\")", "rateGame(\"\")", "signInGooglePlus(\"\")", "showGooglePlusRank(\"\")" }, Engine.AndroidCalls.Skip(1));
	}

	[Fact]
	public void J08_PreLevelShopLocksSpendsRefundsAndBuysTheChosenItems()
	{
		Game.Start();
		Player.Click("ButtonPlay");
		Player.Wait(0.1f);
		// Buttons count from 1 and levels from 0, so level_btn_8 opens level index 7, as the later
		// currentLevel check shows.
		Player.Click("level_btn_8");
		DialogShop shop = GameObject.Find("Panel-Shop").GetComponent<DialogShop>();
		Assert.Equal("bun_empty", shop.LockItem1.spriteName);
		Assert.Equal("bun_empty", shop.LockItem2.spriteName);
		Assert.Equal("item_lock", shop.LockItem3.spriteName);
		Player.Click("ButtonItem1");
		// 105 falls to 5, so item 1 costs 100; the next click gives the 100 back.
		Assert.Equal("5", shop.TotalCoin.text);
		Player.Click("ButtonItem1");
		Assert.Equal("105", shop.TotalCoin.text);
		Player.Click("ButtonItem1");
		Player.Click("ButtonItem2");
		// After item 1 is bought again only 5 coins are left, too few for item 2, so the buy-coins
		// dialog animation plays in its place.
		Assert.Equal("ShowDialogBuycoins", Engine.Played.Last());
		Player.Click("ButtonPlayGame");
		Player.Wait(0.2f);
		Assert.Equal("EasyClixClassic", Application.loadedLevelName);
		Assert.Equal(7, LoadingController.gameStatus.currentLevel);
		Assert.Equal(5, Coins());
		// Starting the level takes the 100 coins for real, leaving 5 in storage.
		Assert.Equal(22, LoadingController.gameTarget.Rest);
	}

	[Fact]
	public void J09_BuyingCoinsCallsBillingAndOnlyThePurchaseCallbackAddsCoins()
	{
		Game.Start();
		Player.Click("ButtonPlay");
		Player.Wait(0.1f);
		Player.Click("level_btn_1");
		Player.Click("ButtonBuyCoins2");
		Assert.Contains("payMode2(\"\")", Engine.AndroidCalls);
		Assert.Equal(105, Coins());
		// The payMode2 call alone leaves coins at 105; only this callback adds 300 (105 + 300 =
		// 405), and both coin labels follow it.
		GameObject.Find("Panel-BuyCoin").GetComponent<BuyCoinDialogLevel>().GetIntegral("300");
		Assert.Equal(405, Coins());
		Assert.Equal("405", GameObject.Find("TotalCoin").GetComponent<UILabel>().text);
		Assert.Equal("405", GameObject.Find("TotalCoinBar").GetComponent<UILabel>().text);
		Player.Click("ButtonBuyCoinClose");
		// Closing moves the buy-coin panel off screen to y 2500, without removing it.
		Assert.Equal(2500, GameObject.Find("Panel-BuyCoin").transform.localPosition.y);
	}

	[Fact]
	public void J10_LoadingRecordsTheLevelAndOpensTheTargetScene()
	{
		Game.Start();
		Player.Click("ButtonContinue");
		Player.Wait(0.6f);
		Player.Click("ButtonContinueNo");
		Player.Wait(0.1f);
		Assert.Equal("EasyClixClassic", Application.loadedLevelName);
		LevelsData data = new LevelsData(Const.FILE_LEVEL_DATA);
		// Starting through Continue-No stores the level record at data index 0 with mode 1.
		Assert.Equal(1, (int)data.GetDataItem(0)["mode"]);
	}

	[Fact]
	public void J11_LevelStartLaysOutTheBoardTargetsAndTemporaryItems()
	{
		Game.Start();
		Player.Click("ButtonPlay");
		Player.Wait(0.1f);
		// Adds 400 coins so that all three shop items can be bought before level 12 starts.
		GameObject.Find("Panel-BuyCoin").GetComponent<BuyCoinDialogLevel>().GetIntegral("400");
		Player.Click("level_btn_12");
		Player.Click("ButtonItem1");
		Player.Click("ButtonItem2");
		Player.Click("ButtonItem3");
		Player.Click("ButtonPlayGame");
		Player.Wait(0.2f);
		// 0.2 s in, the target bar is still showing, so play has not begun; after 1.5 s more it
		// has.
		Assert.NotEqual(PlayStatus.Play, LoadingController.gameStatus.playStatus);
		Player.Wait(1.5f);
		Assert.Equal(PlayStatus.Play, LoadingController.gameStatus.playStatus);
		Assert.True(LoadingController.isTargetBarShow);
		Assert.Equal(20, LoadingController.gameTarget.Rest);
		Assert.Equal(LevelMod.Reborn, LoadingController.gameTarget.Mod);
		Assert.Equal(2, LoadingController.gameTarget.List.Count);
		Assert.Equal(56, Game.Cells().Count(c => c.Frame != null));
		Assert.Equal(1, Game.Cells().Count(c => c.Type.Effect == BunEffect.Cross));
		Assert.Equal(1, Game.Cells().Count(c => c.Type.Effect == BunEffect.Bomb));
		Assert.Equal(2, Game.Cells().Count(c => c.Type.Effect == BunEffect.Cage));
		// Player.Show returns a text dump of the screen, one line a widget; this picks the step
		// label's line.
		Assert.Equal("label LabelStep: 20", Player.Show().Split('\n').First(l => l.StartsWith("label LabelStep")));
	}

	[Fact]
	public void J12_LinkingTwoTilesClearsThemScoresAndUsesAStep()
	{
		Game.Start();
		Game.PlayLevel(0);
		GridCell[] pair = Game.LinkablePair();
		Assert.True(Player.Tap(pair[0].x, pair[0].y));
		// The first tap only selects the tile; the link happens on the second tap.
		Assert.True(pair[0].Bun.IsSelected);
		Assert.True(Player.Tap(pair[1].x, pair[1].y));
		Player.Wait(3f);
		Assert.Equal("bun_empty", Game.Sprite(pair[0].x, pair[0].y));
		Assert.Equal("bun_empty", Game.Sprite(pair[1].x, pair[1].y));
		// Level 0 starts with 20 steps, so one link leaves 19.
		Assert.Equal(19, LoadingController.gameTarget.Rest);
		Assert.True(LoadingController.gameStatus.totalScore >= 20UL);
		Assert.Contains("label LabelStep: 19", Player.Show());
	}

	[Fact]
	public void J13_AHintShowsAfterFiveIdleSecondsAndATapClearsIt()
	{
		Game.Start();
		Game.PlayLevel(0);
		Player.Wait(5.2f);
		// After 5.2 idle seconds the hint marks exactly two tiles, of the same set, and turns the
		// second one.
		GridCell[] tips = Game.Cells().Where(c => c.Bun.Status == BunState.Tiping).ToArray();
		Assert.Equal(2, tips.Length);
		Assert.Equal(tips[0].Type.Set, tips[1].Type.Set);
		Assert.NotEqual(0f, tips[1].Bun.transform.localRotation.z);
		Player.Tap(tips[0].x, tips[0].y);
		Player.Wait(0.1f);
		Assert.DoesNotContain(Game.Cells(), c => c.Bun.Status == BunState.Tiping);
		// A tap anywhere on the board ends the hint and puts the turned tile back to no rotation.
		Assert.Equal(Quaternion.identity, tips[1].Bun.transform.localRotation);
	}

	[Fact]
	public void J14_BottomShopSlotsLockByLevelAndBuyingAToolAddsStock()
	{
		Game.Start();
		Game.PlayLevel(15);
		Assert.Null(GameObject.Find("Lock4"));
		Assert.NotNull(GameObject.Find("Button_Add1"));
		Assert.NotNull(GameObject.Find("Button_Add2"));
		Assert.NotNull(GameObject.Find("BuyCoin3"));
		Assert.NotNull(GameObject.Find("BuyCoin4"));
		Player.Click("Button_Add1");
		// The tool in slot 1 costs 50, so buying it takes 105 to 55 coins and its stock label
		// reads 1.
		Assert.Equal("50", GameObject.Find("ItemPrice").GetComponent<UILabel>().text);
		Player.Click("ButtonBuyItem");
		Assert.Equal(55, Coins());
		Assert.Equal("1", GameObject.Find("Price1").GetComponent<UILabel>().text);
		Assert.Null(GameObject.Find("Button_Add1"));
	}

	[Fact]
	public void J15_DraggingABombFromTheShopLightsAndClearsThreeByThreeAndUsesOne()
	{
		Game.Start();
		Game.PlayLevel(7);
		Player.Click("Button_Add1");
		Player.Click("ButtonBuyItem");
		Player.Wait(0.5f);
		Assert.Empty(Game.LitFloors());
		// Hold presses on the first shop slot and keeps the pointer over tile (3,3) without
		// letting go.
		Vector3 at = Game.Hold(GuiDrag.SHOP_ITEM_1, 3, 3);
		// While held, the lit floors are exactly the non-empty tiles of the 3 by 3 block around
		// (3,3), in Cells order.
		Assert.Equal(Game.Cells().Where(c => Math.Abs(c.x - 3) <= 1 && Math.Abs(c.y - 3) <= 1 && c.Type.Set > BunType.Empty), Game.LitFloors());
		// Releasing the pointer drops the bomb; its one bought unit is then used up and the floors
		// go dark.
		Input.Pointer(at, false);
		Player.Wait(2f);
		Assert.Empty(Game.LitFloors());
		Assert.Equal(0, new CoinDbo().GetToolNumByName(CoinDbo.KEY_TOOL_BOMB));
		Assert.Equal("bun_empty", Game.Sprite(3, 3));
		Assert.True(Game.Cells().Count(c => Math.Abs(c.x - 3) <= 1 && Math.Abs(c.y - 3) <= 1 && c.Type.Set == BunType.Empty) >= 6);
		Assert.False(LoadingController.isDragProp);
	}

	[Fact]
	public void J16_ACageNextToAClearedPairUnlocksAndCounts()
	{
		Game.Start();
		Game.PlayLevel(1);
		// Only tile a is tested for an orthogonal cage neighbour: with a cage at (3,3), a at (2,3)
		// or (3,4) passes, a at (4,4) does not.
		Func<GridCell, GridCell, bool> nextToCage = (a, b) => Game.Cells().Any(c => c.Type.Effect == BunEffect.Cage && Math.Abs(c.x - a.x) + Math.Abs(c.y - a.y) == 1);
		Game.LinkUntil(() => ((TargetValue)LoadingController.gameTarget.List[0]).Rest > 0, 20, 1.2f, nextToCage);
		Assert.Equal(1, ((TargetValue)LoadingController.gameTarget.List[0]).Rest);
		Assert.Equal(1, Game.Cells().Count(c => c.Type.Effect == BunEffect.Cage));
	}

	[Fact]
	public void J17_DownModeLetsTilesFallIntoClearedCells()
	{
		Game.Start();
		Game.PlayLevel(8);
		// Both tiles are kept to rows below 6, so cells in the column are left for other tiles to
		// drop into.
		GridCell[] pair = Game.LinkablePair((a, b) => a.y < 6 && b.y < 6);
		int col = pair[0].x;
		Game.Link(pair);
		Player.Wait(2f);
		// If the column holds no empty cell after the wait, Min throws and the test fails.
		int lowestEmpty = Game.Cells().Where(c => c.x == col && c.Type.Set == BunType.Empty).Min(c => c.y);
		// No movable tile may stay at a row index greater than the column's smallest empty row
		// index.
		Assert.DoesNotContain(Game.Cells(), c => c.x == col && c.y > lowestEmpty && c.Type.Set != BunType.Empty && c.Type.Action == BunAction.Move);
	}

	[Fact]
	public void J18_MoreThanElevenQuickLinksAwardAComboTile()
	{
		Game.Start();
		Game.PlayLevel(0);
		// The links follow each other with no wait, so they count as quick; Game.Link fails the
		// test if no pair is left.
		for (int i = 0; i < 13; i++) {
			Game.Link(Game.LinkablePair());
		}
		Player.Wait(1f);
		// Exactly one four-line combo tile is on the board, either horizontal or vertical.
		Assert.Single(Game.Cells(), c => c.Type.Effect == BunEffect.Bombo_Four_H || c.Type.Effect == BunEffect.Bombo_Four_V);
	}

	[Fact]
	public void J19_StageClearGivesStarsScoresCoinsAndTheNextLevel()
	{
		Game.Start();
		Game.PlayLevel(0);
		// Links for at most 30 pairs, stopping once the status leaves Play.
		Game.LinkUntil(() => LoadingController.gameStatus.playStatus != PlayStatus.Play, 30, 1.2f);
		Player.Wait(4f);
		Assert.Equal(PlayStatus.Clear, LoadingController.gameStatus.playStatus);
		Assert.Equal(2, LoadingController.gameStatus.stars);
		// Clearing this level pays 5 coins: 105 becomes 110.
		Assert.Equal(110, Coins());
		Assert.Equal(LoadingController.gameStatus.totalScore.ToString(), PlayerPrefs.GetString(Const.KEY_TOP_SCORE));
		Assert.Contains(Engine.AndroidCalls, c => c.StartsWith(Const.ANDROID_CALL_GOOGLE_PLUS_TotalScore));
		Assert.Equal("tips_star_no_left", GameObject.Find("Grade-Left").GetComponent<UISprite>().spriteName);
		// Two stars show as a dark left star and a lit centre star.
		Assert.Equal("tips_star_yes_center", GameObject.Find("Grade-Center").GetComponent<UISprite>().spriteName);
		Player.Click("ButtonNext");
		Player.Wait(3f);
		Assert.Equal(1, LoadingController.gameStatus.currentLevel);
		// After ButtonNext, level index 1 is playing and the two stars earned so far are stored.
		Assert.Equal(2, new LevelsStore().GetTotalStar());
		Assert.Equal(PlayStatus.Play, LoadingController.gameStatus.playStatus);
	}

	[Fact]
	public void J20_OutOfStepsOffersThreeStepsForAHundredCoinsThenOneGameOver()
	{
		Game.Start();
		Game.PlayLevel(5);
		Game.LinkUntil(() => LoadingController.gameStatus.playStatus != PlayStatus.Play, 40, 1.2f);
		Assert.Equal(PlayStatus.Buying, LoadingController.gameStatus.playStatus);
		Player.Click("ButtonBuyStep");
		// Three extra steps cost 100 coins: 105 becomes 5.
		Assert.Equal(5, Coins());
		Assert.Equal(3, LoadingController.gameTarget.Rest);
		// Puts 100 coins back so that the second out-of-steps offer could be paid, making the
		// single game-over come from closing it, not from a lack of coins.
		new CoinDbo().AddCoin(100);
		Game.LinkUntil(() => LoadingController.gameStatus.playStatus != PlayStatus.Play, 5, 1.2f);
		Assert.Equal(PlayStatus.Buying, LoadingController.gameStatus.playStatus);
		// A positive speed on ShowDialogs means the step tip panel is being shown, not hidden.
		Assert.True(GameObject.Find("Panel-StepTip").GetComponent<Animation>()["ShowDialogs"].speed > 0f);
		Player.Click("ButtonStepTipClose");
		Player.Wait(2f);
		Assert.Equal(PlayStatus.Failed, LoadingController.gameStatus.playStatus);
		Assert.NotNull(GameObject.Find("Panel-GameOver"));
		string total = PlayerPrefs.GetString(Const.KEY_TOTAL_SCORE, "0");
		Assert.Equal(LoadingController.gameStatus.totalScore.ToString(), total);
		// The total score goes to the Android side exactly once, as its name with the stored total
		// in quotes.
		Assert.Equal(new[] { Const.ANDROID_CALL_GOOGLE_PLUS_TotalScore + "(\"" + total + "\")" }, Engine.AndroidCalls.Where(c => c.StartsWith(Const.ANDROID_CALL_GOOGLE_PLUS_TotalScore)));
		// Two coins above the 105 held after AddCoin.
		Assert.Equal(107, Coins());
		Player.Click("ButtonGameOverRetry");
		Player.Wait(2f);
		Assert.Equal(5, LoadingController.gameStatus.currentLevel);
		// Retry restarts level index 5 with its full 20 steps.
		Assert.Equal(20, LoadingController.gameTarget.Rest);
	}

	[Fact]
	public void J21_PauseMenuOpensOnlyInPlayAndResumesOrQuits()
	{
		Game.Start();
		Game.PlayLevel(0);
		Player.Key("Escape");
		Player.Wait(0.6f);
		Assert.Equal(PlayStatus.Pause, LoadingController.gameStatus.playStatus);
		Assert.NotNull(GameObject.Find("Panel-PopupMenu"));
		// Click returns false here: while the pause menu is open the menu button can't be clicked.
		Assert.False(Player.Click("Button_ShowMenu"));
		Player.Click("ButtonResume");
		Player.Wait(1f);
		Assert.Equal(PlayStatus.Play, LoadingController.gameStatus.playStatus);
		Player.Click("Button_ShowMenu");
		Player.Wait(0.6f);
		Player.Click("ButtonResume");
		Player.Wait(1f);
		// The Menu key opens the pause menu again and also asks the Android side for its table
		// screen.
		Player.Key("Menu");
		Player.Wait(0.6f);
		Assert.Contains("showTableScreen(\"\")", Engine.AndroidCalls);
		Player.Click("ButtonMenuLevels");
		Player.Wait(0.1f);
		Assert.Equal("Levels", Application.loadedLevelName);
	}

	[Fact]
	public void J22_DailyRewardPaysByTheDayOfTheChain()
	{
		Game.Start();
		Assert.Equal(105, Coins());
		// Concatenating with string.Empty writes the date in the current culture's default format.
		PlayerPrefs.SetString("last_day", string.Empty + DateTime.Now.AddDays(-1));
		Player.Start(Application.persistentDataPath);
		Player.Wait(0.1f);
		// A claim exactly a day ago pays the second day of the chain: 105 becomes 115.
		Assert.Equal(115, Coins());
		Assert.NotNull(GameObject.Find("Day2-Sure"));
		// Claimed late yesterday evening, less than a day ago: the next day of the chain.
		PlayerPrefs.SetString("last_day", string.Empty + DateTime.Today.AddMinutes(-1));
		Player.Start(Application.persistentDataPath);
		Player.Wait(0.1f);
		// The third day pays 15: 115 becomes 130.
		Assert.Equal(130, Coins());
	}

	[Fact]
	public void J23_FreeCoinsCallTheOfferWallAndItsCallbackAddsCoins()
	{
		Game.Start();
		Game.PlayLevel(0);
		Player.Click("ButtonFreeCoin");
		Player.Wait(0.6f);
		Player.Click("ButtonOfferWall");
		Assert.Contains("showIntegralWall(\"\")", Engine.AndroidCalls);
		FreeCoinDialogLogic freeCoin = GameObject.Find("Panel-FreeCoin").GetComponent<FreeCoinDialogLogic>();
		freeCoin.AddCoinFromOfferWall("20");
		// The offer-wall callback adds the amount in its text: 105 + 20 = 125.
		Assert.Equal(125, Coins());
		Assert.Equal("125", freeCoin.remianCoin.text);
		// Text that is not a number adds nothing.
		freeCoin.AddCoinFromOfferWall("many");
		Assert.Equal(125, Coins());
	}

	[Fact]
	public void J24_HudShowsScoreStepsAndTargetsWithFloatingLabelsAndEffects()
	{
		Game.Start();
		Game.PlayLevel(6);
		Assert.Null(GameObject.Find("Bubbles"));
		Assert.NotEqual(string.Empty, GameObject.Find("LabelFPS").GetComponent<UILabel>().text);
		// The clock must read as two digits each for hours, minutes and seconds.
		Assert.Matches("^[0-9]{2}:[0-9]{2}:[0-9]{2}$", GameObject.Find("LabelClock").GetComponent<UILabel>().text);
		Assert.NotNull(GameObject.Find("LabelTitle").GetComponent<SyvolinEffectByBlinkColor>());
		Color blinked = GameObject.Find("LabelTitle").GetComponent<UILabel>().color;
		// At least one colour channel below 1 shows the blink effect has tinted the title away
		// from white.
		Assert.True(Math.Min(blinked.r, Math.Min(blinked.g, blinked.b)) < 1f);
		BunIconController icon = GameObject.Find("TargetIcon1").GetComponent<BunIconController>();
		Assert.Equal(1, icon.NumberCount);
		Assert.True(icon.IsBlink);
		Game.Link(Game.LinkablePair());
		Player.Wait(0.9f);
		// The floating score label is looked up among all objects, as its name only starts with
		// LabelScoreFly.
		Assert.Contains(Engine.AllObjects(), go => go.name.StartsWith("LabelScoreFly") && go.activeSelf && go.GetComponent<UILabel>().text == "+10");
		Player.Wait(1.5f);
		// The score label shows 20 once the floating labels have landed.
		Assert.Contains("label LabelScore: 20", Player.Show());
	}
}
