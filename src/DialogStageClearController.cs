/*
 * Singleton stage-clear dialog. Awake keeps the first instance and looks up the score label, the
 * three star sprites and the button group, the last four by global name. Each enable with user
 * data shows the total score, adds 5 coins, draws the earned stars, starts the coin-sound sequence
 * and hides the buttons. OnDialogAnimationStop later plays the score and clear sounds and brings
 * the buttons back, and disabling hides them again.
 */
using UnityEngine;
using System.Collections;

public class DialogStageClearController : MonoBehaviour
{
	private static DialogStageClearController instance = null; 
	public AudioClip audioClipStageClear;
	public float volume = 1.0f; 
	public float pitch = 1.0f; 

	public AudioClip audioClipGotScore;

	private UILabel labScore;
	private UILabel labCoins;
	private UISprite firstStar;
	private UISprite secondStar;
	private UISprite thirdStar;
	private GameObject goButtons;

	private int intTimeRate;
	private float shadeAlpha;
	private CoinDbo dbo = new CoinDbo();

	public void PlayEffectByGotScore()
	{
		// Plays through this object's AudioSource at the current volume, which Start sets to 0
		// when the isMuted pref is nonzero.
		audio.PlayOneShot(audioClipGotScore, volume); 
	}
	public void PlayEffectByStageClear()
	{
		audio.PlayOneShot(audioClipStageClear, volume); 
	}

	public static DialogStageClearController Instance
	{
		get
		{
			return instance;
		}
	}

	void Awake()
	{
		if (instance != null && instance != this) {
			// A second instance removes only its own component and leaves the first as Instance.
			Destroy(this);
			return;
		}
		instance = this;

		labScore = transform.FindChild("DialogBox").transform.FindChild("StageClear").transform.FindChild("TotalStarNumber").GetComponent<UILabel>();
		// GameObject.Find searches the whole scene by name and returns only active objects, so
		// these must be active when Awake runs.
		firstStar = GameObject.Find("Grade-Left").GetComponent<UISprite>();
		secondStar = GameObject.Find("Grade-Center").GetComponent<UISprite>();
		thirdStar = GameObject.Find("Grade-Right").GetComponent<UISprite>();
		goButtons = GameObject.Find("Group-StageClear-Buttons");

	}

	// Use this for initialization
	void Start()
	{
		if(PlayerPrefs.GetInt("isMuted")==0){
			volume =1.0f;
		}else{
			volume = 0.0f;
		}
	}

	// Update is called once per frame
	void Update()
	{

	}

	void OnDisable()
	{
		SetButtonEnable(false);
	}

	void OnEnable()
	{
		// Without user data the dialog shows no score, gives no coins and leaves stars and buttons
		// as they were.
		if (null == UserDataController.Instance)
		{
			return;
		}

		labScore.text = LoadingController.gameStatus.totalScore.ToString ();
		dbo.AddCoin(5);
		
		SetGameStar();

		SetButtonEnable(false);
	}
	
	public void SetGameStar()
	{
		// Stars light from the right: 1 lights only the right sprite, 2 add the center, 3 light
		// all. Any other value keeps the previous sprites, but the sound sequence still starts.
		switch (LoadingController.gameStatus.stars)
		{
		case 0:
			firstStar.spriteName = "tips_star_no_left";
			secondStar.spriteName = "tips_star_no_center";
			thirdStar.spriteName = "tips_star_no_right";
			break;
		case 1:
			firstStar.spriteName = "tips_star_no_left";
			secondStar.spriteName = "tips_star_no_center";
			thirdStar.spriteName = "tips_star_yes_right";
			break;
		case 2:
			firstStar.spriteName = "tips_star_no_left";
			secondStar.spriteName = "tips_star_yes_center";
			thirdStar.spriteName = "tips_star_yes_right";
			break;			
		case 3:
			firstStar.spriteName = "tips_star_yes_left";
			secondStar.spriteName = "tips_star_yes_center";
			thirdStar.spriteName = "tips_star_yes_right";
			break;			
		}
		StartCoroutine (soundStar ());
	}

	//一闪一闪，显示屏幕中间的星星累加声音。因为星星有渐变的时间
	IEnumerator soundStar()
	{
		// Waits 0.6, 0.7 and 0.8 s, so the three coin sounds play at 0.6, 1.3 and 2.1 s whatever
		// the star count.
		for (int i=1; i<=3; i++) {
			yield return new WaitForSeconds (0.5f+0.1f*i);
			BunTableController.Instance.PlayCoins ();
		}
	}

	/// <summary>
	/// Spawns a ring and an explosion from Resources per earned star, at firstStar, then
	/// secondStar, then thirdStar. For three stars they appear at 1.55, 2.15 and 3.0 s; for two at
	/// 1.55 and 2.1 s; for one at 1.55 s, at the left sprite's position.
	/// </summary>
	IEnumerator StarEffect()
	{
		if (LoadingController.gameStatus.stars == 1) {

			yield return new WaitForSeconds(1.55f);
			GameObject prefab1 = Resources.Load("ring 19") as GameObject;
			GameObject efA1 = Instantiate(prefab1) as GameObject;
			efA1.transform.position = firstStar.transform.position;
			efA1.SetActive(true);
			GameObject prefab2 = Resources.Load("Explosion 15") as GameObject;
			GameObject efA2 = Instantiate(prefab2) as GameObject;
			efA2.transform.position = firstStar.transform.position;
			efA2.SetActive(true);

		}else if (LoadingController.gameStatus.stars == 2) {

			yield return new WaitForSeconds(1.55f);
			GameObject prefab1 = Resources.Load("ring 19") as GameObject;
			GameObject efA1 = Instantiate(prefab1) as GameObject;
			efA1.transform.position = firstStar.transform.position;
			efA1.SetActive(true);
			GameObject prefab2 = Resources.Load("Explosion 15") as GameObject;
			GameObject efA2 = Instantiate(prefab2) as GameObject;
			efA2.transform.position = firstStar.transform.position;
			efA2.SetActive(true);

			yield return new WaitForSeconds(0.55f);
			GameObject prefab3 = Resources.Load("ring 19") as GameObject;
			GameObject efA3 = Instantiate(prefab3) as GameObject;
			efA3.transform.position = secondStar.transform.position;
			efA3.SetActive(true);
			GameObject prefab4 = Resources.Load("Explosion 15") as GameObject;
			GameObject efA4 = Instantiate(prefab4) as GameObject;
			efA4.transform.position = secondStar.transform.position;
			efA4.SetActive(true);


		}else if (LoadingController.gameStatus.stars == 3) {

			yield return new WaitForSeconds(1.55f);
			GameObject prefab1 = Resources.Load("ring 19") as GameObject;
			GameObject efA1 = Instantiate(prefab1) as GameObject;
			efA1.transform.position = firstStar.transform.position;
			efA1.SetActive(true);
			GameObject prefab2 = Resources.Load("Explosion 15") as GameObject;
			GameObject efA2 = Instantiate(prefab2) as GameObject;
			efA2.transform.position = firstStar.transform.position;
			efA2.SetActive(true);

			yield return new WaitForSeconds(0.6f);
			GameObject prefab3 = Resources.Load("ring 19") as GameObject;
			GameObject efA3 = Instantiate(prefab3) as GameObject;
			efA3.transform.position = secondStar.transform.position;
			efA3.SetActive(true);
			GameObject prefab4 = Resources.Load("Explosion 15") as GameObject;
			GameObject efA4 = Instantiate(prefab4) as GameObject;
			efA4.transform.position = secondStar.transform.position;
			efA4.SetActive(true);


			yield return new WaitForSeconds(0.85f);
			GameObject prefab5 = Resources.Load("ring 19") as GameObject;
			GameObject efA5 = Instantiate(prefab5) as GameObject;
			efA5.transform.position = thirdStar.transform.position;
			efA5.SetActive(true);
			GameObject prefab6 = Resources.Load("Explosion 15") as GameObject;
			GameObject efA6 = Instantiate(prefab6) as GameObject;
			efA6.transform.position = thirdStar.transform.position;
			efA6.SetActive(true);
		}
	}

	/// <summary>
	/// Hides the buttons by moving the group to z = -8310 rather than deactivating it; true puts it
	/// back at the origin. Nothing happens if Awake did not find the group.
	/// </summary>
	private void SetButtonEnable(bool isEnabled = true)
	{
		if (null != goButtons)
		{
			if (!isEnabled)
			{
				goButtons.transform.localPosition = new Vector3(0, 0, -8310.0f);
			}
			else 
			{
				goButtons.transform.localPosition = Vector3.zero;
			}
		}
	}

	public void OnDialogAnimationStop()
	{
		StartCoroutine(PreLoadButtonsToShow());
	}
	
	/// <summary>
	/// The score sound is started twice in the same frame, then the buttons appear and the
	/// stage-clear sound starts before the wait.
	/// </summary>
	IEnumerator PreLoadButtonsToShow()
	{
		PlayEffectByGotScore();
		PlayEffectByGotScore();
		SetButtonEnable(true);
		PlayEffectByStageClear();
		yield return new WaitForSeconds(1.2345f);
	}
}
