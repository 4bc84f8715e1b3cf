/*
 * Keeps the coin total and the tool counts in PlayerPrefs, one integer per key, so every CoinDbo
 * instance reads and writes the same values. Tool buying goes through BuyTool, which matches the
 * key to its price, takes coins with ConsumeCoin and then raises the count with AddTool.
 * DailyCoinReward and ComboDays share the last_day and combo_day keys, and each writes the current
 * time on a new day, so whichever runs first that day makes the other see a zero-day gap.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 金币类.
/// </summary>
public class CoinDbo
{
	
	// 总积分
	public static string KEY_TOTAL_COIN = "total_coin";
	// 双倍积分卡
	public static string KEY_TOOL_DOUBLE = "num_double";
	// 时间增加卡
	public static string KEY_TOOL_STEP = "num_step";
	// 炸弹卡
	public static string KEY_TOOL_BOMB = "num_bomb";
	// 十字卡
	public static string KEY_TOOL_THUNDER = "num_thunder";
	// 气球卡（没有使用）
	public static string KEY_TOOL_BALLOON = "num_balloon";
	// 推土机
	public static string KEY_TOOL_BULLDOZER = "num_bulldozer";
	// 临时炸弹卡
	public static string KEY_TEMP_TOOL_BOMB = "num_temp_bomb";
	// 临时横抹卡
	public static string KEY_TEMP_TOOL_T = "num_temp_t";
	// 临时增加时间卡
	public static string KEY_TEMP_TOOL_STEP = "num_temp_step";

	// 临时十字卡
	public static string KEY_TEMP_TOOL_CROSS = "num_temp_cross";

	
	// 双倍卡的价格
	public static int PRICE_TOOL_DOUBLE = 50;
	// 增加时间的价格
	public static int PRICE_TOOL_STEP = 100;
	// 炸弹卡的价格
	public static int PRICE_TOOL_BOMB = 50;
	// 十字卡的价格
	public static int PRICE_TOOL_THUNDER = 100;
	// 气球卡的价格
	public static int PRICE_TOOL_BALLOON = 150;
	// 推土机卡的价格
	public static int PRICE_TOOL_BULLDOZER = 200;
	
	// 增加时间的价格
	public static int PRICE_TEMP_TOOL_STEP = 100;
	// 炸弹卡的价格
	public static int PRICE_TEMP_TOOL_BOMB = 150;
	// 横列消除卡
	public static int PRICE_TEMP_TOOL_T = 200;
	// 十字卡的价格
	public static int PRICE_TEMP_TOOL_CROSS = 200;
	
	// 上期推荐的道具，炸弹数量
	public static string PRICE_BOMB_NUM = "bomb_number";
	// 上期推荐的道具，十字数量
	public static string PRICE_CROSS_NUM = "cross_number";
	// 上期推荐的道具，彩色球数量
	public static string PRICE_COLOUR_NUM = "colour_number";
	// 上期推荐的道具，推土机球数量
	public static string PRICE_BULLDOZER_NUM = "bulldozer_number";
	
	
	// 道具效果映射
	public static Dictionary<string,BunEffect>  EffectSet = new Dictionary<string, BunEffect>{
		{KEY_TOOL_DOUBLE,BunEffect.Score},
		{KEY_TOOL_STEP,BunEffect.Step},
		{KEY_TOOL_BOMB,BunEffect.Bomb},
		{KEY_TOOL_THUNDER,BunEffect.Cross},
		{KEY_TOOL_BALLOON,BunEffect.Colour},
		{KEY_TOOL_BULLDOZER,BunEffect.Push},
			
	};
		
	
	public int GetToolNumByName(string toolName)
	{
		int tool = PlayerPrefs.GetInt(toolName,0);
		
		return tool;
	}
	
	
	// 获取拥有的道具的列表
	public ArrayList GetTool()
	{
		ArrayList result = new ArrayList();
		
		// Only the six permanent tools in EffectSet are checked, so temporary tool keys never
		// appear in the result.
		foreach(KeyValuePair<string,BunEffect> pair in EffectSet) {
		    
			
			int num = PlayerPrefs.GetInt(pair.Key,0);
			// Tools with a count of 0 or less are left out; each list entry holds the tool's name
			// and effect, but not its count.
			if(num > 0){
				EffectTool toolObje;
				toolObje = new EffectTool();
				
				toolObje.toolName = pair.Key;
				toolObje.Effect = pair.Value;
				
				result.Add(toolObje);
				Debug.Log("Tools:"+pair.Key+",Count:"+pair.Value);
			}
		}	
		
		return result;
	}	
	
	/// 增加积分
	public void AddCoin(int c)
	{
		int coin = PlayerPrefs.GetInt(KEY_TOTAL_COIN,0);
			
		// The new total is written only when coin+c is below int.MaxValue; otherwise the call
		// changes nothing.
		if(coin+c < int.MaxValue){
		
			PlayerPrefs.SetInt(KEY_TOTAL_COIN,coin+c);
	
		}
	}
	
	/// 消费积分
	public bool ConsumeCoin(int c)
	{
		
		int coin = PlayerPrefs.GetInt(KEY_TOTAL_COIN,0);
		
		// Coins are spent only when the whole amount is available: 120 coins with c = 50 leaves 70
		// and returns true, while 40 coins returns false and stores nothing.
		if(coin >= c){
			
			coin = coin - c;
			PlayerPrefs.SetInt(KEY_TOTAL_COIN,coin);
			return true;
		}
		else {
			return false;
		}
		
		
	}
	
	/// 获取积分
	public int CoinNum()
	{
		
		int coin = PlayerPrefs.GetInt(KEY_TOTAL_COIN,0);
		return coin;
	}
	
	
	/// 购买道具，扣除积分
	public bool BuyTool(string toolName,int num)
	{
		// Each branch calls ConsumeCoin only after its name matches, because && stops at the first
		// false. The price is charged once per call whatever num is; for example, with 120 coins
		// and num_bomb at 2, BuyTool(KEY_TOOL_BOMB, 1) leaves 70 coins and 3 bombs. When the name
		// matches but coins are short, none of the later names match, so the call ends with false.
		if(toolName.Equals(KEY_TOOL_DOUBLE) && ConsumeCoin(PRICE_TOOL_DOUBLE))
		{
			AddTool(toolName,num);
			return true;
		}
		else if(toolName.Equals(KEY_TOOL_STEP) && ConsumeCoin(PRICE_TOOL_STEP))
		{
			AddTool(toolName,num);
			return true;
		}
		else if(toolName.Equals(KEY_TOOL_BOMB) && ConsumeCoin(PRICE_TOOL_BOMB))
		{
			AddTool(toolName,num);
			return true;
		}
		else if(toolName.Equals(KEY_TOOL_THUNDER) && ConsumeCoin(PRICE_TOOL_THUNDER))
		{
			AddTool(toolName,num);
			return true;
		}
		else if(toolName.Equals(KEY_TOOL_BALLOON) && ConsumeCoin(PRICE_TOOL_BALLOON))
		{
			AddTool(toolName,num);
			return true;
		}else if(toolName.Equals(KEY_TOOL_BULLDOZER) && ConsumeCoin(PRICE_TOOL_BULLDOZER))
		{
			AddTool(toolName,num);
			return true;
		}else if(toolName.Equals(KEY_TEMP_TOOL_STEP) && ConsumeCoin(PRICE_TEMP_TOOL_STEP))
		{
			AddTool(toolName,num);
			return true;
		}else if(toolName.Equals(KEY_TEMP_TOOL_BOMB) && ConsumeCoin(PRICE_TEMP_TOOL_BOMB))
		{
			AddTool(toolName,num);
			return true;
		}else if(toolName.Equals(KEY_TEMP_TOOL_T) && ConsumeCoin(PRICE_TEMP_TOOL_T))
		{
			AddTool(toolName,num);
			return true;
		}
		else if(toolName.Equals(KEY_TEMP_TOOL_CROSS) && ConsumeCoin(PRICE_TEMP_TOOL_CROSS))
		{
			AddTool(toolName,num);
			return true;
		}
		else {
			return false;
		}
		
		
	}
	
	/// 消费道具，消费道具
	public bool ConsumeTool(string toolName,int num)
	{
		
		int tool = PlayerPrefs.GetInt(toolName,0);
		
		// The count is lowered only when at least num are held; otherwise the method returns false
		// and leaves the count unchanged.
		if(tool >= num){
			
			tool = tool - num;
			PlayerPrefs.SetInt(toolName,tool);
			return true;
		}
		else {
			return false;
		}
		
	}
	
	// 上一次使用时间缓存
	private string KEY_LAST_USE_DAY = "last_day";
	// 连续天数缓存
	private string KEY_COMBO_DAYS = "combo_day";
	
	/// <summary>
	/// 取得每日奖励，需要加上赢的奖励
	/// </summary>
	public int DailyCoinReward()
	{
		string lastUseDay = PlayerPrefs.GetString(KEY_LAST_USE_DAY,string.Empty);
		// When no day is stored yet, the first-use branch runs: it adds 10 coins and returns -1,
		// the same value as the already-claimed case.
		if (! lastUseDay.Equals(string.Empty))
		{	
			Debug.Log(lastUseDay);
			
			DateTime last = DateTime.Parse(lastUseDay);
			
			DateTime now = DateTime.Now;
			
			// 取得差异
			TimeSpan ts = now.Date.Subtract(last.Date); 
			
			int datediff = ts.Days;
			
			Debug.Log("DiFF:"+datediff);	
			
			// 如果一样不做考虑，// 已经领取每日奖励
			if(datediff == 0){
				return -1;
			}
			// 如果隔1天，为连续
			else if(datediff == 1){
				// 更新时间
				PlayerPrefs.SetString(KEY_LAST_USE_DAY,string.Empty+DateTime.Now);
				
				int comboDays = PlayerPrefs.GetInt(KEY_COMBO_DAYS,0);
				
				int days = PlayerPrefs.GetInt(KEY_COMBO_DAYS,0);
				
				int fetchNum = 0;
				// The reward is 10 coins per started block of five streak days: comboDays 3 gives
				// fetchNum 1 and 10 coins, 6 gives 2 and 20, and 0 gives 0.
				if(comboDays%5 == 0){ /*除以5余0*/
					
					fetchNum = comboDays/5;
					
				}else{
					fetchNum = comboDays/5+1;
				}
				
				if(days+fetchNum*10 < int.MaxValue){
			
					Debug.Log("Combo:"+fetchNum*10);
					PlayerPrefs.SetInt(KEY_COMBO_DAYS,days+fetchNum*10);
					AddCoin(fetchNum*10);
				}
				// This write replaces the one above, so the stored streak ends as comboDays+1; for
				// example, 3 becomes 4.
				if(comboDays+1 < int.MaxValue){
				
					Debug.Log("day Combo:"+(comboDays+1));
					PlayerPrefs.SetInt(KEY_COMBO_DAYS,comboDays+1);
				}
				
				
				return fetchNum*10;
			}
			// 过时，连续天数变为1，默认10枚绑钻
			else if(datediff > 1){
				
				Debug.Log("day Combo broken:");	
				
				// 更新时间
				PlayerPrefs.SetString(KEY_LAST_USE_DAY,string.Empty+DateTime.Now);
				// A gap of two or more days restarts the streak at 1 and pays a flat 10 coins.
				PlayerPrefs.SetInt(KEY_COMBO_DAYS,1);
				
				AddCoin(10);/*登陆奖励10金币*/
				return 10;
			}
		}
		else{
			// 第一次使用
			// 更新时间
			PlayerPrefs.SetString(KEY_LAST_USE_DAY,string.Empty+DateTime.Now);
			PlayerPrefs.SetInt(KEY_COMBO_DAYS,1);

			AddCoin(10);/*登陆奖励10金币*/
			return -1;
		}
		// This line is reached only for a negative gap, when the stored day is later than today.
		return -1;
		
	}
	
	/// <summary>
	/// 取得连续天数
	/// </summary>
	public int ComboDays()
	{
		string lastUseDay = PlayerPrefs.GetString(KEY_LAST_USE_DAY,string.Empty);
		if (! lastUseDay.Equals(string.Empty))
		{	
			Debug.Log(lastUseDay);
			
			DateTime last = DateTime.Parse(lastUseDay);
			
			DateTime now = DateTime.Now;
			
			// 取得差异
			TimeSpan ts = now.Date.Subtract(last.Date); 
			
			int datediff = ts.Days;
			
			Debug.Log("DiFF:"+datediff);	
			
			// 如果一样不做考虑
			if(datediff == 0){
				return 0;
			}
			
			
			// 如果隔1天，为连续（每5天一个循环）
			else if(datediff == 1){
				// 更新时间
				PlayerPrefs.SetString(KEY_LAST_USE_DAY,string.Empty+DateTime.Now);
							
				int days = PlayerPrefs.GetInt(KEY_COMBO_DAYS,0);
				// The counter cycles from 1 to 5 over consecutive days: stored 3 returns 4 on the
				// next day, while stored 4 returns 5 and resets the stored value to 0, so the
				// following day returns 1.
				if(days+1 >= 5){
					PlayerPrefs.SetInt(KEY_COMBO_DAYS,0);
					return 5;
				}else {
					PlayerPrefs.SetInt(KEY_COMBO_DAYS,days+1);	
					return days+1;
				}
				
			}
			// 隔了1天以上，连续天数变为1
			else if(datediff > 1){
				
				PlayerPrefs.SetString(KEY_LAST_USE_DAY,string.Empty+DateTime.Now);
				PlayerPrefs.SetInt(KEY_COMBO_DAYS,1);
				return 1;
			}
		}
		else{
			// 第一次使用
			// 更新时间
			PlayerPrefs.SetString(KEY_LAST_USE_DAY,string.Empty+DateTime.Now);
			PlayerPrefs.SetInt(KEY_COMBO_DAYS,1);
			return 1;
		}
		// As in DailyCoinReward, a stored day later than today lands here and returns 1 without
		// writing anything.
		return 1;
		
	}
	
	/// <summary>
	/// 增加道具
	/// </summary>
	private void AddTool(string toolName,int num)
	{
		int tool = PlayerPrefs.GetInt(toolName,0);
		if(tool+num < int.MaxValue){
			PlayerPrefs.SetInt(toolName,tool+num);
		}
		
	}
	
	
}
