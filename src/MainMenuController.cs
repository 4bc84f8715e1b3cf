/*
 * Drives the main menu scene of a Unity game built on NGUI. Start fits the cameras to the screen's
 * aspect ratio, shows the ad banner, restores the sound and music checkboxes from PlayerPrefs and
 * grants starting coins on the first run. The other methods react to menu events: they toggle the
 * button groups and pop-up panels, and change scene through static fields on LoadingController and
 * LevelManager. Some also call Java methods on the current Android activity for ads, feedback,
 * rating and Google+ features. Update sends the Escape key to the exit ad and advances
 * LoadingController.lastMoveTime every frame.
 */
using UnityEngine;
using System;
using System.Collections;


public class MainMenuController : MonoBehaviour
{
	
    //Object binding
    public GameObject mainTitleGroup;
    public GameObject mainButtonGroup;
    /// <summary>
    /// Hidden together with mainButtonGroup whenever the exit panel or leaderboard is shown, and
    /// shown again when it closes.
    /// </summary>
    public GameObject miniButtonGropu;
    public GameObject yesOrNoContinuePanel;
    public GameObject yesOrNoExitPanel;

	private SyvolinLocalLeaderboard leaderClassic;
	private SyvolinLocalLeaderboard leaderTimeAttack;
	private SyvolinLocalLeaderboard leaderNightmare;

    /// <summary>
    /// Set by messgae from a numeric string.
    /// </summary>
    private int recomcount;

    /// <summary>
    /// These widgets' sprites are switched by SetMainMenuButton.
    /// </summary>
    private UIWidget mainTitle;
    private UIWidget easyButton;
    private UIWidget normalButton;
    private UIWidget hardButton;
    private UIWidget easyButtonDim;
    private UIWidget normalButtonDim;
    private UIWidget hardButtonDim;

    private static MainMenuController instance = null;
    public static MainMenuController Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        // The frame rate target is a global setting, so it also applies to the scenes loaded after
        // this one.
        Application.targetFrameRate = 60;
    }
	
    // Use this for initialization
    void Start()
    {
        // Fix New Gui Display Problem
        StartCoroutine(FixNGuiDisplayProblem());

        //Open In-App BuyPreview Coin Daily Tip 
        CoinDailyTipDialog();

        // Defaults for ratios without their own values below: 60 degrees and no camera shift.
        float fieldOfView = 60f;
        float moveYZ = 0.0f;

        ScreenAspectRatio aspectRatio = SyvolinHelper.GetScreenAspectRatio();
        switch (aspectRatio)
        {
            case ScreenAspectRatio.AR_16_10_1920x1200:
                fieldOfView = 63.25f;
                moveYZ = -30.6f;
                break;
            case ScreenAspectRatio.AR_16_9_1024x600:
                fieldOfView = 66.5f;
                moveYZ = -62f;
                break;
            // Example: a 1920x1080 screen falls here, so Camera-NGUI3D gets 68.8 degrees and every
            // other camera moves 84 units toward negative z.
            case ScreenAspectRatio.AR_16_9_854x480_960x540_1280x720_1920x1080_1024x576:
                fieldOfView = 68.8f;
                moveYZ = -84f;
                break;
            case ScreenAspectRatio.AR_3_2_480x320_960x640:
                break;
            case ScreenAspectRatio.AR_4_3_640x480_1024x768:
                break;
            case ScreenAspectRatio.AR_5_4_1280x1024:
                break;
            case ScreenAspectRatio.AR_5_3_800x480:
                fieldOfView = 65.4f;
                moveYZ = -52f;
                break;

            case ScreenAspectRatio.AR_Unknown:
            default :
                break;
        }
        // fixed problems of 9:18 and 5:3 aspect ratio screens
        Camera[] cameras = Camera.allCameras;
        foreach (Camera cam in cameras)
        {
            // Only the camera named Camera-NGUI3D has its field of view changed; every other
            // camera is moved along z by moveYZ, keeping x and y.
            if (cam.name.Equals("Camera-NGUI3D"))
            {
                cam.fieldOfView = fieldOfView;
            }
            else
            {
                Vector3 position = cam.transform.position;
                cam.transform.position = new Vector3(position.x, position.y, position.z + moveYZ);
            }
        }

        // The banner is installed only when the native side reports none installed.
        if (!XCodeFunctionCaller.SyvolinMe_IsAdInstalled())
        {
            XCodeFunctionCaller.SyvolinMe_InstallAdBanner();
        }

        GameObject checkbox_sound = GameObject.Find("Checkbox-Sound");
        GameObject checkbox_music = GameObject.Find("Checkbox-Music");
        if (null != checkbox_sound)
        {
            UICheckbox checkbox = checkbox_sound.GetComponent<UICheckbox>();
            if (null != checkbox)
            {
                // isMutedBg uses 0 for muted and 1 (the default) for playing, matching what
                // OnMuteActivate stores, so a checked box means muted.
                int isMutedBg = PlayerPrefs.GetInt("isMutedBg", 1);
                if (isMutedBg == 0)
                {
                    checkbox.isChecked = true;
                }
                else
                {
                    checkbox.isChecked = false;
                }
            }
        }
        if (null != checkbox_music)
        {
            UICheckbox checkbox = checkbox_music.GetComponent<UICheckbox>();
            if (null != checkbox)
            {
                // isMuted is the other way round: 1 means muted and 0 (the default) not, as
                // OnMuteActivate2 writes it.
                int isMuted = PlayerPrefs.GetInt("isMuted", 0);
                if (isMuted == 0)
                {
                    checkbox.isChecked = false;
                }
                else
                {
                    checkbox.isChecked = true;
                }
            }
        }
        
        showBanner();

        //Add Coin for New Game Player
        if (PlayerPrefs.GetString("install", "true").Equals("true"))
        {
            // The install flag defaults to "true", so the 100 coins are added on the first run
            // only; it is then stored as "false" and later launches skip this.
            CoinDbo coinDbo = new CoinDbo();
            coinDbo.AddCoin(100);
            PlayerPrefs.SetString("install", "false");
        }
    }

    /// <summary>
    /// Picks Chinese sprite names when the system language is Chinese and English ones otherwise;
    /// each dim button uses the same sprite as its normal one.
    /// </summary>
    public void SetMainMenuButton()
    {
        if (Application.systemLanguage == SystemLanguage.Chinese)
        {
            mainTitle.GetComponent<UISprite>().spriteName = "index_title_cn";
            easyButton.GetComponent<UISprite>().spriteName = "index_button_easy_cn";
            normalButton.GetComponent<UISprite>().spriteName = "index_button_normal_cn";
            hardButton.GetComponent<UISprite>().spriteName = "index_button_hard_cn";
            easyButtonDim.GetComponent<UISprite>().spriteName = "index_button_easy_cn";
            normalButtonDim.GetComponent<UISprite>().spriteName = "index_button_normal_cn";
            hardButtonDim.GetComponent<UISprite>().spriteName = "index_button_hard_cn";
        }
        else
        {
            mainTitle.GetComponent<UISprite>().spriteName = "index_title_en";
            easyButton.GetComponent<UISprite>().spriteName = "index_button_easy_en";
            normalButton.GetComponent<UISprite>().spriteName = "index_button_normal_en";
            hardButton.GetComponent<UISprite>().spriteName = "index_button_hard_en";
            easyButtonDim.GetComponent<UISprite>().spriteName = "index_button_easy_en";
            normalButtonDim.GetComponent<UISprite>().spriteName = "index_button_normal_en";
            hardButtonDim.GetComponent<UISprite>().spriteName = "index_button_hard_en";
        }
    }

    /// <summary>
    /// Sound checkbox handler: pauses or resumes this object's audio source and stores the matching
    /// isMutedBg value at once.
    /// </summary>
    public void OnMuteActivate(bool isMuted)
    {
        if (isMuted)
        {
            audio.Pause();
            PlayerPrefs.SetInt("isMutedBg", 0);
        }
        else
        {
            audio.Play();
            PlayerPrefs.SetInt("isMutedBg", 1);
        }
    }

    /// <summary>
    /// Music checkbox handler: unmuting stores 0 at once, while muting stores 1 only after setMusic
    /// waits half a second.
    /// </summary>
    public void OnMuteActivate2(bool isMuted)
    {
        if (isMuted)
        {
            StartCoroutine(setMusic());         
        }
        else
        {
            PlayerPrefs.SetInt("isMuted", 0);
        }
    }

    IEnumerator setMusic()
    {
        yield return new WaitForSeconds(0.5f);
        PlayerPrefs.SetInt("isMuted", 1);
    }

    /// <summary>
    /// Start launches this coroutine without waiting for it, and it only waits one second.
    /// </summary>
    public IEnumerator FixNGuiDisplayProblem()
    {
        yield return new WaitForSeconds(1f);
    }

    private void messgae(string count)
    {
        // int.Parse throws on a null string or on text that is not a whole number.
        recomcount = int.Parse(count);
    }

    void Update()
    {
        /**
         * Handle the ESC key pressed event
         **/
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            showExitAD();
        }

        // Adds each frame's deltaTime to a shared static timer while this scene runs.
        LoadingController.lastMoveTime += Time.deltaTime;
    }

    void OnDestroy()
    {

    }

    // Event ShowExitGamePanel
    private void ShowExitGamePanel()
    {
        mainButtonGroup.SetActive(false);
        miniButtonGropu.SetActive(false);
        yesOrNoExitPanel.SetActive(true);

        // Places the exit panel at its parent's origin after showing it.
        yesOrNoExitPanel.transform.localPosition = Vector3.zero;
    }

    // Event ExitGamePanelMsgCloseX
    private void ExitGamePanelMsgCloseX()
    {
        mainButtonGroup.SetActive(true);
        miniButtonGropu.SetActive(true);
        yesOrNoExitPanel.SetActive(false);
    }

    // Event ExitGamePanelMsgGotoYes
    private void ExitGamePanelMsgGotoYes()
    {
        MsgExitApp();
    }

    // Event ExitGamePanelMsgGotoNo
    private void ExitGamePanelMsgGotoNo()
    {
        // No behaves exactly like closing with the X.
        ExitGamePanelMsgCloseX();
    }

    // Event ShowLeaderboardPanel
    private void ShowLeaderboardPanel()
    {
        mainButtonGroup.SetActive(false);
        miniButtonGropu.SetActive(false);
        // The banner is removed while the leaderboard is open, and LeaderboardPanelMsgCloseX
        // installs it again.
        XCodeFunctionCaller.SyvolinMe_UninstallAdBanner();
    }


    // Event LeaderboardPanelMsgCloseX
    private void LeaderboardPanelMsgCloseX()
    {
        mainButtonGroup.SetActive(true);
        miniButtonGropu.SetActive(true);
        XCodeFunctionCaller.SyvolinMe_InstallAdBanner();
    }


    // Event ContinuePanelMsgGotoYes
    private void ContinuePanelMsgGotoYes()
    {
        // Yes and No do the same thing: both set EasyClixClassic as the target and load the
        // Loading scene.
        LoadingController.targetSceneName = "EasyClixClassic";
        Application.LoadLevel("Loading");
    }

    // Event ContinuePanelMsgGotoNO
    private void ContinuePanelMsgGotoNO()
    {
        LoadingController.targetSceneName = "EasyClixClassic";
        Application.LoadLevel("Loading");
    }

    // Event ContinuePanelMsgGotoCloseX
    private void ContinuePanelMsgGotoCloseX()
    {
        mainButtonGroup.SetActive(true);
        miniButtonGropu.SetActive(true);
        yesOrNoContinuePanel.SetActive(false);
    }

    // Event MsgGotoPlayClassic
    private void MsgGotoPlayClassic()
    {
        // The zero-second wait still puts the scene load in a later frame than the event itself.
        StartCoroutine(GotoPlayClassic());
    }

    private IEnumerator GotoPlayClassic()
    {
        yield return new WaitForSeconds(0.0f); //0 seconds delay

        Debug.Log("SubLevel:" + ChooseLevel.SubLevel);
        // Classic and time attack set paramInt to 1, and nightmare sets it to 2.
        LoadingController.paramInt = 1;
        Application.LoadLevel("Levels");
        // Set after LoadLevel is called; as a static field it keeps its value across the scene
        // change.
        LoadingController.gameStatus.playStatus = PlayStatus.Start;
    }

    // Event MsgGotoPlayTimeAttack
    private void MsgGotoPlayTimeAttack()
    {
        StartCoroutine(GotoPlayTimeAttack());
    }

    private IEnumerator GotoPlayTimeAttack()
    {
        yield return new WaitForSeconds(0.5f);
        LoadingController.paramInt = 1;
        LevelManager.currentChoose = ChooseLevel.SubLevel;
        LevelManager.clickedLevel = 1;
        // The chosen sub-level and clickedLevel 1 are already stored in LevelManager when Start is
        // called on this LevelStart made with new.
        LevelStart levelStart = new LevelStart();
        levelStart.Start();
    }

    // Event MsgGotoPlayNightmare
    private void MsgGotoPlayNightmare()
    {
        StartCoroutine(GotoPlayNightmare());
    }

    private IEnumerator GotoPlayNightmare()
    {
        // Same as time attack, but after 0.6 seconds and with paramInt and clickedLevel set to 2.
        yield return new WaitForSeconds(0.6f);
        LoadingController.paramInt = 2;
        LevelManager.currentChoose = ChooseLevel.SubLevel;
        LevelManager.clickedLevel = 2;
        LevelStart levelStart = new LevelStart();
        levelStart.Start();
    }

    // Event MsgGotoFeedback
    private void MsgGotoFeedback()
    {
        // Calls the current Android activity's GetFeedBack method with one empty string argument;
        // the other Android calls below use the same pattern with different method names.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");

        jo.Call("GetFeedBack", new object[] { string.Empty });
    }

    // Event MsgGotoLeaderboard
    private void MsgGotoLeaderboard()
    {
        ShowLeaderboardPanel();
    }

    // Event MsgGotoMoreGame
    private void MsgGotoMoreGame()
    {
        SyvolinHelper.GotoAllGameBySyvolinMe();
    }

    // Event MsgGotoHelp
    private void MsgGotoHelp()
    {
		
    }

    // Event MsgExitApp
    private void MsgExitApp()
    {
        Application.Quit();
    }

    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            // When the app goes to the background, a local notification is scheduled through
            // SyvolinHelper.
            SyvolinHelper.SetOneLocalNotificationBy24hours();
        }
    }

    private void OnOpenGPlus()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");

        // The Java method name comes from Const, unlike the literal names used elsewhere.
        jo.Call(Const.ANDROID_CALL_GOOGLE_PLUS_SIGN_IN, new object[] { string.Empty });
    }

    private void OnOpenGPlusRank()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");

        jo.Call(Const.ANDROID_CALL_GOOGLE_PLUS_RANK, new object[] { string.Empty });
    }

    private void OnOpenRate()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");

        jo.Call(Const.ANDROID_CALL_RATE, new object[] { string.Empty });
    }

    public void showBanner()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");

        jo.Call("showBanner", new object[] { string.Empty });
    }

    /// <summary>
    /// Update calls this when Escape, the Android back key, is pressed, so the back key leads here
    /// and not to ShowExitGamePanel.
    /// </summary>
    public void showExitAD()
    {
        Debug.Log("exit");
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");

        jo.Call("showExitAD", new object[] { string.Empty });
    }

    /// <summary>
    /// Asks the activity for its Google state half a second after the coroutine is started.
    /// </summary>
    public IEnumerator getGoogleState()
    {
        yield return new WaitForSeconds(0.5f);
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");

        jo.Call("getGoogleState", new object[] { string.Empty });
    }

    //Open In-App BuyPreview Coin Daily Tip 
    public void CoinDailyTipDialog()
    {
        // Activates Panel-CoinDailyTip when a GameObject with that name is found, and does nothing
        // otherwise.
        GameObject gameobject = GameObject.Find("Panel-CoinDailyTip");
        if (gameobject != null)
        {
            gameobject.SetActive(true);
        }
    }

}
