/*
 * Static helpers for layers, screen shape and button clicks; the iPad check returns false and the
 * two remaining methods do nothing.
 */
using UnityEngine;

public sealed class SyvolinHelper
{
	public static void SetGameObjectLayerRecursively(GameObject obj, int newLayer)
	{
		if (null == obj)
		{
			return;
		}

		obj.layer = newLayer;
		// Recursion applies the layer to every descendant depth-first, not only direct children.
		foreach (Transform child in obj.transform)
		{
			if (null == child)
			{
				continue;
			}
			
			SetGameObjectLayerRecursively(child.gameObject, newLayer);
		}
	}

	public static ScreenAspectRatio GetScreenAspectRatio()
	{
		// Height over width, so a 1080×1920 portrait screen gives 1.778 and 16:9. Landscape
		// screens (below 1) and ratios in the gaps, such as 1.42, return AR_Unknown. Ranges are
		// tested in order, so 1.6 lands in 16:10 before the 5:3 test.
		float ar = (float)Screen.height / Screen.width;

		// 1.777778.
		if ((ar > 1.77f) && (ar < 1.8f))
		{
			return ScreenAspectRatio.AR_16_9_854x480_960x540_1280x720_1920x1080_1024x576;
		}

		// 1.7 85714343.
		if ((ar > 1.69f) && (ar < 1.76f))
		{
			return ScreenAspectRatio.AR_16_9_1024x600;
		}

		// 1.6.
		if ((ar > 1.55f) && (ar < 1.65f))
		{
			return ScreenAspectRatio.AR_16_10_1920x1200;
		}

		// 1.5.
		if ((ar >= 1.45f) && (ar < 1.55f))
		{
			return ScreenAspectRatio.AR_3_2_480x320_960x640;
		}

		// 1.33333325.
		if ((ar >= 1.31f) && (ar < 1.4f))
		{
			return ScreenAspectRatio.AR_4_3_640x480_1024x768;
		}

		// 1.25.
		if ((ar >= 1.24f) && (ar < 1.29f))
		{
			return ScreenAspectRatio.AR_5_4_1280x1024;
		}

		// 1.6666666.
		if ((ar >= 1.6f) && (ar < 1.7f))
		{
			return ScreenAspectRatio.AR_5_3_800x480;
		}

		// Unknown.
		return ScreenAspectRatio.AR_Unknown;
	}

	public static void CallAnimationOnClickWithUIButton(string buttonName)
	{
		GameObject st_syvolinButton = GameObject.Find(buttonName);
		if (null != st_syvolinButton)
		{
			UIButtonPlayAnimation syvolinButton = st_syvolinButton.GetComponent<UIButtonPlayAnimation>();
			if(null != syvolinButton)
			{
				// SendMessage calls OnClick on every script of the found object, not only on
				// UIButtonPlayAnimation.
				syvolinButton.SendMessage("OnClick");
			}
		}
	}

	public static bool DeviceIsiPad()
	{
		return false;
	}

	public static void GotoAllGameBySyvolinMe()
	{
	}

	public static void SetOneLocalNotificationBy24hours()
	{

	}
}
