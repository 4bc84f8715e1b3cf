/// <summary>
/// 转换.
/// </summary>
public sealed class NgConvert
{
	/// <summary>
	/// Text that is not a whole number gives the fallback.
	/// </summary>
	public static int ToInt(string text, int fallback)
	{
		int value;
		if (int.TryParse(text, out value)) {
			return value;
		}
		return fallback;
	}
}
