/*
 * Starts an iTween fade of this object's alpha to the given value after the delay.
 */
using UnityEngine;

/// <summary>
/// NGUI控件的渐变.
/// </summary>
public class NGUIFadeTween : MonoBehaviour
{
	public void FadeToTween(float alpha, float duration, float delay)
	{
		iTween.FadeTo(gameObject, iTween.Hash("alpha", alpha, "time", duration, "delay", delay));
	}
}
