/*
 * Singleton UI layer over the play field that spawns pooled floating score labels and flying pets,
 * draws link lines between two buns, and periodically shows fog. Field positions pass from the
 * game camera to screen space, then to the UI camera at depth 831, and are shifted by (96, 30).
 * Update runs OnWaitFog only during play on Fog levels, and only while the state is WaitFog. Once
 * more than 5 seconds have passed, fog appears on a random row, and FogLogic's faded callback
 * returns the state to WaitFog. LinkLine builds the line segments, and ClearBun later scores the
 * pair and marks both buns Linked.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class BunLabelBarController : MonoBehaviour {
    public GameObject labelFontWithScore;
    public GameObject petPrefab;
    public GameObject petTarget;
	public GameObject fogPrefab;
    GameObjectPool poolLabelScore;
    GameObjectPool poolPet;
    private UIAnchor myAnchor = null;
	float fogCounter;
	/// <summary>
	/// ShowFog is set and then replaced by ShowFoging within the same OnWaitFog call, so only
	/// WaitFog and ShowFoging persist between frames.
	/// </summary>
	TopBarState state;
	
	public enum TopBarState
	{	WaitFog , 
		ShowFog,	
		ShowFoging
	}
	
    private static BunLabelBarController instance = null;

    public static BunLabelBarController Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// A second instance removes only its own component, not its GameObject. The first instance
    /// keeps the static reference.
    /// </summary>
    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(this);
            return;
        }

        instance = this;

        // The pools are built here, before any Start runs. Callers check Spawn's result for null.
        poolPet = new GameObjectPool(petPrefab, 5, null, true);
        poolLabelScore = new GameObjectPool(labelFontWithScore, 32, null, true);
    }

	void Start () {
		state = TopBarState.WaitFog;
	}
	
	void Update () {
		if(LoadingController.gameStatus.playStatus == PlayStatus.Play && LoadingController.gameTarget.Mod == LevelMod.Fog){
			switch(state){
			case TopBarState.WaitFog:
				OnWaitFog();
				break;
			}
		}
	}
	
    /// <summary>
    /// pos is a screen position. It is converted to the UI camera's space, and the label then
    /// punches, fades and drifts upward.
    /// </summary>
    public void AddScoreLabel(Vector3 pos, int score, int comboCount, bool isDoubled)
    {
        GameObject go = poolLabelScore.Spawn(pos, Quaternion.identity);

        if (null == go)
            return;

        if (null == myAnchor)
        {
            myAnchor = transform.parent.GetComponent<UIAnchor>();
        }

        Vector3 newPoint = myAnchor.uiCamera.ScreenToWorldPoint
            (new Vector3(pos.x, pos.y, 831f));
        
        go.transform.parent = transform;
        go.transform.localPosition = new Vector3(newPoint.x + 96f, newPoint.y + 30f, transform.position.z);
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = new Vector3(40f, 40f, 1f);

        var label = go.GetComponent<UILabel>();
        
        // A doubled score appends half the score with "X2" to the label's current text; score 40
        // gives "+20X2".
        if (isDoubled)
        {
            label.text = label.text + "+" + (score / 2).ToString() + "X2";
        }
        else
        {
            label.text = "+" + score;
        }

        go.Init();
        // Clears any tween still running on the object before the new punch, fade and move are
        // queued.
        iTween.Stop(go);

        float punchDuration = 0.5f;
        float moveDuration = 0.6f;
        go.PunchScale(
        new Vector3(40f, 40f, 1f), punchDuration, 0);

        go.GetComponent<NGUIFadeTween>().FadeToTween(0, moveDuration, punchDuration);

        // The label is removed after 0.5 + 0.6 + 0.2 = 1.3 seconds, after both tweens have
        // finished.
        StartCoroutine(DestroyLabel(go, punchDuration + moveDuration + 0.2f));


        go.MoveTo(new Vector3(go.transform.position.x,
        go.transform.position.y + 0.1f, go.transform.position.z), 
        moveDuration, punchDuration, EaseType.easeInOutSine);
    }

    /// <summary>
    /// The label is destroyed outright rather than returned to its pool, and the score display is
    /// then refreshed.
    /// </summary>
    private IEnumerator DestroyLabel(GameObject go, float delay)
    {
        yield return new WaitForSeconds(delay);
        
        DestroyImmediate(go);
        UserDataController.Instance.UpdateScoreInfo();
    }

    /// <summary>
    /// Uses the same screen-to-UI mapping as score labels, at scale 50, and hands the flight to
    /// PetFlyingLogic.
    /// </summary>
    public void PetFlyToTarget(Vector3 startPos)
    {
        GameObject go = poolPet.Spawn(startPos, Quaternion.identity);

        if (null == go)
            return;

        if (null == myAnchor)
        {
            myAnchor = transform.parent.GetComponent<UIAnchor>();
        }

        Vector3 newPoint = myAnchor.uiCamera.ScreenToWorldPoint
            (new Vector3(startPos.x, startPos.y, 831f));

        go.transform.parent = transform;
        go.transform.localPosition = new Vector3(newPoint.x + 96f, newPoint.y + 30f, transform.position.z); ;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = new Vector3(50f, 50f, 1f);

        go.GetComponent<PetFlyingLogic>().MoveToPosition(petTarget.transform.position,
            new Vector3(myAnchor.uiCamera.transform.position.x,
            myAnchor.uiCamera.transform.position.y,
            transform.position.z));
    }
	
	/// <summary>
	/// fogCounter accumulates frame time until it passes 5 seconds. The fog then takes row 3, 5 or
	/// 7 of grid column 3; Random.Range excludes 3, so the index is 0 to 2.
	/// </summary>
	public void OnWaitFog(){
		if(fogCounter>5.0f){
			state = TopBarState.ShowFog;
			if (null == myAnchor) {
	            myAnchor = transform.parent.GetComponent<UIAnchor>();
	        }
			
			Debug.Log("Fog Time");
			int[] fogY = new int[3];
			fogY[0]=3;
			fogY[1]=5;
			fogY[2]=7;
			int rndInt = Random.Range(0,3);
			int posRow = fogY[rndInt];	
			Debug.Log("posrow="+posRow);
	        Vector3 tablePoint = GameLevelController.Instance.GameCamera.
				WorldToScreenPoint(BunTableController.Instance.GridPos[3,posRow]);
	        Vector3 newPoint = myAnchor.uiCamera.ScreenToWorldPoint
	            (new Vector3(tablePoint.x, tablePoint.y, 831f));
						// Depth is fixed at 280 instead of this object's z.
						Vector3 newVector = new Vector3(newPoint.x+96f,newPoint.y+30f,280);

			fogPrefab.SetActive(true);
			fogPrefab.GetComponent<FogLogic>().gameObject.SetActive(true);
			fogPrefab.GetComponent<FogLogic>().gameObject.transform.parent = transform;
			fogPrefab.GetComponent<FogLogic>().gameObject.transform.localPosition = newVector;
			fogPrefab.GetComponent<FogLogic>().FogShow(newVector);
			// When the fog fades, OnFogFaded resets the counter and restarts the wait.
			fogPrefab.GetComponent<FogLogic>().OnFadedCallBack +=new FogLogic.OnFogFaded(OnFogFaded);
			fogCounter=0.0f;
			state = TopBarState.ShowFoging;
		}else{
			fogCounter+=Time.deltaTime;
		}
	}
	
	public void OnFogFaded(){
		fogCounter=0.0f;
		state = TopBarState.WaitFog;
	}
	
    /// <summary>
    /// Returns the UI-camera point without the (96, 30) shift the other placements add.
    /// </summary>
    public Vector3 LabelCamera(Vector3 pos){

        if (null == myAnchor) {
            myAnchor = transform.parent.GetComponent<UIAnchor>();
        }
        Vector3 newPoint = myAnchor.uiCamera.ScreenToWorldPoint
            (new Vector3(pos.x, pos.y, 831f));
		return newPoint;
	}
	
	
    /// <summary>
    /// The caller's path array is overwritten in place with UI-space points.
    /// </summary>
    public void LinkLine(Vector3[] path, SpriteBun from, SpriteBun to)
    {
        if (null == myAnchor)
        {
            myAnchor = transform.parent.GetComponent<UIAnchor>();
        }
        
		for (int i = 0; i < path.Length; i++) {
	        Vector3 worldPoint = GameLevelController.Instance.GameCamera.
				WorldToScreenPoint(path[i]);
	        Vector3 newPoint = myAnchor.uiCamera.ScreenToWorldPoint
	            (new Vector3(worldPoint.x, worldPoint.y, 831f));
			
			newPoint.x += 96.0f;
			newPoint.y += 30.0f;
			newPoint.z = transform.position.z;
			path[i] = newPoint;
		}
		
		List<GameObject> lineObject = new List<GameObject>();
		for (int j = 0; j < path.Length; j++) {
			if(j+1<path.Length){
				GameObject linePrefab = null;
				// A segment that is more vertical than horizontal uses LinkLineV; ties use
				// LinkLineH.
				if(Mathf.Abs(path[j].x-path[j+1].x)<Mathf.Abs(path[j].y-path[j+1].y)){
					linePrefab = Resources.Load("LinkLineV") as GameObject;
				}else{
					linePrefab = Resources.Load("LinkLineH") as GameObject;
				}
				
				GameObject go = (GameObject)Instantiate(linePrefab);
				go.transform.parent = transform;
		        // Each segment is centred midway between its two path points, so n points give n−1
		        // segments.
		        go.transform.localPosition = (path[j]+path[j+1])/2;
		        go.gameObject.transform.localScale = new Vector3(30f, 1f,43f+0.8f);
		        go.SetActive(true);
		        lineObject.Add(go);
			}
			else
				break;
		}
		StartCoroutine(ClearBun(from,to,lineObject));
        return;
    }
	
    public void OnLinkComplete(GameObject go)
    {
    	DestroyImmediate(go);
    }
	
	/// <summary>
	/// Waits 0.08 s per segment, capped at 0.4 s for more than five, then scores and marks
	/// both tiles linked.
	/// </summary>
	public IEnumerator ClearBun(SpriteBun from, SpriteBun to, List<GameObject> lineObject){
		if(lineObject.Count>5)
			yield return new WaitForSeconds(0.4f);
		else
			yield return new WaitForSeconds(lineObject.Count*0.08f);
		
		// The base of 2 is multiplied by the Count of each Score-effect bun. A from-bun with Count
		// 3 and a plain to-bun give 6.
		int delCount = 2;
        if (from.Type.Effect == BunEffect.Score && from.Type.Count > 0)
        {
            delCount *= from.Type.Count;
        }

        if (to.Type.Effect == BunEffect.Score && to.Type.Count > 0)
        {
            delCount *= to.Type.Count;
        }
        BunTableController.Instance.GetScoreLogic(delCount, true);

        from.Status = BunState.Linked;
        to.Status = BunState.Linked;
		// The line segments are destroyed only after scoring and status are set.
		for (int i = 0; i < lineObject.Count; i++) {
        	OnLinkComplete(lineObject[i]);
		}
	}
}
