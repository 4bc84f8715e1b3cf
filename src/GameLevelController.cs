/*
 * Runs one level of the puzzle board and drives its overlays: stage clear, game over, the pause
 * menu and a dialog for buying extra steps. Each frame Update reads the shared state in
 * LoadingController (play status, running bun count, remaining steps and targets) and moves
 * between these outcomes. Shown dialogs report back through the On...Showed and On...Hided
 * callbacks. Scores are kept in PlayerPrefs as strings and also handed to the Android activity
 * through JNI. Coroutines stagger the star effects, the fading shade and the switch back to play,
 * so the order and timing of calls matters here.
 */
using UnityEngine;
using System.Collections;

public class GameLevelController : MonoBehaviour {

	public GameObject starLabel;
	public GameObject starText;
	public GameObject coinLabel;
	public GameObject coinText;
	public GameObject highscoreLable;
	public GameObject highscoreText;
	public GameObject google;

	public UIButton firstBtn;
	public UIButton secondBtn;
	public UIButton thirdBtn;


	/// <summary>
	/// Copied from LoadingController.gameStatus.currentLevel in EnterGameNextLevel and read back
	/// through NowGridLevel.
	/// </summary>
	public int          nowGridIndex = 1;
	public int          normalBunWidth = 82;
	public int          normalScreenWidth = 640;
	public int	        normalBoardWidth = 5;
	public int			normalBoardBottomPos;
	public Camera      	gameCamera2D;
	public Animation	stepAni;
	public GameObject	panelStageClear;
	public GameObject	panelGameMenu;
	public GameObject	panelGameOver;
	public GameObject   panelStepTip;
	public GameObject	bottomShop;
	private	GameObject  goBtnMenu; 
	private UILabel 	bombText;
	private UILabel 	crossText;
	private	UILabel 	colourText;
	private	UILabel 	bulldozerText;
	
	public UIWidget firstStar;
	public UIWidget secondStar;
	public UIWidget thirdStar;
	/// <summary>
	/// True while the end-of-board check in Update may still fire; it is set false once stage clear
	/// or the buy-step offer has run, and set true again by EnterGameNextLevel and OnBuyStep.
	/// </summary>
	private bool gameOver = true;
	
	public GameObject PauseButton;
	
	public UILabel GameWinHighScore;
	public UILabel GameOverHighScore;
	public UILabel PauseHighScore;
	
	public UISprite shadeBackGround;
	
	/// <summary>
	/// Alpha for the fade-in of shadeBackGround, stepped in Update while the shade is enabled.
	/// </summary>
	private float shadeAlpha;
	
	/// <summary>
	/// Set while the buy-step dialog is open; while it is true, the next call to
	/// OnShowPayForStepDialog skips the offer, clears it and sets the status to Die.
	/// </summary>
	private bool isBuyStep = false;
	
	private CoinDbo dbo = new CoinDbo();
	
	/// <summary>
	/// Shared by every instance because it is static; Awake fills in gridWidth and bunScale for
	/// each entry, and EnterGameNextLevel only ever uses entry 0.
	/// </summary>
	public static GameSizeItem[] gsItems = {
		
		//stone size		
		new GameSizeItem(7, 8, 60, 0.234375f,7), // 1
		new GameSizeItem(8, 9, 100, 0.390625f,7), // 2
		new GameSizeItem(8, 9, 100, 0.390625f,7), // 3
		new GameSizeItem(8, 16, 100, 0.390625f,7), // 4
		new GameSizeItem(5, 5, 85.71429f, 0.33482143f,5),
		new GameSizeItem(7, 7, 85.71429f, 0.33482143f,7),
		new GameSizeItem(6, 6, 85.71429f, 0.33482143f,7) 
	};
	
	
	void Awake()
	{
		// Keeps a single live controller: a second one removes only its own component, not its
		// GameObject, and returns before touching the shared data.
		if( _instance != null && _instance != this ) 
		{
			Destroy( this ); 
			return;
		} 
		else 
		{
			_instance = this;
		}
		
		// Runs on each Awake that becomes the instance, writing the same derived values into the
		// static entries again.
		for(int i=0 ;i<gsItems.Length ;i++){
			
			//stone size
			gsItems[i].gridWidth = ( normalScreenWidth - normalBoardWidth * 2 ) / gsItems[i].columns;
			// Each grid width is the screen width minus a border on both sides, split across the
			// columns. For example, with 640 and 5 and 7 columns, (640 - 10) / 7 = 90.
			gsItems[i].bunScale = gsItems[i].gridWidth / normalBunWidth;
			Debug.Log((i+1) + "> GridWidth" + gsItems[i].gridWidth + ",BunScale:" + gsItems[i].bunScale);
		}
		
		//Set FPS for performance
        Application.targetFrameRate = 60;
 	}
	
	/// <summary>
	/// Set in Awake; it is null until a controller has woken, so callers of Instance get null
	/// before then.
	/// </summary>
	private static GameLevelController _instance = null;
	public static GameLevelController Instance
	{
		get
		{
			return _instance;
		}
	}
	public Camera GameCamera
	{
		get{ return gameCamera2D; }
	}

	public int NowGridLevel
	{
		get{ return nowGridIndex; }
	}
	
	void Start ()
	{
		// Looks up the four price labels under bottomShop by child name; a missing child leaves
		// nothing to call GetComponent on.
		bombText = bottomShop.transform.FindChild("Price1").GetComponent<UILabel>();
		crossText = bottomShop.transform.FindChild("Price2").GetComponent<UILabel>();
		colourText = bottomShop.transform.FindChild("Price3").GetComponent<UILabel>();
		bulldozerText = bottomShop.transform.FindChild("Price4").GetComponent<UILabel>();
		
		shadeBackGround.enabled = false;
		
		// The cameras are adjusted for the screen before the first level is built and its table
		// started.
		AutoAdjustScreen();
		EnterGameNextLevel();
		PauseButton.GetComponent<BoxCollider>().enabled = true;
	}
	
	void Update()
	{
		// Both the menu key and Escape open the menu only during play; the menu key also needs
		// goBtnMenu, which SetEnableMenuButton caches.
		if(Input.GetKeyDown(KeyCode.Menu))
		{
			if( goBtnMenu != null && LoadingController.gameStatus.playStatus == PlayStatus.Play)
			{		
				SyvolinHelper.CallAnimationOnClickWithUIButton("Button_ShowMenu");	
			}
			
		}
		else if(Input.GetKeyDown(KeyCode.Escape))
		{
			
			if( LoadingController.gameStatus.playStatus == PlayStatus.Play)
			{		
				SyvolinHelper.CallAnimationOnClickWithUIButton("Button_ShowMenu");	
			}	

		}
		
		// Die is set by the buy-step path when no purchase happens; once the board has stopped or
		// the steps are used up, the game-over dialog opens and the status becomes Failed, so this
		// runs once.
		if(LoadingController.gameStatus.playStatus == PlayStatus.Die)
		{
			//检查步数，提示买步
			if(LoadingController.runningBunCount == 0 || LoadingController.gameTarget.Rest == 0)
			{
				OnGameOver();
				LoadingController.gameStatus.playStatus = PlayStatus.Failed;
			}
		}
		
		// check for game state
		if( LoadingController.gameStatus.playStatus == PlayStatus.Play)
		{
			//check play table
			if(LoadingController.runningBunCount == 0 || LoadingController.gameTarget.Rest == 0)
			{
				// Starts true and turns false if any target has Total greater than Rest; with an
				// empty target list the stage counts as cleared.
				bool isCleared = true;
				foreach(TargetValue element in LoadingController.gameTarget.List)
				{	
					if(element.Total - element.Rest > 0)
					{
						isCleared = false;
					}
				}
				
				// Out of steps: a cleared board wins, otherwise one offer to buy steps is made;
				// the gameOver flag keeps either from repeating every frame.
				if(LoadingController.gameTarget.Rest <= 0)
				{
					Debug.Log("<=0");
					if( isCleared && gameOver)
					{
						OnGameStageClear();
						gameOver = false;
					}
					else if(gameOver)
					{
						Debug.Log("Buy step");
						OnShowPayForStepDialog();
						gameOver = false;
					}
				}
				else if(isCleared && gameOver)
				{
					// Steps remain, but no bun is still running and every target is met, so the
					// stage is cleared early.
					OnGameStageClear();
					
					gameOver = false;
					
				}		
			}
		}
		
		//show shadeBackGround
		if(shadeBackGround.enabled == true && shadeAlpha <= 200 / 255.0f)
		{
			// Rises 0.02 per frame and stops once past 200/255 (about 0.784): 40 steps give a
			// final alpha of 0.8, about two thirds of a second at the 60 fps set in Awake.
			shadeAlpha += 2 / 100.0f;
			shadeBackGround.alpha = shadeAlpha;
		}
		
		//play disable pausebutton
		if(LoadingController.gameStatus.playStatus == PlayStatus.Play)
		{
			// The pause button only takes clicks while the status is Play, checked again each
			// frame.
			PauseButton.GetComponent<BoxCollider>().enabled = true;
		}
		else
		{
			PauseButton.GetComponent<BoxCollider>().enabled = false;
		}
		
	}
	
	public void SetEnableFrontCamera( bool isEnabled )
	{
		// The front camera is looked up by name on every call rather than cached.
		GameObject cameraFrontLayer = GameObject.Find("Camera-UIRoot3D-Front");
		if(null != cameraFrontLayer)
		{
			Camera cameraFrontLayerComponent = cameraFrontLayer.GetComponent<Camera>();
			if(null != cameraFrontLayerComponent)
			{
				cameraFrontLayerComponent.enabled = isEnabled;
			}
		}
	}
	
	public bool GetFrontCameraEnable()
	{
		GameObject cameraFrontLayer = GameObject.Find("Camera-UIRoot3D-Front");
		if(null != cameraFrontLayer)
		{
			Camera cameraFrontLayerComponent = cameraFrontLayer.GetComponent<Camera>();
			if(null != cameraFrontLayerComponent)
			{
				return cameraFrontLayerComponent.enabled;
			}
		}
		// Returns false both when the camera object is missing and when it lacks a Camera.
		return false;
	}
	
	public void SetEnableMenuButton(bool isEnable)
	{
		// Cached on first use; GameObject.Find only returns active objects, so the group must be
		// active the first time this runs.
		if(null == goBtnMenu)
		{
			goBtnMenu = GameObject.Find( "Group-GameButtonSuspend" ); 
		}
		
		if(null != goBtnMenu)
		{
			goBtnMenu.SetActive(isEnable);
		}
	}
	
	/// <summary>
	/// Stars come from the steps left over: with Total 20 and Rest 5, 5 &gt;= 0 gives 1, 5 &gt;= 4
	/// gives 2, and 5 &lt; 10 stops there at 2 stars. A negative Rest sets nothing, so stars keeps
	/// its earlier value.
	/// </summary>
	public void SetGameStars ()
	{
		int num = LoadingController.gameTarget.Rest;
		int total = LoadingController.gameTarget.Total;
		if(num >= 0)
		{
			LoadingController.gameStatus.stars = 1;
		}
		if(num >= total*0.2)
		{
			LoadingController.gameStatus.stars = 2;
		}
		if(num >= total*0.5)
		{
			LoadingController.gameStatus.stars = 3;
		}
	}

	//=========GameStageClear==========
	public void OnGameStageClear ()
	{
		SetGameStars();
		shadeBackGround.enabled = true;
		LoadingController.gameStatus.playStatus = PlayStatus.Pause;
		// The clear animation is only started when the panel is not already active.
		if( ! panelStageClear.activeSelf )
		{
			SetEnableFrontCamera(true);
			SetEnableMenuButton(true);
			SyvolinHelper.CallAnimationOnClickWithUIButton("Button-StageClear_Show");
		}
		
		
		// This counter is shared with OnGameOver, so every third finished game of either kind
		// calls showTableScreen.
		LoadingController.currentGameCount ++;
		if( LoadingController.currentGameCount %3==0)
		{

			showTableScreen();

		}
		
		
		// Star effects and the result widgets follow on their own timers after this method
		// returns.
		StartCoroutine(StarEffect());
		
		//Show Hight Score
		
		ulong tHighScore = LoadingController.gameStatus.totalScore;
		// Scores are stored as decimal strings so they fit a ulong; ulong.Parse throws if the
		// stored text is not a number.
		ulong nowscore = ulong.Parse(PlayerPrefs.GetString(Const.KEY_TOP_SCORE, "0"));
		
		if(tHighScore > nowscore)
		{
			PlayerPrefs.SetString(Const.KEY_TOP_SCORE, string.Empty+tHighScore);
		}
		
		ulong	tTotalScore = ulong.Parse(PlayerPrefs.GetString(Const.KEY_TOTAL_SCORE,"0"));
		// This run's score is added to the running total: a stored total of "5000" and a score of
		// 1200 become "6200".
		tTotalScore += tHighScore;
		PlayerPrefs.SetString(Const.KEY_TOTAL_SCORE, tTotalScore+string.Empty);
		
		GameWinHighScore.text = PlayerPrefs.GetString(Const.KEY_TOP_SCORE, "0");
		
		//Send Total Score to G+
        
		UploadTotalScore( PlayerPrefs.GetString(Const.KEY_TOTAL_SCORE, "0") );
        
        LevelsStore store = new LevelsStore();
        // The star total is read from a fresh LevelsStore and sent as text.
        UpLoadTotalStar( string.Empty + store.GetTotalStar());
		
	}
	
	
	
	/// <summary>
	/// One ring and one explosion play at each earned star: for 3 stars at 1.55 s, 2.15 s and 3.0
	/// s. Any other star count plays nothing, and the results still appear through
	/// showGameStageClear.
	/// </summary>
	IEnumerator StarEffect() 
	{
		if(LoadingController.gameStatus.stars == 1)
		{
			yield return new WaitForSeconds(1.55f);
			
			GameObject  prefab1 = Resources.Load("ring 19") as GameObject;
			GameObject efA1 = (GameObject)Instantiate(prefab1);
			efA1.transform.position = firstStar.transform.position;
			efA1.SetActive(true);
			
			GameObject  prefab2 = Resources.Load("Explosion 15") as GameObject;
			GameObject efA2 = (GameObject)Instantiate(prefab2);
			efA2.transform.position = firstStar.transform.position;
			efA2.SetActive(true);
		}
		else if(LoadingController.gameStatus.stars == 2)
		{
			
			
			yield return new WaitForSeconds(1.55f);
		
			GameObject  prefab1 = Resources.Load("ring 19") as GameObject;
			GameObject efA1 = (GameObject)Instantiate(prefab1);
			efA1.transform.position = firstStar.transform.position;
			efA1.SetActive(true);
			
			GameObject  prefab2 = Resources.Load("Explosion 15") as GameObject;
			GameObject efA2 = (GameObject)Instantiate(prefab2);
			efA2.transform.position = firstStar.transform.position;
			efA2.SetActive(true);
			yield return new WaitForSeconds(0.55f);
			
			GameObject  prefab3 = Resources.Load("ring 19") as GameObject;
			GameObject efA3 = (GameObject)Instantiate(prefab3);
			efA3.transform.position = secondStar.transform.position;
			// Adding (3.017743 - z) to the star's own z puts the effect at a z of exactly
			// 3.017743, lowered by 0.08.
			efA3.transform.position = efA3.transform.position + new UnityEngine.Vector3(0, -0.08f,3.017743f - secondStar.transform.position.z);
			efA3.SetActive(true);
			
			GameObject  prefab4 = Resources.Load("Explosion 15") as GameObject;
			GameObject efA4 = (GameObject)Instantiate(prefab4);
			efA4.transform.position = secondStar.transform.position;
			efA4.transform.position = efA4.transform.position + new UnityEngine.Vector3(0, -0.08f,3.017743f - secondStar.transform.position.z);
			efA4.SetActive(true);
		}
		else if(LoadingController.gameStatus.stars == 3)
		{
			
			
			yield return new WaitForSeconds(1.55f);
			
			GameObject  prefab1 = Resources.Load("ring 19") as GameObject;
			GameObject efA1 = (GameObject)Instantiate(prefab1);
			efA1.transform.position = firstStar.transform.position;
			efA1.SetActive(true);
			
			GameObject  prefab2 = Resources.Load("Explosion 15") as GameObject;
			GameObject efA2 = (GameObject)Instantiate(prefab2);
			efA2.transform.position = firstStar.transform.position;
			efA2.SetActive(true);
			yield return new WaitForSeconds(0.6f);
			
			GameObject  prefab3 = Resources.Load("ring 19") as GameObject;
			GameObject efA3 = (GameObject)Instantiate(prefab3);
			efA3.transform.position = secondStar.transform.position;
			// Here the same step puts the effect at a z of exactly 1.017743.
			efA3.transform.position = efA3.transform.position + new UnityEngine.Vector3(0, -0.08f,1.017743f - secondStar.transform.position.z);
			efA3.SetActive(true);
			
			GameObject  prefab4 = Resources.Load("Explosion 15") as GameObject;
			GameObject efA4 = (GameObject)Instantiate(prefab4);
			efA4.transform.position = secondStar.transform.position;
			efA4.transform.position = efA4.transform.position + new UnityEngine.Vector3(0, -0.08f,1.017743f - secondStar.transform.position.z);
			efA4.SetActive(true);
			
			yield return new WaitForSeconds(0.85f);
			
			
			GameObject  prefab5 = Resources.Load("ring 19") as GameObject;
			GameObject efA5 = (GameObject)Instantiate(prefab5);
			efA5.transform.position = thirdStar.transform.position;
			efA5.SetActive(true);
			
			GameObject  prefab6 = Resources.Load("Explosion 15") as GameObject;
			GameObject efA6 = (GameObject)Instantiate(prefab6);
			efA6.transform.position = thirdStar.transform.position;
			efA6.SetActive(true);
			
		}
		
		// The result widgets appear 1.2 s after the last effect, or 1.2 s after the start when no
		// effect plays.
		StartCoroutine(showGameStageClear());
	}
	
	IEnumerator showGameStageClear() 
	{
		yield return new WaitForSeconds(1.2f);
		// Dividing by 0.0001 undoes the multiplication in StartNextLevelGame, so each show must be
		// matched by one hide or the scales drift.
		starLabel.transform.localScale = starLabel.transform.localScale/0.0001f;
		starText.transform.localScale = starText.transform.localScale/0.0001f;
		coinLabel.transform.localScale = coinLabel.transform.localScale/0.0001f;
		coinText.transform.localScale = coinText.transform.localScale/0.0001f;
		highscoreLable.transform.localScale = highscoreLable.transform.localScale/0.0001f;
		highscoreText.transform.localScale = highscoreText.transform.localScale/0.0001f;
		google.transform.localScale = google.transform.localScale/0.0001f;
		
		// The buttons are set to unit scale outright instead of being divided back.
		firstBtn.gameObject.transform.localScale = new Vector3(1, 1, 1);
		secondBtn.gameObject.transform.localScale = new Vector3(1, 1, 1);
		thirdBtn.gameObject.transform.localScale = new Vector3(1, 1, 1);
	}
	
	public void OnGameTableLoaded()
	{
		SetEnableFrontCamera(false);
		// The menu button comes back two seconds after the table loads.
		StartCoroutine(SetEnableMainButtonByDelay(true, 2.0f));
	}
	
	IEnumerator SetEnableMainButtonByDelay( bool enabled, float delay )
	{
		yield return new WaitForSeconds(delay);
		SetEnableMenuButton(enabled);
	}
	
	public void OnGameTableUnloaded()
	{
	}
	
	public void OnStageClearShowed()
	{
		// Once the clear dialog has finished showing, tweens stop and the dialog controller is
		// told its animation has ended.
		LoadingController.gameStatus.playStatus = PlayStatus.Clear;
		iTween.Stop();
		DialogStageClearController.Instance.OnDialogAnimationStop();
	}
	
	public void OnFreeCoinClose()
	{
	}
	
	
	//买步
	public void OnShowPayForStepDialog()
	{	
		// The offer only appears if none is already open and the stored coins cover the step
		// price; otherwise the player is marked Die, which Update turns into game over.
		if(isBuyStep == false && dbo.CoinNum() >= CoinDbo.PRICE_TOOL_STEP)
		{
			shadeBackGround.enabled = true;
			LoadingController.gameStatus.playStatus = PlayStatus.Pause;
			isBuyStep = true;
			
			Animation panelStepTipAni = panelStepTip.GetComponent<Animation>();
			// A purchase closed the dialog by playing this clip backwards; it shows forwards again.
			panelStepTipAni["ShowDialogs"].speed = Mathf.Abs(panelStepTipAni["ShowDialogs"].speed);
			panelStepTipAni.Play("ShowDialogs");
			// This replaces the Pause set above, so Update's play checks stay off while the dialog
			// is open.
			LoadingController.gameStatus.playStatus = PlayStatus.Buying;
		}
		else
		{
			isBuyStep = false;
			LoadingController.gameStatus.playStatus = PlayStatus.Die;
		}
	}
	
	//买步.
	public void OnBuyStep()
	{
		if(dbo.ConsumeCoin(CoinDbo.PRICE_TOOL_STEP) == true)
		{
			Animation panelStepTipAni = panelStepTip.GetComponent<Animation>();
			// Flipping the sign plays the same clip backwards and closes the dialog;
			// OnShowPayForStepDialog makes the speed positive again before the next show.
			panelStepTipAni["ShowDialogs"].speed = -panelStepTipAni["ShowDialogs"].speed;
			panelStepTipAni.Play();
		
			// Three steps go to both Total and Rest, so the star thresholds in SetGameStars grow
			// as well.
			LoadingController.gameTarget.Total += 3;
			LoadingController.gameTarget.Rest += 3;
			// Arms the end-of-board check again so the new steps can end in a clear or a second
			// offer.
			gameOver = true;
			isBuyStep = false;
			// Play is set at once below, and setShadeBackGround sets it again 0.4 s later after
			// hiding the shade.
			StartCoroutine(setShadeBackGround());
			LoadingController.gameStatus.playStatus = PlayStatus.Play;
		}
		else
		{
			// A failed coin payment ends the game through the Die branch in Update.
			LoadingController.gameStatus.playStatus = PlayStatus.Die;
		}
	}
	
	public void OnPopupMenuHided()
	{
		SetEnableFrontCamera(true);
		StartCoroutine(setShadeBackGround());
	}

	
	public void OnPayForStepTipClosed()
	{
		SetEnableFrontCamera(false);
		// The dialog is moved far off-screen instead of being deactivated.
		panelStepTip.transform.position = new Vector3(-4000, 0, 831);
		
		StartCoroutine(PayStepTipDelay());
	
	}
	
	public IEnumerator PayStepTipDelay()
	{
		yield return new WaitForSeconds(0.2f);
		// The short wait lets the close finish before Update sees Die and opens game over.
		LoadingController.gameStatus.playStatus = PlayStatus.Die;
	}
	
	
	//=========GameOver==========
	public void OnGameOver ()
	{
		
		shadeBackGround.enabled = true;
		LoadingController.gameStatus.playStatus = PlayStatus.Pause;
		
		// The score label is filled before the game-over animation starts.
		if( ! panelGameOver.activeSelf )
		{
			panelGameOver.transform.Find("DialogBox").transform.Find("TotalStarNumber").GetComponent<UILabel>().text = LoadingController.gameStatus.totalScore.ToString();
			SetEnableFrontCamera(true);
			SetEnableMenuButton(true);
			SyvolinHelper.CallAnimationOnClickWithUIButton("Button-GameOver_Show");
		}
		
		// Shares the counter with OnGameStageClear, so wins and losses count toward the same
		// every-third call.
		LoadingController.currentGameCount ++;
		if( LoadingController.currentGameCount %3==0)
		{
			
			showTableScreen();
			
		}
		
		//Show Hight Score
		
		ulong tHighScore = LoadingController.gameStatus.totalScore;
		ulong nowscore = ulong.Parse(PlayerPrefs.GetString(Const.KEY_TOP_SCORE, "0"));
		
		if(tHighScore > nowscore)
		{
			PlayerPrefs.SetString(Const.KEY_TOP_SCORE, string.Empty+tHighScore);
		}
		
		// As in OnGameStageClear, the score is added to the stored total; losing runs count too.
		ulong	tTotalScore = ulong.Parse(PlayerPrefs.GetString(Const.KEY_TOTAL_SCORE,"0"));
		tTotalScore += tHighScore;
		PlayerPrefs.SetString(Const.KEY_TOTAL_SCORE, tTotalScore+string.Empty);
		
		GameOverHighScore.text = PlayerPrefs.GetString(Const.KEY_TOP_SCORE, "0");
		
		//Send Total Score to G+
		UploadTotalScore( PlayerPrefs.GetString(Const.KEY_TOTAL_SCORE, "0") );
		
		
	}
	
	public void OnGameOverShowed()
	{
		// Failed keeps Update's play and Die checks from running while the game-over panel stays
		// up.
		LoadingController.gameStatus.playStatus = PlayStatus.Failed;
		iTween.Stop();
	}
	
	public void OnGameOverHided()
	{
	}

	//=========POPMenu==========
	
	
	public void OnPopupMenuShowed()
	{
		shadeBackGround.enabled = true;
		
	}
	
	public void OnButtonClick_GetOneTip()
	{
	}

	public void OnButtonClick_ShowMenu()
	{	
		// The shade turns on even when not in play; only during play does the menu pause the game
		// and count toward showTableScreen.
		shadeBackGround.enabled = true;
		if(LoadingController.gameStatus.playStatus == PlayStatus.Play)
		{
			GameObject PopMenu = GameObject.Find("Panel-PopupMenu");
			if(PopMenu != null)
			{
				PopMenu.SetActive(true);
			}
			
			LoadingController.gameStatus.playStatus = PlayStatus.Pause;
			
			// Pauses keep their own counter, separate from finished games.
			LoadingController.currentGameStopCount ++;
			if( LoadingController.currentGameStopCount %3==0)
			{

				showTableScreen();

			}
		}
		
		PauseHighScore.text = PlayerPrefs.GetString(Const.KEY_TOP_SCORE, "0");
	}
	
	public void OnGameTimeOut()
	{
	}
	
	#region Gui Setting
	private void OnSliderChange( float val )
	{
	}
	
	#endregion
	 
	public void EnterGameNextLevel()
	{
		// Only a status of Next advances the level; any other status reloads the current one.
		if( LoadingController.gameStatus.playStatus == PlayStatus.Next)
		{
			LoadingController.gameStatus.currentLevel ++;
			LoadingController.isTargetBarShow = false;
		}
		
		
		LoadingController.gameStatus.playStatus = PlayStatus.Loading;
		
		
		nowGridIndex = LoadingController.gameStatus.currentLevel ;
		
		// Every level uses the first size entry; nowGridIndex follows the level but does not pick
		// the entry.
		GameSizeItem gs = gsItems[0];
		
		LoadingController.gameSize = gs;
		
		// The size must be set before the game data is reset and the table is shown and started.
		BunTableController.Instance.SetGameTableSize(gs);
		
		UserDataController.Instance.BeginNewGame();
		BunTableController.Instance.ShowGameTable();
		BunTableController.Instance.StartGameTable();
		
		// Counters and the gameOver flag are reset after the table starts, ready for the new
		// board.
		LoadingController.runningBunCount = 0;
		LoadingController.curRowIndex = 0;
		gameOver = true;
		SetEnableMenuButton(true);
	}
	
	
	void SaveAndQuitGameWithPlaying()
	{
		iTween.Stop();
		// Records LevelMain as the target and then loads the scene named Loading.
		LoadingController.targetSceneName = "LevelMain";
		Application.LoadLevel("Loading"); 
	}
	
	public void OnStageClearHided()
	{
		StartCoroutine(StartNextLevelGame());
		shadeBackGround.enabled = false;
	}
	
	public IEnumerator StartNextLevelGame()
	{
		yield return new WaitForSeconds(0.2f);
		
		UserDataController.Instance.SaveGameStar();
		
		LoadingController.gameStatus.playStatus = PlayStatus.Next;
		
		EnterGameNextLevel();
		
		// Shrinks the result widgets to a ten-thousandth of their scale, the inverse of
		// showGameStageClear.
		starLabel.transform.localScale = starLabel.transform.localScale*0.0001f;
		starText.transform.localScale = starText.transform.localScale*0.0001f;
		coinLabel.transform.localScale = coinLabel.transform.localScale*0.0001f;
		coinText.transform.localScale = coinText.transform.localScale*0.0001f;
		highscoreLable.transform.localScale = highscoreLable.transform.localScale*0.0001f;
		highscoreText.transform.localScale = highscoreText.transform.localScale*0.0001f;
		google.transform.localScale = google.transform.localScale*0.0001f;
		
		firstBtn.gameObject.transform.localScale = firstBtn.gameObject.transform.localScale*0.0001f;
		secondBtn.gameObject.transform.localScale = secondBtn.gameObject.transform.localScale*0.0001f;
		thirdBtn.gameObject.transform.localScale = thirdBtn.gameObject.transform.localScale*0.0001f;
	}
	
	void SaveAndQuitGameStageClear() 
	{
		SaveAndQuitGame();
		StartCoroutine(setShadeBackGround());
	}
	void SaveAndQuitGame()
	{
		// Saves stars through a fresh LevelsStore before leaving for the Levels scene.
		LevelsStore levelStore = new LevelsStore();
		levelStore.SaveGameStar();
		iTween.Stop();
		Application.LoadLevel("Levels"); 
	}
	
	void QuitGame()
	{
		StartCoroutine(setShadeBackGround());
		
		LevelsStore levelStore = new LevelsStore();
		levelStore.SaveGameStar();
		
		// Retry is set before the scene named EasyClixClassic is loaded.
		LoadingController.gameStatus.playStatus = PlayStatus.Retry;
		iTween.Stop();
		Application.LoadLevel("EasyClixClassic"); 
		
		
		StartCoroutine(setShadeBackGround());
	}
	
	/// <summary>
	/// Hides the shade after 0.2 s and returns to Play after another 0.2 s, so input comes back
	/// only after the overlay is gone.
	/// </summary>
	public IEnumerator setShadeBackGround() 
	{
		yield return new WaitForSeconds(0.2f);
		shadeBackGround.enabled = false;
		yield return new WaitForSeconds(0.2f);
		LoadingController.gameStatus.playStatus = PlayStatus.Play;
	}
	
	void OnApplicationPause(bool pause)
	{
	}
	
	//======== Button On Lick ===
	public void ButtonQuitApp()
	{
	}
	
	public void showTableScreen()
	{
		// Get the class from the android SDK
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
		currentActivity.Call("showTableScreen" /* name of the function in java */, "");
	}
	
	public void UploadTotalScore(string score)
	{
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivity.Call(Const.ANDROID_CALL_GOOGLE_PLUS_TotalScore, score);
	}
	
	public void UploadTotalTopScore(string score)
	{
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivity.Call(Const.ANDROID_CALL_GOOGLE_PLUS_TotalHighScore, score);	
	}
    
    public void UpLoadTotalStar(string star)
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivity.Call(Const.ANDROID_CALL_GOOGLE_PLUS_TotalHighScore, star);
    }
	
	private void OnOpenGPlusRank()
	{
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivity.Call(Const.ANDROID_CALL_GOOGLE_PLUS_RANK, string.Empty);
	}
	
	//=========AUTO SCREEN==========
	public void AutoAdjustScreen()
	{
		// Screens with other aspect ratios keep these defaults: a field of view of 60 and z 0.
		float fov2d = 60;
		float posz = 0;
		
		ScreenAspectRatio aRatio = SyvolinHelper.GetScreenAspectRatio();
		switch(aRatio)
		{
			
		case ScreenAspectRatio.AR_16_10_1920x1200:
			fov2d = 63.25f;
			posz = -30.6f;
			
			break;
			
		case ScreenAspectRatio.AR_16_9_1024x600:
			fov2d = 66.5f;
			posz = -62.0f;
			break;
		
		case ScreenAspectRatio.AR_16_9_854x480_960x540_1280x720_1920x1080_1024x576:
			
			fov2d = 68.8f;
			posz = -84.0f;
			break;
		
		case ScreenAspectRatio.AR_3_2_480x320_960x640:
			break;
		case ScreenAspectRatio.AR_4_3_640x480_1024x768:
			break;
		
		case ScreenAspectRatio.AR_5_4_1280x1024:
			break;
		
		case ScreenAspectRatio.AR_5_3_800x480:
			fov2d = 65.4f;
			posz = -52.0f;
			break;
			
		
		case ScreenAspectRatio.AR_Unknown:
		default:
			
			break;
		}
		
		
		// The two named game cameras only have their z set; every other camera gets the field of
		// view instead.
		Camera[] cameras = Camera.allCameras;
		foreach(Camera ca in cameras) {
			if(ca.name.Equals("Camera-Game-3D") || ca.name.Equals("Camera-Game-Front")){
				Vector3 posBef = ca.transform.position;
				ca.transform.position = new Vector3(posBef.x,posBef.y,posz);
				
			}
			else{
				ca.fieldOfView = fov2d;		
			}
		}
		
	}
}
