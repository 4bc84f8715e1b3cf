/*
 * Grants a daily reward when the object starts. A positive combo-day count plays the dialog
 * animation; days 1 to 4 light sures[days-1] and add 5 × days coins (day 3 gives 15), and day 5
 * swaps the box sprite and adds Random.Range(0,50), so 0 to 49 coins.
 */
using UnityEngine;

public class DialogDailyRewardScript : MonoBehaviour {
	public UISprite[] sures;
	public UISprite box;
	private CoinDbo dbo = new CoinDbo();

	// Use this for initialization
	void Awake()
	{

	}

	void Start () 
	{
		int days = dbo.ComboDays();
		if (days > 0)
		{
			gameObject.GetComponent<Animation>().Play("ShowDialogs");
			switch(days){
			case 1:
				sures[0].gameObject.SetActive(true);
				dbo.AddCoin(5);
				break;
			case 2:
				sures[1].gameObject.SetActive(true);
				dbo.AddCoin(10);
				break;
			case 3:
				sures[2].gameObject.SetActive(true);
				dbo.AddCoin(15);
				break;
			case 4:
				sures[3].gameObject.SetActive(true);
				dbo.AddCoin(20);
				break;
			case 5:
				box.spriteName = "day5_bg2";
				int randomCoin = Random.Range(0,50);
				dbo.AddCoin(randomCoin);
				break;
			}
		}
	}
	// Update is called once per frame
	void Update () {
	}
}
