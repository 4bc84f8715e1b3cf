/*
 * Drives the coin purchase popup: showing it pauses play and enables a dimming shade that Update
 * fades in, and every close or purchase path moves the panel to the hidden position and resumes
 * play. Purchases are handed to the Android activity through getIntegral, and the granted amount
 * comes back as text to GetIntegral, which adds it to the stored total in CoinDbo and refreshes
 * both coin labels. The shade is turned off 0.2 s later by the setShadeBackGround coroutine, which
 * the close2 and purchase paths start.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 金币购买弹出窗口.
/// </summary>
public class BuyCoinDialog : MonoBehaviour
{
		public GameObject panelBuyCoin;	
		public GameObject panelBuyItem;
		public GameObject panelBuyBomb;
		public UILabel TotalCoin;	/*总共有多少个金币*/
	
		public UILabel TotalCoinBar;
		
		public UISprite shadeBackGround;
		private float shadeAlpha = 0f;
	
	// 金币点数
	// 付费模式1
	private string INTEGRAL1 = "payMode1";
	// 付费模式2
	private string INTEGRAL2 = "payMode2";
	// 付费模式3
	private string INTEGRAL3 = "payMode3"; 

	// 数据管理
	private CoinDbo dbo = new CoinDbo();
	

	void Start ()
	{	
		
	}
	
	void Update ()
	{
		// Alpha grows by 0.02 per frame; starting from 0, the check still passes at 0.78 and the
		// last step reaches 0.80, so the fade takes 40 frames. shadeAlpha is not reset when the
		// shade is hidden, so later showings start at the value already reached.
		if (shadeBackGround.enabled && shadeAlpha <= 78.431f / 100f) { // 透明度
			shadeAlpha += 0.02f;
			shadeBackGround.alpha = shadeAlpha;
		}
	}
	
	
	public void OnBuyCoinShow() {
		
		LoadingController.gameStatus.playStatus = PlayStatus.Pause;
		
		shadeBackGround.enabled = true;
	}
	
	public void OnBuyCoinShowed() {}
	
	/// 购买金币页面点击关闭按钮
	public void BuyCoinClose()
	{
		// 移动后的位置2，展示不可见的状态
		panelBuyCoin.transform.localPosition = new Vector3(0,2500,831);
	
		// 设置游戏状态
		LoadingController.gameStatus.playStatus = PlayStatus.Play;
		
	}
	
	/// 购买金币页面点击关闭按钮
	public void BuyCoinClose2()
	{
		// 移动后的位置2，展示不可见的状态
		panelBuyCoin.transform.localPosition = new Vector3(0,2500,831);
	
		// 设置游戏状态
		LoadingController.gameStatus.playStatus = PlayStatus.Play;
		
		StartCoroutine(setShadeBackGround());
		
	}
	
	
	public void BuyBombClose(){
		panelBuyBomb.transform.localPosition = new Vector3(0,2500,831);
		
		Animation anim = panelBuyCoin.GetComponent<Animation>();
		anim.Play("ShowDialogBuycoins");
	}
	
	/// 购买金币1
	public void BuyCoins1()
	{
		// 移动后的位置2，展示不可见的状态
		panelBuyCoin.transform.localPosition = new Vector3(0,2500,831);
				
		getIntegral(INTEGRAL1); /*购买金币1*/
		
		// 设置游戏状态
		LoadingController.gameStatus.playStatus = PlayStatus.Play;
		
		StartCoroutine(setShadeBackGround());
	}
	/// 购买金币2
	public void BuyCoins2()
	{
		// 移动后的位置2，展示不可见的状态
		panelBuyCoin.transform.localPosition = new Vector3(0,2500,831);
		
		getIntegral(INTEGRAL2);
			
		// 设置游戏状态
		LoadingController.gameStatus.playStatus = PlayStatus.Play;
		
		StartCoroutine(setShadeBackGround());
	}
	/// 购买金币3 
	public void BuyCoins3()
	{
		// 移动后的位置2，展示不可见的状态
		panelBuyCoin.transform.localPosition = new Vector3(0,2500,831);
		panelBuyBomb.transform.localPosition = new Vector3(0,2500,831);
		
		getIntegral(INTEGRAL3);
		
		// 设置游戏状态
		LoadingController.gameStatus.playStatus = PlayStatus.Play;
		
		StartCoroutine(setShadeBackGround());
	}
	

	/// <summary>
	/// Calls the Java method named by the pay-mode string on the current Unity Android activity,
	/// with an empty string argument. Nothing is returned here; coins are added only when
	/// GetIntegral is called.
	/// </summary>
	public void getIntegral(string name){
		// 实例化本地类
		AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		// 当前实例
		AndroidJavaObject jo=jc.GetStatic<AndroidJavaObject>("currentActivity");
		// 发送消息
		jo.Call(name,string.Empty); /*调用购买积分*/
	
	}
	
	
	/// <summary>
	/// 购买之后点击购买增加积分回调.
	/// </summary>
	/// <param name='integral'>
	/// 积分.
	/// </param>
	public void GetIntegral (string integral)
	{
		
		
		
		// int.Parse throws on text that is not a whole number, and then neither the stored total
		// nor the labels change.
		dbo.AddCoin(int.Parse(integral));
		
		// 点击确认按钮保存钱
		TotalCoin.text = dbo.CoinNum().ToString();
		
		TotalCoinBar.text = dbo.CoinNum().ToString();
	
		
	}
	
	public IEnumerator setShadeBackGround(){
		yield return new WaitForSeconds(0.2f);
		shadeBackGround.enabled = false;
		
	}
	
}
