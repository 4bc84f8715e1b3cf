/*
 * Singleton game-over dialog that adds 2 coins and plays its sound each time it is enabled while
 * UserDataController.Instance exists. Awake keeps the first instance and finds the normal
 * game-over group; enabling moves that group to the origin and disabling parks it at x = -5000.
 * Start sets volume to 0 when the isMuted pref is nonzero.
 */
using UnityEngine;

public class DialogGameOverController : MonoBehaviour 
{
	private static DialogGameOverController instance = null; 
	public float volume = 1.0f; 
	public float pitch = 1.0f; 
	public AudioClip audioClip;
	
	public static DialogGameOverController Instance
	{
		get
		{
			return instance;
		}
	}

	public void PlayGameOverSound()
	{
		NGUITools.PlaySound(audioClip, volume, pitch);
	}

	private Transform transGameOver;
	private CoinDbo dbo = new CoinDbo();

	void Awake()
	{
		if (instance != null && instance != this) 
		{
			// Only this component is removed; the GameObject and the first instance stay.
			Destroy(this); 
			return; 
		} 
		instance = this;

		transGameOver = transform.FindChild("DialogBox").transform.FindChild("Group-NormalGameOver");
	}
	
	// Use this for initialization
	void Start () 
	{
		if(PlayerPrefs.GetInt("isMuted")==0){
			volume =1.0f;
		}else{
			volume = 0.0f;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{

	}

	void OnDisable()
	{
		if (null != transGameOver)
		{
			transGameOver.localPosition = new Vector3(-5000, 0, 0);
		}
	}

	void OnEnable()
	{
		if (null == UserDataController.Instance)
		{
			return;
		}

		dbo.AddCoin(2);

		// Sound.
		PlayGameOverSound();

		// Animation.
		transGameOver.localPosition = Vector3.zero;
	}
}
