/*
 * Shows a single-item purchase popup. OnBuyItemOpen records the pressed button, sets the price and
 * sprite for it, pauses play and turns on a shade that Update fades in. BuyItem later uses the
 * same recorded button to choose which tool to buy, then resumes play and hides the shade after
 * 0.2 s. Update also rewrites the coin label every frame from the stored total.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 道具购买弹出窗口.
/// </summary>
public class BuyItemDialog : MonoBehaviour
{
	public UILabel TotalCoin;	/*总共有多少个金币*/
	public UILabel Price;	/*价格*/
	public UISlicedSprite Item;	/*购买的道具*/
	public GameObject panelBuyItem;
	
	public UISprite shadeBackGround;
	
	/// <summary>
	/// Set only by OnBuyItemOpen; BuyItem buys nothing while this is null or its name matches none
	/// of Button_Add1 to Button_Add4.
	/// </summary>
	private GameObject caller;	/*道具点击传入的名字*/
	
	private int currentLevel = 0;	/*记录关卡的难度级别*/
	
	private CoinDbo dbo = new CoinDbo();	
	private string ItemName1 = "bomb_move";
	


	
	private float shadeAlpha = 0f;
	
	void Start ()
	{	
		currentLevel = LoadingController.gameStatus.currentLevel+1;
		
	}
	
	void Update ()
	{
		TotalCoin.text = string.Empty+dbo.CoinNum();
		
		if (shadeBackGround.enabled && shadeAlpha <= 78.431f / 100f) { // 透明度
			shadeAlpha += 0.02f;
			shadeBackGround.alpha = shadeAlpha;
		}

	}
	
	public void OnBuyItemOpen(GameObject go) {
		Debug.Log (go.name);
		caller = go;
		if(caller != null){
			// These button names must match the ones checked in BuyItem, or the popup shows one
			// price and buys another tool, or none.
			if(caller.name.Equals("Button_Add1")){
				// 设置价格
				Price.text = string.Empty+CoinDbo.PRICE_TOOL_BOMB;
				
				Item.spriteName = "bomb_move";
				
			}			

			if(caller.name.Equals("Button_Add2")){
				// 设置价格
				Price.text = string.Empty+CoinDbo.PRICE_TOOL_THUNDER;
				Item.spriteName = "cross_move";
			}

			if(caller.name.Equals("Button_Add3")){
				// 设置价格
				Price.text = string.Empty+CoinDbo.PRICE_TOOL_BALLOON;
				Item.spriteName = "colour_green";
			}
			
			if(caller.name.Equals("Button_Add4")){
				// 设置价格
				Price.text = string.Empty+CoinDbo.PRICE_TOOL_BULLDOZER;
				Item.spriteName = "push_move";
			}
			
			
		}	
		LoadingController.gameStatus.playStatus = PlayStatus.Pause;
		
		shadeBackGround.enabled = true;
	}
	
	/// <summary>
	/// 购买道具.
	/// </summary>
	public void BuyItem() {
		
		
		if(caller != null){
			if(caller.name.Equals("Button_Add1")){
				ShopItemAdd1();
			}			
			if(caller.name.Equals("Button_Add2")){
				ShopItemAdd2();
			}	
			if(caller.name.Equals("Button_Add3")){
				ShopItemAdd3();
			}
				
			if(caller.name.Equals("Button_Add4")){
				ShopItemAdd4();
			}
		}
		// 设置游戏状态
		LoadingController.gameStatus.playStatus = PlayStatus.Play;
		
		StartCoroutine(setShadeBackGround());
	}
	
	/// 购买道具1
	public void ShopItemAdd1() {
		// Coins are checked here and again inside BuyTool by ConsumeCoin; with 40 coins and a bomb
		// price of 50, nothing is bought and no coins are taken.
		if (dbo.CoinNum() >=  CoinDbo.PRICE_TOOL_BOMB)
		{
			dbo.BuyTool(CoinDbo.KEY_TOOL_BOMB,1);

		}
	}
	/// 购买道具2
	public void ShopItemAdd2() {

		if (dbo.CoinNum () >= CoinDbo.PRICE_TOOL_THUNDER) {
			dbo.BuyTool (CoinDbo.KEY_TOOL_THUNDER, 1);
		}
	}
	/// 购买道具3 
	public void ShopItemAdd3() {
		if (dbo.CoinNum () >= CoinDbo.PRICE_TOOL_BALLOON) {
			dbo.BuyTool (CoinDbo.KEY_TOOL_BALLOON, 1);
		}
	}
	
	/// 购买道具4
	public void ShopItemAdd4() {
		if (dbo.CoinNum () >= CoinDbo.PRICE_TOOL_BULLDOZER) {
			dbo.BuyTool (CoinDbo.KEY_TOOL_BULLDOZER, 1);
		}
	}
	
	
	
	public void MsgGotoShop(GameObject go) 
	{
		Debug.Log(">>"+go.name);

	}
	
	// 关闭按钮
	private void CloseButton() {
		// Runs the same hide-and-resume steps as the end of BuyItem, without buying anything.
		panelBuyItem.transform.localPosition = new Vector3(0,2500,831);
	
		// 设置游戏状态
		LoadingController.gameStatus.playStatus = PlayStatus.Play;
		StartCoroutine(setShadeBackGround());
	
	}
	
	public IEnumerator setShadeBackGround(){
		yield return new WaitForSeconds(0.2f);
		shadeBackGround.enabled = false;
		
	}
	
	
	
}
