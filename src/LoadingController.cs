/*
 * Holds static game state shared across scenes, such as the current GameStatus that the dialogs
 * set to Pause or Play. On Start it records the level result and then loads the next scene
 * asynchronously.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 游戏加载场景控制.
/// </summary>
public class LoadingController : MonoBehaviour
{

	public static string targetSceneName = "LevelMain";
	public static int paramInt = 1;
	
	// 游戏状态
	public static GameStatus gameStatus;
	
	// 游戏区域数据
	public static GameSizeItem gameSize;

	// 游戏目标
	public static Target gameTarget;
	

	// 游戏对象，正在下落
	public static int runningBunCount = 0;
	
	// 上一轮的行数
	public static int maxRowIndex = 0;
	// 当前行数
	public static int curRowIndex = 0;
	
	
	// 显示的图像高
	public static float bunHeight = 0;
	
	// 检查bug的碰撞进程
	public static int checkBugAfterHit = 0;
	
	// 图贱的分割
	public static ulong bunScore = 10;
	
	// 连击
	public static int comboNumber = 0;
	
	/// <summary>
	/// 记录每一步的时间.
	/// </summary>
	public static float lastMoveTime = 0;
	
	// 游戏打开的次数
	public static int currentGameCount = 0;	
    // 游戏Over的次数
	public static int currentGameOverCount = 0;	
	// 游戏Stop的次数
	public static int currentGameStopCount = 0;	
	// 游戏StageClear的次数
	public static int currentGameStageClearCount = 0;
	// 游戏购买金币的使用数
	public static int currentCoinBuyUse = 0;	
	
	// 使用火箭标志，0:标志关闭，1：标志打开，vertical,2：ontal
	public static int rocketFlag = 0;
		

	// 目标是否已经显示
	public static bool isTargetBarShow = false;	
	
	// 是否是道具拖拽
	public static bool isDragProp = false;
	// 移动的位置，连续移动使用
	public static float moveCount = 0;	
	void Start ()
	{
		// gameStatus must already be set before Start, because its level, score and stars are read
		// directly. The entry is stored under paramInt and written to the level data file, then
		// read back.
		LevelsData dataSource = new LevelsData(Const.FILE_LEVEL_DATA);	
		
		// 保存数据(初始化)
		dataSource.SetNewItem(paramInt,gameStatus.currentLevel,gameStatus.totalScore,gameStatus.stars);
		dataSource.SaveDataToFile(string.Empty);


		// 取出数据
		dataSource.GetDataItem(gameStatus.currentLevel);	
		
		StartCoroutine(LoadScene());
	}
	
	

	IEnumerator LoadScene ()
	{
		// Loads targetSceneName, which is "LevelMain" unless it is changed before this scene
		// starts; the coroutine ends when loading completes.
		AsyncOperation async = Application.LoadLevelAsync (targetSceneName);
		
		yield return async;
	}


}
