// Small working replacement of iTween (not the real plug-in), with the GameObject extension
// methods and the top-level EaseType that the game calls. A tween is a component that moves,
// scales, fades or interpolates each frame, linearly, and sends its OnComplete message at its end.
// Hash keys are read without regard to case.
using System;
using System.Collections;
using UnityEngine;

public enum EaseType
{
	linear,
	easeInOutSine
}

public class iTween : MonoBehaviour
{
	public enum LoopType
	{
		none,
		loop,
		pingPong
	}

	public enum EaseType
	{
		linear,
		easeInCubic,
		easeOutBounce,
		easeInOutSine
	}

	private string kind;
	private Hashtable args;
	private float duration;
	private float delay;
	private float elapsed;
	private LoopType loop;
	private Vector3[] path;
	private Vector3 fromVector;
	private Vector3 toVector;
	private float fromAlpha;
	private float toAlpha;

	public static Hashtable Hash(params object[] pairs)
	{
		Hashtable h = new Hashtable();
		// A trailing key without a value is dropped here, where iTween itself logs an error and
		// returns null when Hash gets an odd number of arguments.
		for (int i = 0; i + 1 < pairs.Length; i += 2) {
			h[pairs[i]] = pairs[i + 1];
		}
		return h;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, "move", args); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, "scale", args); }
	public static void FadeTo(GameObject target, Hashtable args) { Launch(target, "fade", args); }
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, "value", args); }

	/// <summary>Stops every tween of the scene.</summary>
	public static void Stop()
	{
		foreach (GameObject go in Engine.AllObjects()) {
			Stop(go);
		}
	}

	public static void Stop(GameObject target)
	{
		iTween tween;
		while ((tween = target.GetComponent<iTween>()) != null) {
			DestroyImmediate(tween);
		}
	}

	internal static iTween Launch(GameObject target, string kind, Hashtable args)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = args;
		tween.duration = Convert.ToSingle(Get(args, "time") ?? 1f);
		tween.delay = Convert.ToSingle(Get(args, "delay") ?? 0f);
		tween.loop = Get(args, "looptype") is LoopType ? (LoopType)Get(args, "looptype") : LoopType.none;
		return tween;
	}

	private static object Get(Hashtable args, string key)
	{
		foreach (DictionaryEntry e in args) {
			if (string.Equals((string)e.Key, key, StringComparison.OrdinalIgnoreCase)) {
				return e.Value;
			}
		}
		return null;
	}

	private void Begin()
	{
		Transform t = gameObject.transform;
		switch (kind) {
		case "move":
			path = Get(args, "path") as Vector3[];
			if (path == null) {
				path = new Vector3[] { t.position, (Vector3)Get(args, "position") };
			}
			break;
		case "scale":
		case "punch":
			fromVector = t.localScale;
			toVector = (Vector3)(Get(args, "scale") ?? Get(args, "amount"));
			break;
		case "fade":
			fromAlpha = Alpha();
			toAlpha = Convert.ToSingle(Get(args, "alpha"));
			break;
		}
	}

	void Update()
	{
		if (delay > 0f) {
			delay -= Time.deltaTime;
			return;
		}
		if (elapsed == 0f) {
			Begin();
		}
		elapsed += Time.deltaTime;
		float p = duration <= 0f ? 1f : Math.Min(elapsed / duration, 1f);
		if (loop == LoopType.pingPong) {
			float cycle = duration <= 0f ? 0f : (elapsed / duration) % 2f;
			p = cycle <= 1f ? cycle : 2f - cycle;
		} else if (loop == LoopType.loop) {
			p = duration <= 0f ? 1f : (elapsed / duration) % 1f;
		}
		Apply(p);
		if (loop == LoopType.none && p >= 1f) {
			Complete();
		}
	}

	private void Apply(float p)
	{
		Transform t = gameObject.transform;
		switch (kind) {
		case "move":
			float along = p * (path.Length - 1);
			int i = Math.Min((int)along, path.Length - 2);
			t.position = Vector3.Lerp(path[i], path[i + 1], along - i);
			break;
		case "scale":
			t.localScale = Vector3.Lerp(fromVector, toVector, p);
			break;
		case "punch":
			t.localScale = fromVector + toVector * (float)(Math.Sin(Math.PI * p) * (1f - p));
			break;
		case "fade":
			SetAlpha(fromAlpha + (toAlpha - fromAlpha) * p);
			break;
		case "value":
			object from = Get(args, "from"), to = Get(args, "to");
			object value = from is Color ? (object)Color.Lerp((Color)from, (Color)to, p) : (object)(Convert.ToSingle(from) + (Convert.ToSingle(to) - Convert.ToSingle(from)) * p);
			string onUpdate = Get(args, "onupdate") as string;
			if (onUpdate != null) {
				GameObject receiver = Get(args, "onupdatetarget") as GameObject ?? gameObject;
				receiver.SendMessage(onUpdate, value);
			}
			break;
		}
	}

	private void Complete()
	{
		string onComplete = Get(args, "oncomplete") as string;
		GameObject receiver = Get(args, "oncompletetarget") as GameObject ?? gameObject;
		object parameters = Get(args, "oncompleteparams");
		DestroyImmediate(this);
		if (onComplete != null && receiver != null) {
			if (parameters != null) {
				receiver.SendMessage(onComplete, parameters);
			} else {
				receiver.SendMessage(onComplete);
			}
		}
	}

	private float Alpha()
	{
		UIWidget w = gameObject.GetComponent<UIWidget>();
		if (w != null) {
			return w.alpha;
		}
		tk2dSprite s = gameObject.GetComponent<tk2dSprite>();
		return s != null ? s.color.a : 1f;
	}

	private void SetAlpha(float a)
	{
		UIWidget w = gameObject.GetComponent<UIWidget>();
		if (w != null) {
			w.alpha = a;
		}
		tk2dSprite s = gameObject.GetComponent<tk2dSprite>();
		if (s != null) {
			s.color.a = a;
		}
	}
}

/// <summary>The short forms that the game calls on a GameObject; each hands on to iTween.</summary>
public static class iTweenExtensions
{
	/// <summary>Readies the object for the short forms; this replacement keeps no state to reset.</summary>
	public static GameObject Init(this GameObject go)
	{
		return go;
	}

	public static void PunchScale(this GameObject go, Vector3 amount, float time, float delay)
	{
		iTween.Launch(go, "punch", iTween.Hash("amount", amount, "time", time, "delay", delay));
	}

	public static void MoveTo(this GameObject go, Vector3 position, float time, float delay, EaseType ease)
	{
		// ease is never passed on, so this move always runs linearly; in iTween a move follows the
		// easing it is given, and easeOutExpo when none is set.
		iTween.MoveTo(go, iTween.Hash("position", position, "time", time, "delay", delay));
	}

	public static void ScaleTo(this GameObject go, Vector3 scale, float time, float delay)
	{
		iTween.ScaleTo(go, iTween.Hash("scale", scale, "time", time, "delay", delay));
	}
}
