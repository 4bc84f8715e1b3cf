using UnityEngine;

public class AutoDelayDestroy : MonoBehaviour {
	private float counter = 0;
	// Use this for initialization
	void Start () {
		counter = Time.time;
	}
	
	// Update is called once per frame
	void Update () {
		// Destroys the object once more than one second has passed since Start stored the time.
		if (Time.time - counter > 1) {
			DestroyImmediate (gameObject);
		}

	}
}
