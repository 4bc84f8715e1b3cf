/// <summary>
/// 屏幕比例.
/// </summary>
public enum ScreenAspectRatio
{
	/// <summary>
	/// Each name gives the ratio first, followed by the resolutions that fall under it.
	/// </summary>
	AR_Unknown,
	AR_16_9_854x480_960x540_1280x720_1920x1080_1024x576,
	AR_16_9_1024x600,
	AR_16_10_1920x1200,
	AR_3_2_480x320_960x640,
	AR_4_3_640x480_1024x768,
	AR_5_4_1280x1024,
	AR_5_3_800x480
}
