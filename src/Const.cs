/// <summary>
/// 常量.
/// </summary>
public sealed class Const
{
	// 表格最大列数和行数
	public const int MAX_COLS_COUNT = 7;
	/// <summary>
	/// GameLogic allocates its grids at these sizes, but its scans stop at the current level's
	/// columns and rows, which must fit inside them. Player.Show prints rows from MAX_ROWS_COUNT -
	/// 1 down to 0, using these constants for the board it shows.
	/// </summary>
	public const int MAX_ROWS_COUNT = 8;
	// 屏幕上显示的行数
	public const int SCREEN_ROWS_COUNT = 5;

	// PlayerPrefs
	public const string KEY_TOP_SCORE = "top_score";
	public const string KEY_TOTAL_SCORE = "total_score";

	// 关卡记录文件
	public const string FILE_LEVEL_DATA = "levels.json";

	// Android
	public const string ANDROID_CALL_GOOGLE_PLUS_SIGN_IN = "signInGooglePlus";
	public const string ANDROID_CALL_GOOGLE_PLUS_RANK = "showGooglePlusRank";
	public const string ANDROID_CALL_GOOGLE_PLUS_TotalScore = "submitTotalScore";
	public const string ANDROID_CALL_GOOGLE_PLUS_TotalHighScore = "submitTotalHighScore";
	public const string ANDROID_CALL_RATE = "rateGame";

	// 动画时间（秒）
	public const float TimeByMoveToPosition = 0.3f;
	public const float TimeByMoveToScreen = 1.0f;
	public const float TimeByRemoveBun = 0.3f;
	public const float TimeEffectDestroyDelay = 1.0f;
	public const float TimeHidden = 0.5f;
	public const float TimePushMove = 1.0f;
}
