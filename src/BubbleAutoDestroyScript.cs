/*
 * Destroys its GameObject as soon as it has no children. startBubble waits 0.2 seconds, shrinks
 * the object to 0.001 scale and activates every child.
 */
using UnityEngine;
using System.Collections;

public class BubbleAutoDestroyScript : MonoBehaviour {
	private bool isBubbleUp=false;
	void Start () {
	
	}
	
	void Update () {
	    if(transform.gameObject.transform.childCount==0){
			DestroyImmediate(this.gameObject);
		}	
	}
	
	public IEnumerator startBubble(){
		isBubbleUp=true;
		yield return new WaitForSeconds(0.2f);
		transform.localScale=new Vector3(0.001f,0.001f,0.001f);
		for(int i=0;i<transform.gameObject.transform.childCount;i++){
			transform.gameObject.transform.GetChild(i).active=true;
		}
	}
}
