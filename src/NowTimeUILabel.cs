using System;
using UnityEngine;

/// <summary>
/// NGUI显示当前时间.
/// 每0.25秒刷新 HH:mm:ss.
/// 需要挂载到NGUI的UILabel节点上.
/// </summary>
public class NowTimeUILabel : MonoBehaviour
{

	private UILabel myLabel;
	
	// Use this for initialization
	void Start ()
	{
		// Needs a UILabel on the same object.
		myLabel = gameObject.GetComponent<UILabel>();
		// The first refresh runs at once, then every 0.25 s, so the seconds lag by at most a
		// quarter second.
		InvokeRepeating("UpdateNowTime",0f,0.25f);
	}
	
	void UpdateNowTime() 
	{
		myLabel.text = string.Empty + DateTime.Now.ToString("HH:mm:ss");
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
