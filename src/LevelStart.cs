/*
 * Copies the chosen level into the game status, sets EasyClixClassic as LoadingController's target
 * scene and loads the Loading scene.
 */
using UnityEngine;

/// <summary>
/// 开始选择的关卡.
/// </summary>
public class LevelStart
{
	public void Start()
	{
		LoadingController.gameStatus.currentLevel = LevelManager.currentChoose;
		LoadingController.targetSceneName = "EasyClixClassic";
		Application.LoadLevel("Loading");
	}
}
