/*
 * Each frame reads mouse button 0 and raycasts through the game camera against the layers it
 * renders. A press on a shop item the player owns, judged by CoinDbo's tool count, starts a drag
 * and sets LoadingController.isDragProp. Any other press on a bun sends OnBunDown. While the
 * button is held, the bun under the pointer gets OnTouchEvent with phase down, and a bun the
 * pointer has left gets OnTouchEnd. Release sends phase end, or ends the effect group when no bun
 * is hit, and then clears the drag state.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 触摸输入：点击方块发OnBunDown；从底部商店拖拽拥有的道具到方块上发OnTouchEvent.
/// </summary>
public class GuiDrag : MonoBehaviour
{
	public const string TOUCH_PHASE = "phase";
	public const string TOUCH_LAYER_NAME = "layerName";
	public const string TOUCH_LAYER_ID = "layerId";

	public const string PHASE_START = "start";
	public const string PHASE_DOWN = "down";
	public const string PHASE_END = "end";

	// 底部商店的四个道具
	public const string SHOP_ITEM_1 = "ShopItem1";
	public const string SHOP_ITEM_2 = "ShopItem2";
	public const string SHOP_ITEM_3 = "ShopItem3";
	public const string SHOP_ITEM_4 = "ShopItem4";

	// 拖拽的道具名
	private string dragName = null;
	/// <summary>
	/// The bun that got the last down event, so that it can be sent OnTouchEnd once the pointer
	/// moves off it.
	/// </summary>
	private SpriteBun lastBun = null;
	private CoinDbo dbo = new CoinDbo();

	void Update()
	{
		if (Input.GetMouseButtonDown(0)) {
			GameObject hitObject = HitObject();
			if (hitObject == null) {
				return;
			}
			string toolKey = ToolKey(hitObject.name);
			// A shop item with zero tools falls through to the SpriteBun check below instead of
			// starting a drag.
			if (toolKey != null && dbo.GetToolNumByName(toolKey) > 0) {
				dragName = hitObject.name;
				lastBun = null;
				LoadingController.isDragProp = true;
				return;
			}
			SpriteBun bun = hitObject.GetComponent<SpriteBun>();
			if (bun != null) {
				bun.OnBunDown(Touch(PHASE_START, null, 1));
			}
		} else if (dragName != null && Input.GetMouseButton(0)) {
			SpriteBun bun = BunUnderPointer();
			if (lastBun != null && lastBun != bun) {
				lastBun.OnTouchEnd();
			}
			lastBun = bun;
			if (bun != null) {
				bun.OnTouchEvent(Touch(PHASE_DOWN, dragName, 2));
			}
		} else if (dragName != null && Input.GetMouseButtonUp(0)) {
			SpriteBun bun = BunUnderPointer();
			if (lastBun != null && lastBun != bun) {
				lastBun.OnTouchEnd();
			}
			if (bun != null) {
				bun.OnTouchEvent(Touch(PHASE_END, dragName, 2));
			} else {
				BunTableController.Instance.endEffectGroup();
			}
			dragName = null;
			lastBun = null;
			LoadingController.isDragProp = false;
		}
	}

	/// <summary>
	/// Packs the phase, the shop item name (null for a plain press) and an id (1 for a press, 2 for
	/// a drag) under the TOUCH_ keys.
	/// </summary>
	private static Hashtable Touch(string phase, string layerName, int id)
	{
		Hashtable ht = new Hashtable();
		ht.Add(TOUCH_PHASE, phase);
		ht.Add(TOUCH_LAYER_NAME, layerName);
		ht.Add(TOUCH_LAYER_ID, id);
		return ht;
	}

	private static string ToolKey(string name)
	{
		switch (name) {
		case SHOP_ITEM_1:
			return CoinDbo.KEY_TOOL_BOMB;
		case SHOP_ITEM_2:
			return CoinDbo.KEY_TOOL_THUNDER;
		case SHOP_ITEM_3:
			return CoinDbo.KEY_TOOL_BALLOON;
		case SHOP_ITEM_4:
			return CoinDbo.KEY_TOOL_BULLDOZER;
		}
		return null;
	}

	private GameObject HitObject()
	{
		Camera cam = GameLevelController.Instance.GameCamera;
		RaycastHit hit;
		if (Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, float.PositiveInfinity, cam.cullingMask)) {
			return hit.transform.gameObject;
		}
		return null;
	}

	private SpriteBun BunUnderPointer()
	{
		GameObject hitObject = HitObject();
		return hitObject == null ? null : hitObject.GetComponent<SpriteBun>();
	}
}
