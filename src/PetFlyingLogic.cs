/*
 * Gives iTween a path from the current position through middle to target, timed by flyTime. The
 * OnFlyCompleted callback then destroys the object.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 宠物飞到目标栏后消失.
/// </summary>
public class PetFlyingLogic : MonoBehaviour
{
	public float flyTime = 1.0f;

	public void MoveToPosition(Vector3 target, Vector3 middle)
	{
		Vector3[] path = { transform.position, middle, target };
		Hashtable ht = new Hashtable();
		ht.Add("Time", flyTime);
		ht.Add("path", path);
		ht.Add("OnComplete", "OnFlyCompleted");
		iTween.MoveTo(gameObject, ht);
	}

	void OnFlyCompleted()
	{
		Destroy(gameObject);
	}
}
