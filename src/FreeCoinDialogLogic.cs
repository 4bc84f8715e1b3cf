/*
 * Shows a CoinDbo coin count in a label, adds coins given as text and refreshes the label, opens a
 * panel found by name, and calls into the current Android activity.
 */
using UnityEngine;
using System;

public class FreeCoinDialogLogic : MonoBehaviour {

    public UILabel remianCoin;
    CoinDbo dbo = new CoinDbo();

	// Use this for initialization
	void Start () {
        remianCoin.text = String.Empty + dbo.CoinNum();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void AddCoinFromOfferWall(String num) {
        Debug.Log("Add:" + num);
        try
        {
            // A value such as "50" adds 50; non-integer or out-of-range text throws, and the
            // exception is logged with count and label unchanged.
            dbo.AddCoin(int.Parse(num));
            remianCoin.text = String.Empty + dbo.CoinNum();
        }
        catch (Exception e)
        {
            Debug.Log(e.ToString());
        }
    } 

    public void OnFreeCoinShow() {
        GameObject fcObj = GameObject.Find("Panel-FreeCoin");
        // Does nothing if no object named Panel-FreeCoin is found.
        if (fcObj != null)
        { 
            fcObj.SetActive(true);
        }

    }

    public void OnFreeCoinShowed()
    { 
        
    }

    
    public void OpenOfferWallForCoin()
    {
        try
        {
            AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");


            // Invokes showIntegralWall on the Unity player's current activity with one
            // empty-string argument; any exception from the Java bridge is only logged.
            obj_Activity.Call("showIntegralWall", new object[] { String.Empty });

        }
        catch (Exception e) {
            Debug.Log(e.ToString());
        }
        
    }


    public void OpenWeChatForCoin()
    { 
        Debug.Log("WeChat coin");
    }

    
    
}
