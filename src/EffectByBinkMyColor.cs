/*
 * Starts and stops a colour blink on its GameObject through SyvolinEffectByBlinkColor, optionally
 * at Start. isBlinked keeps a start or stop from repeating. While gameObjectClassName is empty, no
 * blink starts and isBlinked stays false.
 */
using UnityEngine;

public class EffectByBinkMyColor : MonoBehaviour {
	
	public float colorStepValue = 0.25f;
	public float colorAlpha = 1f;
	public string gameObjectClassName = string.Empty;
	private bool isBlinked = false;
	
	
	public bool blinkWithLoad = false;
	// Use this for initialization
	void Start () {
		if (blinkWithLoad)
		{
			StartBlinkMe ();
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	
	public bool IsBlinked {
		get { return isBlinked; }
	}
	
	
	public void StartBlinkMe ()
	{
		if(isBlinked){ return;}
		if(string.Empty != gameObjectClassName)
		{
			// Start Blink
			
			SyvolinEffectByBlinkColor.SyvolinEffectAttachAndBlinkColorToObject (gameObject, colorStepValue, colorAlpha,gameObjectClassName);
			
			isBlinked = true;

		}
	}
	
	public void StopBlinkMe ()
	{
		if(!isBlinked){ return;}
		SyvolinEffectByBlinkColor.SyvolinEffectStopAndRemoveFromObject (gameObject, true);
		isBlinked = false;
	}

}
