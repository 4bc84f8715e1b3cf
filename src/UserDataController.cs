/*
 * Scene singleton that starts a level and shows its progress. BeginNewGame resets the per-game
 * counters on LoadingController, builds the level target from the static table and shows one icon
 * per goal. A coroutine then shows the target bar, waits 1.5 s, switches to Play and tells
 * GameLevelController the table is loaded. UpdateScoreInfo redraws the score, the remaining moves
 * and the goals. GetLevelTarget and GetLevelTiles clamp the level index into their tables.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 当前游戏的数据：关卡目标、分数和步数的显示.
/// </summary>
public class UserDataController : MonoBehaviour
{
	public UILabel labelScore;
	public UILabel labelStep;
	public GameObject targetBar;
	public BunIconController[] targetIcons;

	private static UserDataController instance = null;

	public static UserDataController Instance
	{
		get { return instance; }
	}

	// 关卡表：模式，步数，目标（效果，数量）
	private static object[][] levelTargets = {
		new object[] { LevelMod.Normal, 20, BunEffect.Score, 300 }, // 1
		new object[] { LevelMod.Normal, 20, BunEffect.Cage, 2 }, // 2
		new object[] { LevelMod.Normal, 20, BunEffect.Wood, 2 }, // 3
		new object[] { LevelMod.Reborn, 20, BunEffect.Grass, 2 }, // 4
		new object[] { LevelMod.Normal, 20, BunEffect.Guid, 2 }, // 5
		new object[] { LevelMod.Fog, 20, BunEffect.Counter, 1 }, // 6
		new object[] { LevelMod.Normal, 20, BunEffect.Bug, 1 }, // 7
		new object[] { LevelMod.Normal, 20, BunEffect.Mud, 1 }, // 8
		new object[] { LevelMod.Down, 20, BunEffect.Pet, 2 }, // 9
		new object[] { LevelMod.Left, 20, BunEffect.Score, 400 }, // 10
		new object[] { LevelMod.Right, 20, BunEffect.Score, 400 }, // 11
		new object[] { LevelMod.Reborn, 18, BunEffect.Score, 500, BunEffect.Cage, 2 }, // 12
		new object[] { LevelMod.Down, 18, BunEffect.Pet, 2, BunEffect.Wood, 2 }, // 13
		new object[] { LevelMod.Fog, 18, BunEffect.Grass, 2, BunEffect.Bug, 1 }, // 14
		new object[] { LevelMod.Left, 18, BunEffect.Guid, 2, BunEffect.Score, 500 }, // 15
		new object[] { LevelMod.Right, 18, BunEffect.Cage, 2, BunEffect.Mud, 1 } // 16
	};

	// 关卡的特殊方块；Other是没有颜色的方块，Empty取所在格子的颜色
	private static TypeSet[][] levelTiles = {
		new TypeSet[] { Tile(BunEffect.Score, BunType.Empty, 2), Tile(BunEffect.Step, BunType.Empty, 3) }, // 1
		new TypeSet[] { Locked(BunEffect.Cage, BunType.Empty, 1), Locked(BunEffect.Cage, BunType.Empty, 1) }, // 2
		new TypeSet[] { Locked(BunEffect.Wood, BunType.Empty, 2), Locked(BunEffect.Wood, BunType.Empty, 1), Tile(BunEffect.Windmill, BunType.Empty, 0) }, // 3
		new TypeSet[] { Locked(BunEffect.Grass, BunType.Other, 2), Locked(BunEffect.Grass, BunType.Other, 1) }, // 4
		new TypeSet[] { Locked(BunEffect.Guid, BunType.Other, 1), Locked(BunEffect.Guid, BunType.Other, 1), Locked(BunEffect.Wall, BunType.Other, 0) }, // 5
		new TypeSet[] { Tile(BunEffect.Counter, BunType.Empty, 2), Tile(BunEffect.Bomb, BunType.Other, 0), Tile(BunEffect.Bomb, BunType.Other, 0) }, // 6
		new TypeSet[] { Locked(BunEffect.Bug, BunType.Other, 0), Tile(BunEffect.Cross, BunType.Other, 0) }, // 7
		new TypeSet[] { Locked(BunEffect.Mud, BunType.Empty, 1), Tile(BunEffect.Colour, BunType.Empty, 0), Tile(BunEffect.Push, BunType.Other, 0) }, // 8
		new TypeSet[] { Tile(BunEffect.Pet, BunType.Other, 0) }, // 9
		new TypeSet[] { Locked(BunEffect.Wall, BunType.Other, 0) }, // 10
		new TypeSet[] { Locked(BunEffect.Wall, BunType.Other, 0) }, // 11
		new TypeSet[] { Locked(BunEffect.Cage, BunType.Empty, 1), Locked(BunEffect.Cage, BunType.Empty, 1), Tile(BunEffect.Score, BunType.Empty, 2) }, // 12
		new TypeSet[] { Locked(BunEffect.Wood, BunType.Empty, 1), Locked(BunEffect.Wood, BunType.Empty, 1) }, // 13
		new TypeSet[] { Locked(BunEffect.Grass, BunType.Other, 1), Locked(BunEffect.Grass, BunType.Other, 1), Locked(BunEffect.Bug, BunType.Other, 0) }, // 14
		new TypeSet[] { Locked(BunEffect.Guid, BunType.Other, 1), Locked(BunEffect.Guid, BunType.Other, 1), Tile(BunEffect.Step, BunType.Empty, 3) }, // 15
		new TypeSet[] { Locked(BunEffect.Cage, BunType.Empty, 1), Locked(BunEffect.Cage, BunType.Empty, 1), Locked(BunEffect.Mud, BunType.Empty, 1), Tile(BunEffect.Bomb, BunType.Other, 0) } // 16
	};

	/// <summary>
	/// Tile and Locked differ only in the BunAction they set: Move or Locked.
	/// </summary>
	private static TypeSet Tile(BunEffect effect, BunType set, int count)
	{
		return new TypeSet(effect, set, BunAction.Move, count);
	}

	private static TypeSet Locked(BunEffect effect, BunType set, int count)
	{
		return new TypeSet(effect, set, BunAction.Locked, count);
	}

	/// <summary>
	/// The target of a level; past the last level the last one repeats.
	/// </summary>
	public static Target GetLevelTarget(int level)
	{
		// Clamps the index: for example, -3 gives row 0 and 20 gives row 15, the last of 16.
		object[] row = levelTargets[Mathf.Min(Mathf.Max(level, 0), levelTargets.Length - 1)];
		Target target = new Target();
		target.Set = TargetSet.Move;
		target.Mod = (LevelMod)row[0];
		target.Total = (int)row[1];
		// Rest starts equal to Total, so the step label first shows every move; for example, index
		// 11 shows 18.
		target.Rest = (int)row[1];
		target.List = new ArrayList();
		// Reads the rest of the row as (effect, amount) pairs, and i + 1 < Length drops a trailing
		// unpaired value. For example, index 11's six values give two goals: Score 500 and Cage 2.
		for (int i = 2; i + 1 < row.Length; i += 2) {
			TargetValue tv = new TargetValue();
			tv.Effect = (BunEffect)row[i];
			tv.Total = (int)row[i + 1];
			// Here Rest counts what has been collected so far and starts at 0, unlike the move
			// Rest, which counts down.
			tv.Rest = 0;
			target.List.Add(tv);
		}
		return target;
	}

	public static TypeSet[] GetLevelTiles(int level)
	{
		// Returns the shared static array itself, so any change a caller makes persists across
		// levels and games.
		return levelTiles[Mathf.Min(Mathf.Max(level, 0), levelTiles.Length - 1)];
	}

	void Awake()
	{
		// A second instance removes only this component, not its GameObject, and the first
		// instance stays as Instance.
		if (instance != null && instance != this) {
			Destroy(this);
			return;
		}
		instance = this;
	}

	void OnDestroy()
	{
		// Clears Instance only when it is this one, so destroying a rejected duplicate leaves the
		// live instance in place.
		if (instance == this) {
			instance = null;
		}
	}

	/// <summary>
	/// 新的一局：清零分数，取关卡目标，显示目标栏后开始.
	/// </summary>
	public void BeginNewGame()
	{
		LoadingController.gameStatus.totalScore = 0;
		LoadingController.gameStatus.stars = 0;
		LoadingController.comboNumber = 0;
		LoadingController.moveCount = 0;
		LoadingController.lastMoveTime = 0;
		LoadingController.checkBugAfterHit = 0;
		LoadingController.maxRowIndex = 0;
		LoadingController.gameTarget = GetLevelTarget(LoadingController.gameStatus.currentLevel);
		for (int i = 0; i < targetIcons.Length; i++) {
			// Icons past the goal count are hidden; goals beyond the icon count get no icon.
			targetIcons[i].gameObject.SetActive(i < LoadingController.gameTarget.List.Count);
			if (i < LoadingController.gameTarget.List.Count) {
				targetIcons[i].SetBunType((int)((TargetValue)LoadingController.gameTarget.List[i]).Effect);
			}
		}
		UpdateScoreInfo();
		// Play status and OnGameTableLoaded come only after the 1.5 s wait in ShowTargetBar, not
		// when this method returns.
		StartCoroutine(ShowTargetBar());
	}

	private IEnumerator ShowTargetBar()
	{
		targetBar.SetActive(true);
		BunTableController.Instance.PlayTargetboard();
		yield return new WaitForSeconds(1.5f);
		LoadingController.isTargetBarShow = true;
		LoadingController.gameStatus.playStatus = PlayStatus.Play;
		UpdateScoreInfo();
		GameLevelController.Instance.OnGameTableLoaded();
	}

	/// <summary>
	/// 显示分数，剩余步数和每个目标还要消除的数量.
	/// </summary>
	public void UpdateScoreInfo()
	{
		labelScore.text = string.Empty + LoadingController.gameStatus.totalScore;
		labelStep.text = string.Empty + LoadingController.gameTarget.Rest;
		for (int i = 0; i < LoadingController.gameTarget.List.Count && i < targetIcons.Length; i++) {
			TargetValue tv = (TargetValue)LoadingController.gameTarget.List[i];
			// Shows how many are still needed: Total minus collected, floored at 0. For example,
			// Score 300 with 350 collected shows 0.
			targetIcons[i].NumberCount = Mathf.Max(tv.Total - tv.Rest, 0);
		}
	}

	public void SaveGameStar()
	{
		// LevelsStore reads the level and stars from LoadingController.gameStatus, so the stars
		// must be set there before this call.
		LevelsStore store = new LevelsStore();
		store.SaveGameStar();
	}
}
