/// <summary>
/// 关卡选择.
/// </summary>
public class LevelManager
{
	public static int currentChoose = 0;
	public static int clickedLevel = 1;
}
