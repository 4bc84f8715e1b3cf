// Small working replacement of NGUI 2 (not the real plug-in): widgets keep their colour, alpha,
// sprite name and text; buttons answer the "OnClick" message as NGUI's do.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	private Color widgetColor = Color.white;

	public Color color {
		get { return widgetColor; }
		set { widgetColor = value; }
	}

	public float alpha {
		get { return widgetColor.a; }
		set { widgetColor.a = value; }
	}
}

public class UISprite : UIWidget
{
	public string spriteName = string.Empty;
}

public class UISlicedSprite : UISprite
{
}

public class UILabel : UIWidget
{
	public string text = string.Empty;
}

public class UIButton : MonoBehaviour
{
}

public class UIAnchor : MonoBehaviour
{
	public Camera uiCamera;
}

/// <summary>A click toggles the box and sends functionName with the new value to eventReceiver.</summary>
public class UICheckbox : MonoBehaviour
{
	public bool isChecked;
	public GameObject eventReceiver;
	public string functionName = "OnActivate";

	void OnClick()
	{
		isChecked = !isChecked;
		if (eventReceiver != null && !string.IsNullOrEmpty(functionName)) {
			eventReceiver.SendMessage(functionName, isChecked);
		}
	}
}

/// <summary>A click sends functionName to target (else to this object), with the clicked object
/// as the argument where the method takes one.</summary>
public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	void OnClick()
	{
		GameObject receiver = target != null ? target : gameObject;
		receiver.SendMessage(functionName, gameObject);
	}
}

/// <summary>A click plays clipName on target (playDirection 1 forward, -1 backwards), enabling
/// the target's object first if it is inactive; when the clip ends, the target's object is
/// disabled if disableWhenFinished is set, and callWhenFinished goes to eventReceiver.</summary>
public class UIButtonPlayAnimation : MonoBehaviour
{
	public Animation target;
	public string clipName = string.Empty;
	public int playDirection = 1;
	public bool disableWhenFinished;
	public GameObject eventReceiver;
	public string callWhenFinished = string.Empty;

	void OnClick()
	{
		if (target == null) {
			return;
		}
		if (!target.gameObject.activeSelf) {
			target.gameObject.SetActive(true);
		}
		AnimationState state = target[clipName];
		state.speed = playDirection < 0 ? -System.Math.Abs(state.speed) : System.Math.Abs(state.speed);
		Animation played = target;
		played.OnFinished(() => {
			if (disableWhenFinished) {
				played.gameObject.SetActive(false);
			}
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished)) {
				eventReceiver.SendMessage(callWhenFinished);
			}
		});
		played.Play(clipName);
	}
}

public static class NGUITools
{
	public static AudioSource PlaySound(AudioClip clip, float volume, float pitch)
	{
		if (clip != null && volume > 0.01f) {
			Engine.Played.Add(clip.name);
		}
		return null;
	}
}
