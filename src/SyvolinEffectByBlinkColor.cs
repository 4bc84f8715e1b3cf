/*
 * Cycles the color of another component on the same object through the hues by setting its color
 * property via reflection each frame. The static helpers attach this component and start the
 * cycle, or stop it and remove the component; they do nothing for a null object, and attaching
 * also does nothing when the component is already there. StartEffect records the original color so
 * StopEffect can put it back, and Update stays idle until StartEffect has succeeded.
 */
using UnityEngine;
using System.Reflection;

public class SyvolinEffectByBlinkColor : MonoBehaviour
{
	/// <summary>
	/// The cycle starts from pure red whatever the original color was; mColorAlpha stays fixed
	/// while the hue changes.
	/// </summary>
	private float red = 1.0f;
	private float blue = 0.0f;
	private float green = 0.0f;
	private float mColorAlpha = 1.0f;
	private float stepColor = 0.45f;
	private int stepBlink = 0;
	private bool isBlinkedColor = false;
	private Color backBaseColor;
	private Component objColorOwner = null;
	private PropertyInfo objOwnerColor = null;

	// Use this for initialization
	void Start ()
	{

	}
	
	// Update is called once per frame
	void Update () 
	{
		if (!isBlinkedColor)
		{
			return;
		}

		if (null == objOwnerColor || null == objColorOwner)
		{
			return;
		}

		// Six phases each move one channel by stepColor per frame, clamping at 0 or 1 before the
		// next phase: red, magenta, blue, cyan, green, yellow, red. With step 0.45, blue goes
		// 0.45, 0.9, then 1.35 clamped to 1, so a phase takes three frames and a cycle 18 frames,
		// regardless of frame time.
		switch (stepBlink)
		{
		case 0:
			blue = blue + stepColor;
			if (blue > 1.0f)
			{
				blue = 1.0f;
				stepBlink = 1;
			}
			break;
		case 1:
			red = red - stepColor;
			if (red < 0.0f)
			{
				red = 0.0f;
				stepBlink = 2;
			}
			break;
		case 2:
			green = green + stepColor;
			if (green > 1.0f)
			{
				green = 1.0f;
				stepBlink = 3;
			}
			break;
		case 3:
			blue = blue - stepColor;
			if (blue < 0.0f)
			{
				blue = 0.0f;
				stepBlink = 4;
			}
			break;
		case 4:
			red = red + stepColor;
			if (red > 1.0f)
			{
				red = 1.0f;
				stepBlink = 5;
			}
			break;
		case 5:
			green = green - stepColor;
			if (green < 0.0f)
			{
				green = 0.0f;
				stepBlink = 0;
			}
			break;
		default:
			break;
		}

		// The value is passed as a boxed Color through the reflected setter, so the target
		// property must be a writable Color.
		objOwnerColor.SetValue(objColorOwner, new Color(red,green,blue,mColorAlpha), null);
	}

	// Properties.
	public bool IsColorBlinked
	{
        get { return isBlinkedColor; }
    }

	// Static Public Methods.
	public static void SyvolinEffectAttachAndBlinkColorToObject(GameObject gobj, float colorStep, string colorClassName)
	{
		if (null == gobj)
		{
			return;
		}

		// An existing component is left as it is, so a running cycle keeps its step and colors.
		if (null != gobj.GetComponent("SyvolinEffectByBlinkColor"))
		{
			return;
		}

		gobj.AddComponent("SyvolinEffectByBlinkColor");
		SyvolinEffectByBlinkColor tebbc = gobj.GetComponent<SyvolinEffectByBlinkColor>();
		tebbc.StartEffect(colorStep,colorClassName);
		return;
	}

	public static void SyvolinEffectAttachAndBlinkColorToObject(GameObject gobj, float colorStep, float colorAlpha, string colorClassName)
	{
		if (null == gobj)
		{
			return;
		}

		if (null != gobj.GetComponent("SyvolinEffectByBlinkColor"))
		{
			return;
		}

		gobj.AddComponent("SyvolinEffectByBlinkColor");
		SyvolinEffectByBlinkColor tebbc = gobj.GetComponent<SyvolinEffectByBlinkColor>();
		tebbc.StartEffect(colorStep,colorAlpha,colorClassName);
		return;
	}

	public static void SyvolinEffectStopAndRemoveFromObject(GameObject gobj, bool needToRestoreOldColor = true)
	{
		if (null == gobj)
		{
			return;
		}

		SyvolinEffectByBlinkColor tebbc = gobj.GetComponent<SyvolinEffectByBlinkColor>();
		// Casting to Object uses Unity's null check, which also treats a destroyed component as
		// null.
		if (null != (Object) tebbc)
		{
			tebbc.StopEffect(needToRestoreOldColor);
			// Removed at once rather than at frame end, so a later attach in the same frame finds
			// no component.
			Object.DestroyImmediate(tebbc);
		}
	}

	public static bool SyvolinEffectIsColorBlinkedWithObject(GameObject gobj)
	{
		if (null == gobj)
		{
			return false;
		}

		SyvolinEffectByBlinkColor tebbc = gobj.GetComponent<SyvolinEffectByBlinkColor>();
		if (null != tebbc)
		{
			return tebbc.IsColorBlinked;
		}

		return false;
	}

	// Public Methods.
	public void StartEffect(float step, string colorClassName)
	{
		if (isBlinkedColor)
		{
			return;
		}
		// The named component must exist and expose a public color property; otherwise this throws
		// before isBlinkedColor is set, and Update stays idle.
		objColorOwner = gameObject.GetComponent(colorClassName);
		objOwnerColor = objColorOwner.GetType().GetProperty("color");
		backBaseColor = (Color)objOwnerColor.GetValue(objColorOwner, null);
		stepColor = step;
		isBlinkedColor = true;
	}

	public void StartEffect(float step, float alpha, string colorClassName)
	{
		if (isBlinkedColor)
		{
			return;
		}
		mColorAlpha = alpha;
		objColorOwner = gameObject.GetComponent(colorClassName);
		objOwnerColor = objColorOwner.GetType().GetProperty("color");
		backBaseColor = (Color)objOwnerColor.GetValue(objColorOwner, null);
		stepColor = step;
		isBlinkedColor = true;
	}

	public void StopEffect(bool needToRestoreOldColor)
	{
		if (!isBlinkedColor)
		{
			return;
		}

		isBlinkedColor = false;
		// Without restoring, the owner keeps the last cycled color.
		if (needToRestoreOldColor && null != objOwnerColor)
		{
			objOwnerColor.SetValue(objColorOwner,backBaseColor,null);
		}
	}
}
