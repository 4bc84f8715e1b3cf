/*
 * Keeps each level's best star count, plus one past the highest level saved, in PlayerPrefs;
 * GetTotalStar sums the stars of levels 0 up to that count.
 */
using UnityEngine;

/// <summary>
/// 每关最好的星数，保存在PlayerPrefs.
/// </summary>
public class LevelsStore
{
	private const string KEY_LEVEL_STAR = "level_star_";
	// 保存过星数的关卡数
	private const string KEY_LEVEL_COUNT = "level_star_count";

	public void SaveGameStar()
	{
		int level = LoadingController.gameStatus.currentLevel;
		int stars = LoadingController.gameStatus.stars;
		if (stars > PlayerPrefs.GetInt(KEY_LEVEL_STAR + level, 0)) {
			PlayerPrefs.SetInt(KEY_LEVEL_STAR + level, stars);
		}
		// For example, saving only level 4 sets the count to 5, so levels 0 to 3 each add 0.
		if (level + 1 > PlayerPrefs.GetInt(KEY_LEVEL_COUNT, 0)) {
			PlayerPrefs.SetInt(KEY_LEVEL_COUNT, level + 1);
		}
	}

	public int GetTotalStar()
	{
		int total = 0;
		int count = PlayerPrefs.GetInt(KEY_LEVEL_COUNT, 0);
		for (int level = 0; level < count; level++) {
			total += PlayerPrefs.GetInt(KEY_LEVEL_STAR + level, 0);
		}
		return total;
	}
}
