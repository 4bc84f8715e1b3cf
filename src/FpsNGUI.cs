using UnityEngine;

/// <summary>
/// NGUI显示FPS.
/// </summary>
public class FpsNGUI : MonoBehaviour {
	/// 取FPS的时间设置，缺省为500ms(0.5s)
	// The update frequency of the fps
	public float updateInterval = 0.5F;
	
	// Accumulated FPS for this interval
	private float accum = 0;// FPS accumulated over the interval
	
	// Frames drawn over this interval
	private int frames = 0;
	
	// Left time for current interval
	private float timeLeft;
	
	void Awake() {
		// targetFrameRate applies to the whole application, not just this label.
		Application.targetFrameRate  = 60;
	}
	
	void Start(){
		timeLeft = updateInterval;  
	}
	
		
	void Update(){
		timeLeft -= Time.deltaTime;
		// Averages the per-frame rates, scaled by timeScale. For example, 30 frames of 1/60 s
		// shows 60.00, and a timeScale of 0 shows 0.
		accum += Time.timeScale/Time.deltaTime;
		++frames;
	
		// Interval ended - update GUI text and start new interval
		if( timeLeft <= 0.0 )	{
			// display two fractional digits (f2 format)
			gameObject.GetComponent<UILabel>().text = ""+(accum/frames).ToString("f2");
			
			timeLeft = updateInterval;
			accum = 0.0F;
			frames = 0;
		}
	}
}
