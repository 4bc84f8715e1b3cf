/*
 * Registers one builder per scene name with the engine, and each builder makes that scene's
 * objects when the engine loads it. A builder creates game objects, attaches the game's script
 * components and fills their fields, either directly or by reflection through Set. It then wires
 * each button in one of two ways: a UIButtonMessage sends a named function to a target, or a
 * UIButtonPlayAnimation plays a clip on a panel's Animation. Order matters inside a builder: a
 * field can only point at an object already made, and BuyCoinPanel finds Panel-BuyCoin under its
 * parent. BuildGame builds the HUD, the level controller and the board, then hands the level over
 * to BuildGameDialogs.
 */
using System.Reflection;
using UnityEngine;

/// <summary>
/// The host's part of the Unity player: the four scenes the game loads by name, each made with the
/// objects, names, wired fields and button messages that its scripts expect.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// The names registered here are the ones the game passes when it loads a scene; Player.Start
	/// calls this first and then loads LevelMain.
	/// </summary>
	public static void Register()
	{
		Engine.RegisterScene("LevelMain", BuildLevelMain);
		Engine.RegisterScene("Levels", BuildLevels);
		Engine.RegisterScene("Loading", BuildLoading);
		Engine.RegisterScene("EasyClixClassic", BuildGame);
	}

	#region helpers

	/// <summary>
	/// Parents the new object before setting its active flag, so an object made with active false
	/// starts hidden from its first frame. Hidden root objects made this way serve as prefabs, and
	/// hidden children serve as closed panels.
	/// </summary>
	static GameObject Obj(string name, GameObject parent = null, bool active = true)
	{
		GameObject go = new GameObject(name);
		if (parent != null) {
			go.transform.parent = parent.transform;
		}
		go.SetActive(active);
		return go;
	}

	static T Add<T>(GameObject go) where T : Component, new()
	{
		return go.AddComponent<T>();
	}

	static UILabel Label(string name, GameObject parent, string text = "")
	{
		UILabel label = Add<UILabel>(Obj(name, parent));
		label.text = text;
		return label;
	}

	/// <summary>
	/// Generic so that UISlicedSprite as well as UISprite can be made. Passing active false hides
	/// the sprite at start, as for the daily-reward check marks.
	/// </summary>
	static T Sprite<T>(string name, GameObject parent, string spriteName = "", bool active = true) where T : UISprite, new()
	{
		T sprite = Add<T>(Obj(name, parent, active));
		sprite.spriteName = spriteName;
		return sprite;
	}

	/// <summary>Sets a field of a script, public or private, as the editor would.</summary>
	static void Set(Component c, string field, object value)
	{
		// GetField finds instance fields of any visibility declared on the component's runtime
		// type. A misspelt name makes GetField return null, and the SetValue call then throws.
		c.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(c, value);
	}

	/// <summary>
	/// Returns the object so callers can add an animation or a collider to the same button.
	/// </summary>
	static GameObject Button(string name, GameObject parent, GameObject target, string function)
	{
		GameObject go = Obj(name, parent);
		Message(go, target, function);
		return go;
	}

	/// <summary>
	/// A click on button sends function to target through the UIButtonMessage attached here.
	/// </summary>
	static void Message(GameObject button, GameObject target, string function)
	{
		UIButtonMessage message = Add<UIButtonMessage>(button);
		message.target = target;
		message.functionName = function;
	}

	/// <summary>A button that plays clip on target's animation; direction -1 closes.</summary>
	static UIButtonPlayAnimation Play(GameObject button, GameObject target, string clip, int direction = 1, GameObject receiver = null, string finished = "")
	{
		// The target must already carry an Animation, as every object made by Panel does;
		// otherwise this field is left without one.
		UIButtonPlayAnimation play = Add<UIButtonPlayAnimation>(button);
		play.target = target.GetComponent<Animation>();
		play.clipName = clip;
		play.playDirection = direction;
		// Only closing buttons, those with a negative direction, disable their panel when the clip
		// ends. For example, direction -1 sets this flag to true and direction 1 leaves it false.
		play.disableWhenFinished = direction < 0;
		play.eventReceiver = receiver;
		play.callWhenFinished = finished;
		return play;
	}

	/// <summary>
	/// Every dialog gets an Animation whose clip is the one its buttons play, "ShowDialogs" unless
	/// another clip is given.
	/// </summary>
	static GameObject Panel(string name, GameObject parent = null, bool active = true, string clip = "ShowDialogs")
	{
		GameObject go = Obj(name, parent, active);
		Add<Animation>(go).clip = clip;
		return go;
	}

	/// <summary>A buy-coins panel, kept off screen until its animation shows it; its buttons
	/// message the Panel-BuyCoin dialog.</summary>
	static GameObject BuyCoinPanel(string name, GameObject parent)
	{
		// The clip name matches the one the coin buttons play when they open this panel.
		GameObject panel = Panel(name, parent, true, "ShowDialogBuycoins");
		// The panel is made active but placed high above the view; its show animation is what
		// brings it on screen.
		panel.transform.localPosition = new Vector3(0, 2500, 831);
		// Find looks for a direct child of parent named Panel-BuyCoin. The first call finds the
		// panel just made, so Panel-BuyCoin must be built before Panel-BuyBomb under the same
		// parent, or this lookup fails.
		GameObject dialog = parent.transform.Find("Panel-BuyCoin").gameObject;
		// The coin panel gets three buy buttons and two close buttons. The bomb panel gets one buy
		// button that sends BuyCoins3, plus its own close button. All of these message the coin
		// dialog.
		if (panel == dialog) {
			for (int i = 1; i <= 3; i++) {
				Button("ButtonBuyCoins" + i, panel, dialog, "BuyCoins" + i);
			}
			Button("ButtonBuyCoinClose", panel, dialog, "BuyCoinClose");
			Button("ButtonBuyCoinClose2", panel, dialog, "BuyCoinClose2");
		} else {
			Button("ButtonBuyBombCoins", panel, dialog, "BuyCoins3");
			Button("ButtonBuyBombClose", panel, dialog, "BuyBombClose");
		}
		return panel;
	}

	static Camera NewCamera(string name, Vector3 position)
	{
		GameObject go = Obj(name);
		go.transform.position = position;
		return Add<Camera>(go);
	}

	static AudioSource Audio(GameObject go, string clip)
	{
		AudioSource audio = Add<AudioSource>(go);
		audio.clip = new AudioClip(clip);
		return audio;
	}

	#endregion

	/// <summary>
	/// All main-menu buttons message the MainMenu object, which carries MainMenuController and the
	/// menu music. The Continue, Exit and Leaderboard panels start hidden.
	/// </summary>
	static void BuildLevelMain()
	{
		NewCamera("Camera-NGUI3D", Vector3.zero);
		NewCamera("Camera-Main", Vector3.zero);
		GameObject menu = Obj("MainMenu");
		MainMenuController controller = Add<MainMenuController>(menu);
		Audio(menu, "menu_music");

		GameObject title = Obj("Group-Title", menu);
		GameObject main = Obj("Group-MainButtons", menu);
		GameObject mini = Obj("Group-MiniButtons", menu);
		// These three groups are handed to the controller by field, as the editor would wire them.
		controller.mainTitleGroup = title;
		controller.mainButtonGroup = main;
		controller.miniButtonGropu = mini;

		Button("ButtonPlay", main, menu, "MsgGotoPlayClassic");
		Button("ButtonTimeAttack", main, menu, "MsgGotoPlayTimeAttack");
		Button("ButtonNightmare", main, menu, "MsgGotoPlayNightmare");
		GameObject boardButton = Button("ButtonLeaderboard", main, menu, "MsgGotoLeaderboard");
		Button("ButtonExit", main, menu, "ShowExitGamePanel");
		// ButtonContinue carries no message; its only action is the opening animation attached
		// further down.
		GameObject cont = Obj("ButtonContinue", main);

		GameObject continuePanel = Panel("Panel-Continue", menu, false);
		controller.yesOrNoContinuePanel = continuePanel;
		Label("LabelContinue", continuePanel, "Continue?");
		Button("ButtonContinueYes", continuePanel, menu, "ContinuePanelMsgGotoYes");
		Button("ButtonContinueNo", continuePanel, menu, "ContinuePanelMsgGotoNO");
		Button("ButtonContinueX", continuePanel, menu, "ContinuePanelMsgGotoCloseX");
		Play(cont, continuePanel, "ShowDialogs");

		GameObject exitPanel = Panel("Panel-Exit", menu, false);
		controller.yesOrNoExitPanel = exitPanel;
		Label("LabelExit", exitPanel, "Exit?");
		Button("ButtonExitYes", exitPanel, menu, "ExitGamePanelMsgGotoYes");
		Button("ButtonExitNo", exitPanel, menu, "ExitGamePanelMsgGotoNo");
		Button("ButtonExitX", exitPanel, menu, "ExitGamePanelMsgCloseX");

		GameObject leaderboard = Panel("Panel-Leaderboard", menu, false);
		Label("LabelLeaderboard", leaderboard, "Leaderboard");
		GameObject closeBoard = Button("ButtonLeaderboardX", leaderboard, menu, "LeaderboardPanelMsgCloseX");
		// The close button both sends its message and plays the leaderboard clip backwards.
		// Because the direction is -1, the panel is disabled when the clip ends.
		Play(closeBoard, leaderboard, "ShowDialogs", -1);
		// ButtonLeaderboard both sends MsgGotoLeaderboard and opens the panel with its animation.
		Play(boardButton, leaderboard, "ShowDialogs");

		// The two checkboxes report to the menu through different functions, one for sound and one
		// for music.
		UICheckbox sound = Add<UICheckbox>(Obj("Checkbox-Sound", mini));
		sound.eventReceiver = menu;
		sound.functionName = "OnMuteActivate";
		UICheckbox music = Add<UICheckbox>(Obj("Checkbox-Music", mini));
		music.eventReceiver = menu;
		music.functionName = "OnMuteActivate2";
		Button("ButtonFeedback", mini, menu, "MsgGotoFeedback");
		Button("ButtonRate", mini, menu, "OnOpenRate");
		Button("ButtonGPlus", mini, menu, "OnOpenGPlus");
		Button("ButtonRank", mini, menu, "OnOpenGPlusRank");
		Button("ButtonMoreGames", mini, menu, "MsgGotoMoreGame");
		Button("ButtonHelp", mini, menu, "MsgGotoHelp");

		// The daily-reward panel is a root object that starts active. Its four day check marks
		// start hidden, and the day-five box is shown.
		GameObject daily = Panel("Panel-CoinDailyTip");
		DialogDailyRewardScript reward = Add<DialogDailyRewardScript>(daily);
		reward.sures = new UISprite[4];
		for (int i = 0; i < 4; i++) {
			reward.sures[i] = Sprite<UISprite>("Day" + (i + 1) + "-Sure", daily, "sure", false);
		}
		reward.box = Sprite<UISprite>("Day5-Box", daily, "day5_bg");
		// The close button has no message, only a closing animation that disables the panel.
		Play(Obj("ButtonDailyClose", daily), daily, "ShowDialogs", -1);
	}

	static void BuildLevels()
	{
		NewCamera("Camera-NGUI3D", Vector3.zero);
		GameObject root = Obj("LevelSelect");
		// The coin bar shows the count read when the scene is built; any later update comes from
		// the dialogs that hold this label.
		UILabel coinBar = Label("TotalCoinBar", root, "" + new CoinDbo().CoinNum());

		GameObject shopPanel = Panel("Panel-Shop", root, false);
		DialogShop shop = Add<DialogShop>(shopPanel);
		// The shop opens with level 1 chosen; each level button below opens this same panel.
		shop.clickedLevel = 1;
		shop.TotalCoin = Label("TotalCoin", shopPanel);
		shop.TotalCoinBar = coinBar;
		shop.LockItem1 = Sprite<UISlicedSprite>("LockItem1", shopPanel, "item_lock");
		shop.LockItem2 = Sprite<UISlicedSprite>("LockItem2", shopPanel, "item_lock");
		shop.LockItem3 = Sprite<UISlicedSprite>("LockItem3", shopPanel, "item_lock");
		Button("ButtonItem1", shopPanel, shopPanel, "SelectItem1");
		Button("ButtonItem2", shopPanel, shopPanel, "SelectItem2");
		Button("ButtonItem3", shopPanel, shopPanel, "SelectItem3");
		Button("ButtonPlayGame", shopPanel, shopPanel, "MsgGotoPlayGame");
		Play(Obj("ButtonShopClose", shopPanel), shopPanel, "ShowDialogs", -1);

		// The coin panel is built before the bomb panel, as BuyCoinPanel requires.
		GameObject buyCoin = BuyCoinPanel("Panel-BuyCoin", root);
		// The button sends OnBuyCoinShow, plays the panel's show clip and, when the clip ends,
		// calls OnBuyCoinShowed on the panel.
		Play(Button("ButtonGetCoins", root, buyCoin, "OnBuyCoinShow"), buyCoin, "ShowDialogBuycoins", 1, buyCoin, "OnBuyCoinShowed");
		GameObject buyBomb = BuyCoinPanel("Panel-BuyBomb", root);
		shop.panelBuyBomb = buyBomb;
		// The coin dialog on Panel-BuyCoin knows both panels. It shares its TotalCoin label with
		// the shop, so both show the same text.
		BuyCoinDialogLevel coins = Add<BuyCoinDialogLevel>(buyCoin);
		coins.panelBuyCoin = buyCoin;
		coins.panelBuyBomb = buyBomb;
		coins.TotalCoin = shop.TotalCoin;
		coins.TotalCoinBar = coinBar;

		// Sixteen level buttons, each sending MsgGotoShop and opening the shop panel, each with a
		// background sprite child.
		for (int i = 1; i <= 16; i++) {
			GameObject level = Button("level_btn_" + i, root, shopPanel, "MsgGotoShop");
			Sprite<UISprite>("image_level_bg", level, "points_box");
			Play(level, shopPanel, "ShowDialogs");
		}
	}

	/// <summary>
	/// Only a camera and the LoadingController, which does the work of this scene.
	/// </summary>
	static void BuildLoading()
	{
		NewCamera("Camera-NGUI3D", Vector3.zero);
		Add<LoadingController>(Obj("Loading"));
	}

	static void BuildGame()
	{
		// Each effect prefab gets AutoDelayDestroy only if it has none. This check keeps a prefab
		// that already carries one from getting a second when the scene is built again.
		foreach (string effect in new string[] { "ring 19", "Explosion 15", "Explosion_Snow" }) {
			GameObject prefab = (GameObject)Resources.Load(effect);
			if (prefab.GetComponent<AutoDelayDestroy>() == null) {
				prefab.AddComponent<AutoDelayDestroy>();
			}
		}
		Camera gameCamera = NewCamera("Camera-Game-3D", Vector3.zero);
		NewCamera("Camera-Game-Front", Vector3.zero);
		NewCamera("Camera-UIRoot3D-Front", Vector3.zero);
		Camera uiCamera = NewCamera("Camera-NGUI", Vector3.zero);

		// The top bar: score, steps, targets, floating labels, pets and fog.
		GameObject hud = Obj("HUD");
		// The HUD is anchored to the NGUI camera made just above.
		Add<UIAnchor>(hud).uiCamera = uiCamera;
		UserDataController user = Add<UserDataController>(hud);
		Label("LabelScoreTitle", hud, "Score");
		user.labelScore = Label("LabelScore", hud);
		user.labelStep = Label("LabelStep", hud);
		user.targetBar = Obj("TargetBar", hud);
		// Two target icons, each a BunIconController with imageType 1 and four children with fixed
		// names: a number label, a frame and two face sprites.
		user.targetIcons = new BunIconController[2];
		for (int i = 0; i < 2; i++) {
			GameObject icon = Obj("TargetIcon" + (i + 1), user.targetBar);
			user.targetIcons[i] = Add<BunIconController>(icon);
			user.targetIcons[i].imageType = 1;
			Label("LabelNumber", icon);
			Sprite<UISlicedSprite>("SlicedSpritePanel", icon, "target_frame");
			Sprite<UISprite>("SpriteFace", icon);
			Sprite<UISprite>("SpriteExp", icon);
		}
		GameObject bar = Obj("LabelBar", hud);
		BunLabelBarController labels = Add<BunLabelBarController>(bar);
		// The floating score label and the flying pet are hidden root objects that the label bar
		// uses as prefabs.
		GameObject scoreLabel = Obj("LabelScoreFly", null, false);
		Add<UILabel>(scoreLabel);
		Add<NGUIFadeTween>(scoreLabel);
		labels.labelFontWithScore = scoreLabel;
		GameObject pet = Obj("PetFly", null, false);
		Add<PetFlyingLogic>(pet);
		labels.petPrefab = pet;
		labels.petTarget = Obj("PetTarget", user.targetBar);
		// Unlike the other prefabs, the fog is an active child of the label bar.
		GameObject fog = Obj("Fog", bar);
		Add<UIWidget>(fog);
		Add<FogLogic>(fog);
		labels.fogPrefab = fog;
		Add<FpsNGUI>(Label("LabelFPS", hud).gameObject);
		Add<NowTimeUILabel>(Label("LabelClock", hud).gameObject);
		// The "Link!" title blinks through EffectByBinkMyColor, which is told to treat its object
		// as a UILabel and to start blinking on load.
		EffectByBinkMyColor blink = Add<EffectByBinkMyColor>(Label("LabelTitle", hud, "Link!").gameObject);
		blink.gameObjectClassName = "UILabel";
		blink.blinkWithLoad = true;
		GameObject bubbles = Obj("Bubbles", hud);
		Add<BubbleAutoDestroyScript>(bubbles);
		Add<AutoDelayDestroy>(Obj("Bubble1", bubbles));
		Add<AutoDelayDestroy>(Obj("Bubble2", bubbles));

		GameObject level = Obj("GameLevel");
		// The shade sprite made here under GameLevel is reused by the buy dialogs through
		// game.shadeBackGround.
		GameLevelController game = Add<GameLevelController>(level);
		game.gameCamera2D = gameCamera;
		game.normalBoardBottomPos = 100;
		game.shadeBackGround = Sprite<UISprite>("Shade", level, "shade");

		// The board and its prefabs.
		GameObject table = Obj("BunTable");
		BunTableController board = Add<BunTableController>(table);
		Audio(table, "game_music");
		// The bun and frame prefabs start hidden and each carry a tk2dSprite; Player.Show reads
		// the board through the tk2dSprite of each cell's Bun.
		GameObject bun = Obj("Bun", null, false);
		Add<SpriteBun>(bun);
		Add<tk2dSprite>(bun);
		board.bunPrefab = bun;
		GameObject frame = Obj("BunFrame", null, false);
		Add<SpriteBunFrame>(frame);
		Add<tk2dSprite>(frame);
		board.bunFramePrefab = frame;
		GameObject corner = Obj("BunCorner", null, false);
		Add<tk2dSprite>(corner);
		Add<Renderer>(corner);
		board.bunCorner = corner;
		board.effectTypeA = Obj("EffectTypeA", null, false);
		board.effectType = Obj("EffectType", null, false);
		// Every public AudioClip field on BunTableController gets a clip named after the field,
		// with "audioClip" removed and the rest lowercased. For example, a field named audioClipXy
		// would get the clip "xy".
		foreach (FieldInfo f in typeof(BunTableController).GetFields()) {
			if (f.FieldType == typeof(AudioClip)) {
				f.SetValue(board, new AudioClip(f.Name.Replace("audioClip", "").ToLower()));
			}
		}
		// GuiDrag on its own object handles pointer input on the board.
		Add<GuiDrag>(Obj("Input"));

		// Dialogs come last because they read the shade and fill fields of the GameLevelController
		// made above.
		BuildGameDialogs(level, game, uiCamera);
	}

	static void BuildGameDialogs(GameObject level, GameLevelController game, Camera uiCamera)
	{
		// game.shadeBackGround is set in BuildGame, so this method must run after it.
		UISprite shade = game.shadeBackGround;

		// The pause button and the pause menu.
		GameObject suspend = Obj("Group-GameButtonSuspend", level);
		GameObject showMenu = Button("Button_ShowMenu", suspend, level, "OnButtonClick_ShowMenu");
		// Player.Click refuses any object whose BoxCollider is disabled, so turning this collider
		// off blocks clicks on the pause button.
		Add<BoxCollider>(showMenu);
		game.PauseButton = showMenu;
		GameObject menu = Panel("Panel-PopupMenu", level, false);
		game.panelGameMenu = menu;
		// Opening the pause menu calls OnPopupMenuShowed on GameLevel when the clip ends.
		Play(showMenu, menu, "ShowDialogs", 1, level, "OnPopupMenuShowed");
		Button("ButtonTip", suspend, level, "OnButtonClick_GetOneTip");
		game.PauseHighScore = Label("PauseHighScore", menu);
		// Resume has no message; it closes the menu and calls OnPopupMenuHided when the clip ends.
		Play(Obj("ButtonResume", menu), menu, "ShowDialogs", -1, level, "OnPopupMenuHided");
		Button("ButtonMenuRetry", menu, level, "QuitGame");
		Button("ButtonMenuLevels", menu, level, "SaveAndQuitGame");
		Button("ButtonMenuMain", menu, level, "SaveAndQuitGameWithPlaying");

		// Stage clear.
		GameObject clear = Panel("Panel-StageClear", level, false);
		Audio(clear, "stage_clear_music");
		DialogStageClearController clearDialog = Add<DialogStageClearController>(clear);
		clearDialog.audioClipStageClear = new AudioClip("stageclear");
		clearDialog.audioClipGotScore = new AudioClip("gotscore");
		game.panelStageClear = clear;
		GameObject clearBox = Obj("DialogBox", clear);
		GameObject stage = Obj("StageClear", clearBox);
		Label("TotalStarNumber", stage);
		game.firstStar = Sprite<UISprite>("Grade-Left", clearBox);
		game.secondStar = Sprite<UISprite>("Grade-Center", clearBox);
		game.thirdStar = Sprite<UISprite>("Grade-Right", clearBox);
		game.starLabel = Label("LabelStars", clearBox, "Score").gameObject;
		game.starText = stage;
		game.coinLabel = Label("LabelCoins", clearBox, "Coins").gameObject;
		game.coinText = Label("CoinText", clearBox, "+5").gameObject;
		game.highscoreLable = Label("LabelHighScore", clearBox, "Best").gameObject;
		game.GameWinHighScore = Label("GameWinHighScore", clearBox);
		// The high-score text and the GameWinHighScore label are the same object.
		game.highscoreText = game.GameWinHighScore.gameObject;
		game.google = Button("ButtonGoogleRank", clearBox, level, "OnOpenGPlusRank");
		GameObject clearButtons = Obj("Group-StageClear-Buttons", clearBox);
		GameObject next = Obj("ButtonNext", clearButtons);
		game.firstBtn = Add<UIButton>(next);
		// ButtonNext only plays the closing clip, which disables the panel and then calls
		// OnStageClearHided.
		Play(next, clear, "ShowDialogs", -1, level, "OnStageClearHided");
		game.secondBtn = Add<UIButton>(Button("ButtonStageClearRetry", clearButtons, level, "QuitGame"));
		game.thirdBtn = Add<UIButton>(Button("ButtonStageClearQuit", clearButtons, level, "SaveAndQuitGameStageClear"));
		// Button-StageClear_Show carries no message; activating it plays the opening clip and then
		// calls OnStageClearShowed.
		Play(Obj("Button-StageClear_Show", level), clear, "ShowDialogs", 1, level, "OnStageClearShowed");

		// Game over.
		GameObject over = Panel("Panel-GameOver", level, false);
		DialogGameOverController overDialog = Add<DialogGameOverController>(over);
		overDialog.audioClip = new AudioClip("gameover");
		game.panelGameOver = over;
		GameObject overBox = Obj("DialogBox", over);
		Label("TotalStarNumber", overBox);
		game.GameOverHighScore = Label("GameOverHighScore", overBox);
		GameObject normal = Obj("Group-NormalGameOver", overBox);
		Button("ButtonGameOverRetry", normal, level, "QuitGame");
		Button("ButtonGameOverQuit", normal, level, "SaveAndQuitGame");
		// Game over opens in the same way, through its own show trigger and OnGameOverShowed.
		Play(Obj("Button-GameOver_Show", level), over, "ShowDialogs", 1, level, "OnGameOverShowed");

		// The offer of three more steps.
		GameObject stepTip = Panel("Panel-StepTip", level);
		// The step-tip panel is active but moved far left in world space, not in local space as
		// the buy panels are.
		stepTip.transform.position = new Vector3(-4000, 0, 831);
		game.panelStepTip = stepTip;
		Button("ButtonBuyStep", stepTip, level, "OnBuyStep");
		Button("ButtonStepTipClose", stepTip, level, "OnPayForStepTipClosed");

		// The bottom shop with its tools, and the dialogs it opens.
		GameObject shop = Obj("BottomShop", level);
		game.bottomShop = shop;
		BottomShopLogic shopLogic = Add<BottomShopLogic>(shop);
		GameObject buyItem = Panel("Panel-BuyItem", level);
		// The buy-item panel is active but parked above the view, like the coin panels, until its
		// show clip runs.
		buyItem.transform.localPosition = new Vector3(0, 2500, 831);
		BuyItemDialog itemDialog = Add<BuyItemDialog>(buyItem);
		itemDialog.TotalCoin = Label("ItemTotalCoin", buyItem);
		itemDialog.Price = Label("ItemPrice", buyItem);
		itemDialog.Item = Sprite<UISlicedSprite>("Item", buyItem);
		itemDialog.panelBuyItem = buyItem;
		itemDialog.shadeBackGround = shade;
		Button("ButtonBuyItem", buyItem, buyItem, "BuyItem");
		Button("ButtonBuyItemClose", buyItem, buyItem, "CloseButton");
		// The coin panel comes first again, so BuyCoinPanel finds it for both panels.
		GameObject buyCoin = BuyCoinPanel("Panel-BuyCoin", level);
		GameObject buyBomb = BuyCoinPanel("Panel-BuyBomb", level);
		BuyCoinDialog coinDialog = Add<BuyCoinDialog>(buyCoin);
		coinDialog.panelBuyCoin = buyCoin;
		coinDialog.panelBuyItem = buyItem;
		coinDialog.panelBuyBomb = buyBomb;
		coinDialog.TotalCoin = Label("CoinTotal", buyCoin);
		coinDialog.TotalCoinBar = Label("TotalCoinBar", level);
		coinDialog.shadeBackGround = shade;
		for (int i = 1; i <= 4; i++) {
			// The tool name comes from GuiDrag.SHOP_ITEM_1, with every "1" in it replaced by the
			// tool number. The tools sit 120 apart, from x -180 to 180, at y -360, each with a 50
			// by 40 collider.
			GameObject tool = Obj(GuiDrag.SHOP_ITEM_1.Replace("1", "" + i), shop);
			tool.transform.position = new Vector3(-180 + 120 * (i - 1), -360, -20);
			Add<BoxCollider>(tool).extents = new Vector3(50, 40, 1);
			// Set reaches BottomShopLogic's fields by name, such as ItemPrice1 to ItemPrice4.
			Set(shopLogic, "ItemPrice" + i, Label("Price" + i, shop));
			Set(shopLogic, "ItemNum" + i, Sprite<UISprite>("ItemNum" + i, shop, "item_num"));
			Set(shopLogic, "Lock" + i, Sprite<UISprite>("Lock" + i, shop, "item_lock"));
			// Each Add button sends OnBuyItemOpen to the buy-item panel and also plays its opening
			// clip.
			GameObject add = Button("Button_Add" + i, shop, buyItem, "OnBuyItemOpen");
			Play(add, buyItem, "ShowDialogs");
			Set(shopLogic, "Add" + i, add);
			GameObject getCoins = Button("BuyCoin" + i, shop, buyCoin, "OnBuyCoinShow");
			Play(getCoins, buyCoin, "ShowDialogBuycoins", 1, buyCoin, "OnBuyCoinShowed");
			Set(shopLogic, "BuyCoin" + i, getCoins);
		}

		// Free coins from the offer wall.
		GameObject free = Panel("Panel-FreeCoin", level, false);
		FreeCoinDialogLogic freeCoin = Add<FreeCoinDialogLogic>(free);
		freeCoin.remianCoin = Label("RemainCoin", free);
		Button("ButtonOfferWall", free, free, "OpenOfferWallForCoin");
		Button("ButtonWeChat", free, free, "OpenWeChatForCoin");
		Play(Obj("ButtonFreeCoinClose", free), free, "ShowDialogs", -1, level, "OnFreeCoinClose");
		GameObject openFree = Button("ButtonFreeCoin", level, free, "OnFreeCoinShow");
		Play(openFree, free, "ShowDialogs", 1, free, "OnFreeCoinShowed");
	}
}
