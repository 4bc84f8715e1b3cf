/*
 * Pre-game item shop for a chosen level. MsgGotoShop must run first: it stores the level button,
 * copies the coin count into a local tally, resets the three item slots and, from the level number
 * in the button name, unlocks slots and re-selects those remembered in PlayerPrefs. SelectItem1 to
 * SelectItem3 toggle a slot, deducting or refunding its price on the local tally only.
 * MsgGotoPlayGame turns each selected slot into one BuyTool call before loading the game scene,
 * and GetIntegral receives coins from the Android side.
 */
using UnityEngine;
using System.Collections;

public class DialogShop : MonoBehaviour 
{
	public UISlicedSprite LockItem1;
	public UISlicedSprite LockItem2;
	public UISlicedSprite LockItem3;
	public UILabel TotalCoin;
	public UILabel TotalCoinBar;

	public int clickedLevel;

	/// <summary>
	/// Zero-based level index, set to the button's level number minus one and compared against the
	/// ItemLimit values.
	/// </summary>
	private int currentLevel = 1;
	/// <summary>
	/// A slot unlocks when the level index is strictly greater than its limit: -1 opens slot 1 from
	/// index 0, slot 2 needs index 7 (level 8), slot 3 needs index 11 (level 12).
	/// </summary>
	private int ItemLimit1 = -1;
	private int ItemLimit2 = 6;
	private int ItemLimit3 = 10;

	/// <summary>
	/// Coins shown in the shop; prices are taken from this copy while selecting, and it is reloaded
	/// from the coin store on each MsgGotoShop.
	/// </summary>
	private int currentCoin = 0;

	private int Price1 = 100;
	private int Price2 = 150;
	private int Price3 = 200;

	private string price1 = "false";
	private string price2 = "false";
	private string price3 = "false";

	/// <summary>
	/// Values written under the item_state keys; GetItemState treats any value other than 0 as
	/// selected and a missing key as unselected.
	/// </summary>
	private int ItemSelectedState = 1;
	private int ItemNonselectState = 0;

	private string ItemSelectState1 = "item_state_1";
	private string ItemSelectState2 = "item_state_2";
	private string ItemSelectState3 = "item_state_3";

	/// <summary>
	/// 1 when the matching slot is selected in this opening, else 0; MsgGotoPlayGame buys one tool
	/// for each nonzero flag.
	/// </summary>
	private int num1 = 0;
	private int num2 = 0;
	private int num3 = 0;
	

	private CoinDbo dbo = new CoinDbo();

	public GameObject panelBuyBomb;
	private GameObject goBtn;
	private string lockSprite;
	
	// Use this for initialization
	void Awake()
	{

	}

	void Start () 
	{
		price1 = PlayerPrefs.GetString("price1","false");
		price2 = PlayerPrefs.GetString("price2","false");
		price3 = PlayerPrefs.GetString("price3","false");
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	

	public void SelectItem1()
	{
		// Only the empty and selected sprites react, so a slot still showing the locked sprite
		// ignores the click. Example: with 120 coins and Price1 100 the slot is selected and 20
		// remain; a second click refunds back to 120.
		if (LockItem1.spriteName.Equals("bun_empty")) {
			if(currentCoin - Price1 >=0){
			LockItem1.spriteName = "nike_logo";
			LockItem1.transform.localScale = new Vector3(42.00871f, 41.47695f, 1);
			currentCoin = currentCoin - Price1;
			TotalCoin.text = ""+currentCoin;
			num1 = 1;
				SetItemState(ItemSelectState1, true);
			}else{
				Animation panelBuyBombAnimation = panelBuyBomb.GetComponent<Animation>();
				panelBuyBombAnimation.Play("ShowDialogBuycoins");
			}
		}else if(LockItem1.spriteName.Equals("nike_logo")){
			// Deselecting refunds the price and clears the remembered selection, so the slot is
			// not re-selected on the next opening.
			currentCoin = currentCoin + Price1;
			TotalCoin.text = ""+currentCoin;
			num1 = 0;
			LockItem1.spriteName = "bun_empty";
			SetItemState(ItemSelectState1, false);
		}
	}

	public void SelectItem2()
	{
		if (LockItem2.spriteName.Equals("bun_empty")) {
			// Example: 120 coins against Price2 150 gives -30, so the buy-coins dialog opens.
			if(currentCoin - Price2 >=0){
			LockItem2.spriteName = "nike_logo";
			LockItem2.transform.localScale = new Vector3(42.00871f, 41.47695f, 1);
			currentCoin = currentCoin - Price2;
			TotalCoin.text = ""+currentCoin;
			num2= 1;
				SetItemState(ItemSelectState2, true);
			}else{
				Animation panelBuyBombAnimation = panelBuyBomb.GetComponent<Animation>();
				panelBuyBombAnimation.Play("ShowDialogBuycoins");
			}
		}else if(LockItem2.spriteName.Equals("nike_logo")){
			currentCoin = currentCoin + Price2;
			TotalCoin.text = ""+currentCoin;
			num2 = 0;
			LockItem2.spriteName = "bun_empty";
			SetItemState(ItemSelectState2, false);
		}
	}

	public void SelectItem3()
	{
		if (LockItem3.spriteName.Equals("bun_empty")) {
			if(currentCoin - Price3 >= 0){
			LockItem3.spriteName = "nike_logo";
			LockItem3.transform.localScale = new Vector3(42.00871f, 41.47695f, 1);
			currentCoin = currentCoin - Price3;
			TotalCoin.text = ""+currentCoin;
			num3 = 1;
				SetItemState(ItemSelectState3, true);
			}else{
				Animation panelBuyBombAnimation = panelBuyBomb.GetComponent<Animation>();
				panelBuyBombAnimation.Play("ShowDialogBuycoins");
			}
		}else if(LockItem3.spriteName.Equals("nike_logo")){
			currentCoin = currentCoin + Price3;
			TotalCoin.text = ""+currentCoin;
			num3 = 0;
			LockItem3.spriteName = "bun_empty";
			SetItemState(ItemSelectState3, false);
		}
	}

	public void MsgGotoShop(GameObject btn)
	{
		goBtn = btn;
		currentCoin = dbo.CoinNum();
		TotalCoin.text = dbo.CoinNum().ToString();
		// Each opening starts from the locked items of the scene with nothing chosen, as the coins do.
		lockSprite = lockSprite ?? LockItem3.spriteName;
		// lockSprite is taken from slot 3 on the first call, while it still shows the scene's
		// locked sprite, and reused on later openings.
		LockItem1.spriteName = LockItem2.spriteName = LockItem3.spriteName = lockSprite;
		num1 = num2 = num3 = 0;

		// The level number follows the prefix: level_btn_8 gives 8, so currentLevel becomes 7. A
		// button named level_btn_no stops here with every slot locked and nothing selected.
		string strlevel = goBtn.name.Replace("level_btn_","");
		Debug.Log("btn:" + btn.name + ",Level:" + strlevel);
		if (strlevel.Equals("no"))
		{
			return;
		}
		
		currentLevel = NgConvert.ToInt(strlevel,0) - 1;
		InitItemState(currentLevel);
	}
	
	public void MsgGotoPlayGame()
	{
		// Each selected slot buys one tool of its kind; the shop's currentCoin tally itself is not
		// written to the coin store here.
		if (num1 > 0) {
				dbo.BuyTool(CoinDbo.KEY_TEMP_TOOL_STEP, 1);
		}
		if (num2 > 0) {
				dbo.BuyTool(CoinDbo.KEY_TEMP_TOOL_BOMB, 1);
		}
		if (num3 > 0) {
				dbo.BuyTool(CoinDbo.KEY_TEMP_TOOL_CROSS, 1);
		}
		gotoplayGame();
	}
	
	public void gotoplayGame()
	{
		// The game starts only when the level button's background uses one of the four points_box
		// sprites; any other background makes this call do nothing.
		UISprite sprite = goBtn.transform.Find("image_level_bg").GetComponent<UISprite>();
		if (sprite.spriteName == "points_box" || sprite.spriteName == "points_box_blue"
		    || sprite.spriteName == "points_box_green" ||  sprite.spriteName == "points_box_red") {
			StartCoroutine(GotoPlayGame(currentLevel));
		}
	}
	
	public IEnumerator GotoPlayGame(int index)
	{
		// After 0.1 s, clickedLevel and the zero-based index are handed over through
		// LoadingController's static fields before the scene loads.
		yield return new WaitForSeconds(0.1f);
		LoadingController.paramInt = clickedLevel;
		LoadingController.gameStatus.currentLevel = index;
		LoadingController.targetSceneName = "EasyClixClassic";
		Application.LoadLevel("EasyClixClassic");
	}
	
	/// <summary>
	/// Runs after the slots were reset to locked. Each slot whose limit is passed becomes empty,
	/// and if PlayerPrefs remembers it as selected and the tally covers its price, it is selected
	/// and paid for again. Slots go 1, 2, 3 in order, so with 220 coins and all remembered at level
	/// 12, slot 1 takes 100 and the remaining 120 covers neither slot 2 nor 3; those keep their
	/// remembered flag.
	/// </summary>
	public void InitItemState(int index)
	{
		Debug.Log("Index:"+index);
		if(index > ItemLimit1)
		{
			LockItem1.spriteName = "bun_empty";
		}
		if (index > ItemLimit1 && GetItemState(ItemSelectState1) && LockItem1.spriteName.Equals("bun_empty")) {
			if(currentCoin - Price1 >= 0){
			LockItem1.spriteName = "nike_logo";
			LockItem1.transform.localScale = new Vector3(42.00871f, 41.47695f, 1);
			currentCoin = currentCoin - Price1;
			TotalCoin.text = ""+currentCoin;
			num1 = 1;
				SetItemState(ItemSelectState1, true);
			}
		}

		if(currentLevel > ItemLimit2)
		{
			LockItem2.spriteName = "bun_empty";
		}
		if (currentLevel > ItemLimit2 && GetItemState(ItemSelectState2) && LockItem2.spriteName.Equals("bun_empty")) {
			if(currentCoin - Price2 >= 0){
			LockItem2.spriteName = "nike_logo";
			LockItem2.transform.localScale = new Vector3(42.00871f, 41.47695f, 1);
			currentCoin = currentCoin - Price2;
			TotalCoin.text = ""+currentCoin;
			num2= 1;
				SetItemState(ItemSelectState2, true);
			}
		}

		if(currentLevel > ItemLimit3)
		{
			LockItem3.spriteName = "bun_empty";
		}
		if (currentLevel > ItemLimit3 && GetItemState(ItemSelectState3) && LockItem3.spriteName.Equals("bun_empty")) {
			if(currentCoin - Price3 >= 0){
			LockItem3.spriteName = "nike_logo";
			LockItem3.transform.localScale = new Vector3(42.00871f, 41.47695f, 1);
			currentCoin = currentCoin - Price3;
			TotalCoin.text = ""+currentCoin;
			num3 = 1;
				SetItemState(ItemSelectState3, true);
			}
		}
	}
	
	public void SetItemState(string itemName, bool isSelected)
	{
		if (isSelected)
		{
			PlayerPrefs.SetInt(itemName, ItemSelectedState);
		}
		else
		{
			PlayerPrefs.SetInt(itemName, ItemNonselectState);
		}
	}
	
	public bool GetItemState(string itemName)
	{
		int stat = PlayerPrefs.GetInt(itemName, 0);
		if (stat == ItemNonselectState)
		{
			return false;
		}
		return true;
	}

	public void getIntegral(string name)
	{ 
		// Calls showIntegralWall with an empty string on the Unity player's current Android
		// activity.
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");  
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"); 
		jo.Call("showIntegralWall","");
	}
	
	/* 这个函数主要被android调用 */
	public void GetIntegral(string integral)
	{ 
		// Expects a whole number in the string; int.Parse throws FormatException otherwise, before
		// any coins are added. The shop's currentCoin tally is not updated here and is reloaded on
		// the next MsgGotoShop.
		dbo.AddCoin(int.Parse(integral)); 
		TotalCoin.text = dbo.CoinNum().ToString();
		TotalCoinBar.text = dbo.CoinNum().ToString();
	}
}
