/*
 * Drives four item slots in a bottom shop bar and redraws them every frame from the player's
 * level, tool counts and coin balance. Start hides every widget in all four slots. Update then
 * computes the level and calls cornerButtonInit, which puts each slot into one of four states. A
 * slot is locked when the level has not passed its limit, shows a count when the player owns the
 * tool, and otherwise shows an add button or a buy-coin prompt depending on whether the coins
 * cover the price. Nothing is cached: CoinDbo and LoadingController.gameStatus are read again on
 * each frame.
 */
using UnityEngine;

public class BottomShopLogic : MonoBehaviour {
	public UILabel ItemPrice1;
	public UILabel ItemPrice2;
	public UILabel ItemPrice3;
	public UILabel ItemPrice4;
	
	public UISprite ItemNum1;
	public UISprite ItemNum2;
	public UISprite ItemNum3;
	public UISprite ItemNum4;
	
	public UISprite Lock1;
	public UISprite Lock2;
	public UISprite Lock3;
	public UISprite Lock4;
	
	public GameObject Add1;
	public GameObject Add2;
	public GameObject Add3;
	public GameObject Add4;
	
	public GameObject BuyCoin1;
	public GameObject BuyCoin2;
	public GameObject BuyCoin3;
	public GameObject BuyCoin4;
	
	/// <summary>
	/// Unlock thresholds per slot. A slot opens only when currentLevel is strictly greater, so slot
	/// 1 with limit 7 opens at currentLevel 8. They are static, so a change applies to every
	/// instance.
	/// </summary>
	public static int ItemLimit1=7;
	public static int ItemLimit2=11;
	public static int ItemLimit3=13;
	public static int ItemLimit4=15;
	
	/// <summary>
	/// One more than the stored level index, rewritten in Update just before cornerButtonInit reads
	/// it.
	/// </summary>
	private int currentLevel;
	private CoinDbo dbo=new CoinDbo();
	/// <summary>
	/// Starts every slot fully hidden. The first Update turns on whichever widgets match each
	/// slot's state.
	/// </summary>
	void Start () {
		Lock1.gameObject.SetActive(false);
		Lock2.gameObject.SetActive(false);
		Lock3.gameObject.SetActive(false);
		Lock4.gameObject.SetActive(false);
		
		BuyCoin1.SetActive(false);
		BuyCoin2.SetActive(false);
		BuyCoin3.SetActive(false);
		BuyCoin4.SetActive(false);
		
		// GetComponent looks on Add1 itself, so this hides Add1. It also requires Add1 to carry a
		// UIButtonPlayAnimation.
		Add1.GetComponent<UIButtonPlayAnimation>().transform.gameObject.SetActive(false);
		Add2.GetComponent<UIButtonPlayAnimation>().transform.gameObject.SetActive(false);
		Add3.GetComponent<UIButtonPlayAnimation>().transform.gameObject.SetActive(false);
		Add4.GetComponent<UIButtonPlayAnimation>().transform.gameObject.SetActive(false);
		
		ItemPrice1.gameObject.SetActive(false);
		ItemPrice2.gameObject.SetActive(false);
		ItemPrice3.gameObject.SetActive(false);
		ItemPrice4.gameObject.SetActive(false);

		ItemNum1.gameObject.SetActive(false);
		ItemNum2.gameObject.SetActive(false);
		ItemNum3.gameObject.SetActive(false);
		ItemNum4.gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
		// The stored level is shifted up by one before comparing with the limits. A stored 7 gives
		// 8, which already passes ItemLimit1.
		currentLevel=LoadingController.gameStatus.currentLevel+1;
		cornerButtonInit();
		
	}
	
	/// <summary>
	/// Evaluates each of the four slots in the same way, each with its own tool key, price and
	/// limit.
	/// </summary>
	public void cornerButtonInit(){
		if(currentLevel>ItemLimit1){
			// The player has none of this tool, so the count widgets are hidden and either Add or
			// BuyCoin is shown.
			if(dbo.GetToolNumByName(CoinDbo.KEY_TOOL_BOMB)==0){
				ItemPrice1.gameObject.SetActive(false);
				ItemNum1.gameObject.SetActive(false);
				Lock1.gameObject.SetActive(false);
				// Example: with 50 coins and a higher price, the add button is hidden and the
				// buy-coin prompt is shown instead.
				if(dbo.CoinNum()<CoinDbo.PRICE_TOOL_BOMB){
					Add1.transform.gameObject.SetActive(false);
					BuyCoin1.SetActive(true);
				}
				else if(dbo.CoinNum()>=CoinDbo.PRICE_TOOL_BOMB){
					Add1.transform.gameObject.SetActive(true);
					Add1.GetComponent<UIButtonPlayAnimation>().transform.gameObject.SetActive(true);
					BuyCoin1.SetActive(false);
				}
			}
			else{
				// Owned state: the count is written into the ItemPrice label, so that label shows
				// the quantity held rather than a price.
				Add1.SetActive(false);
				BuyCoin1.SetActive(false);
				Lock1.gameObject.SetActive(false);
				ItemPrice1.gameObject.SetActive(true);
				ItemNum1.gameObject.SetActive(true);
				// Concatenating with string.Empty converts the integer count to its text.
				ItemPrice1.text=string.Empty+dbo.GetToolNumByName(CoinDbo.KEY_TOOL_BOMB);
			}
		}
		else{
			// Only the lock is switched on; the other widgets in this slot are left in whatever
			// state they already had.
			Lock1.gameObject.SetActive(true);
		}
		
		// Same pattern for the thunder tool, which unlocks once currentLevel exceeds 11.
		if(currentLevel>ItemLimit2){
			if(dbo.GetToolNumByName(CoinDbo.KEY_TOOL_THUNDER)==0){
				ItemPrice2.gameObject.SetActive(false);
				ItemNum2.gameObject.SetActive(false);
				Lock2.gameObject.SetActive(false);
				if(dbo.CoinNum()<CoinDbo.PRICE_TOOL_THUNDER){
					Add2.transform.gameObject.SetActive(false);
					BuyCoin2.SetActive(true);
				}
				else if(dbo.CoinNum()>=CoinDbo.PRICE_TOOL_THUNDER){
					Add2.transform.gameObject.SetActive(true);
					Add2.GetComponent<UIButtonPlayAnimation>().transform.gameObject.SetActive(true);
					BuyCoin2.SetActive(false);
				}
			}
			else{
				Add2.SetActive(false);
				BuyCoin2.SetActive(false);
				Lock2.gameObject.SetActive(false);
				ItemPrice2.gameObject.SetActive(true);
				ItemNum2.gameObject.SetActive(true);
				ItemPrice2.text=string.Empty+dbo.GetToolNumByName(CoinDbo.KEY_TOOL_THUNDER);
			}
		}
		else{
			Lock2.gameObject.SetActive(true);
		}
		
		// Same pattern for the balloon tool, which unlocks once currentLevel exceeds 13.
		if(currentLevel>ItemLimit3){
			if(dbo.GetToolNumByName(CoinDbo.KEY_TOOL_BALLOON)==0){
				ItemPrice3.gameObject.SetActive(false);
				ItemNum3.gameObject.SetActive(false);
				Lock3.gameObject.SetActive(false);
				if(dbo.CoinNum()<CoinDbo.PRICE_TOOL_BALLOON){
					Add3.transform.gameObject.SetActive(false);
					BuyCoin3.SetActive(true);
				}
				else if(dbo.CoinNum()>=CoinDbo.PRICE_TOOL_BALLOON){
					Add3.transform.gameObject.SetActive(true);
					Add3.GetComponent<UIButtonPlayAnimation>().transform.gameObject.SetActive(true);
					BuyCoin3.SetActive(false);
				}
			}
			else{
				Add3.SetActive(false);
				BuyCoin3.SetActive(false);
				Lock3.gameObject.SetActive(false);
				ItemPrice3.gameObject.SetActive(true);
				ItemNum3.gameObject.SetActive(true);
				ItemPrice3.text=string.Empty+dbo.GetToolNumByName(CoinDbo.KEY_TOOL_BALLOON);
			}
		}
		else{
			Lock3.gameObject.SetActive(true);
		}
		
		// Same pattern for the bulldozer tool, which unlocks once currentLevel exceeds 15.
		if(currentLevel>ItemLimit4){
			if(dbo.GetToolNumByName(CoinDbo.KEY_TOOL_BULLDOZER)==0){
				ItemPrice4.gameObject.SetActive(false);
				ItemNum4.gameObject.SetActive(false);
				Lock4.gameObject.SetActive(false);
				if(dbo.CoinNum()<CoinDbo.PRICE_TOOL_BULLDOZER){
					Add4.transform.gameObject.SetActive(false);
					BuyCoin4.SetActive(true);
				}
				else if(dbo.CoinNum()>=CoinDbo.PRICE_TOOL_BULLDOZER){
					Add4.transform.gameObject.SetActive(true);
					Add4.GetComponent<UIButtonPlayAnimation>().transform.gameObject.SetActive(true);
					BuyCoin4.SetActive(false);
				}
			}
			else{
				Add4.SetActive(false);
				BuyCoin4.SetActive(false);
				Lock4.gameObject.SetActive(false);
				ItemPrice4.gameObject.SetActive(true);
				ItemNum4.gameObject.SetActive(true);
				ItemPrice4.text=string.Empty+dbo.GetToolNumByName(CoinDbo.KEY_TOOL_BULLDOZER);
			}
		}
		else{
			Lock4.gameObject.SetActive(true);
		}
	}
}
