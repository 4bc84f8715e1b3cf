/// <summary>
/// 选择的关卡.
/// </summary>
public class ChooseLevel
{
	public static int SubLevel = 0;
}
