/*
 * Keeps every object Spawn instantiates from one prefab under a shared parent. Before each spawn
 * it drops entries Unity reports as destroyed, so a fixed-size pool counts only live objects.
 * ForEach walks a copy of the list, so the action may spawn or destroy objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 对象池：Spawn每次新建对象；固定大小的池里活着的对象（未销毁的）满了capacity时返回null.
/// </summary>
public class GameObjectPool
{
	private GameObject prefab;
	private uint capacity;
	private Transform parent;
	private bool fixedSize;
	private List<GameObject> items = new List<GameObject>();

	public GameObjectPool(GameObject prefab, uint capacity) : this(prefab, capacity, null, false)
	{
	}

	public GameObjectPool(GameObject prefab, uint capacity, Transform parent, bool fixedSize)
	{
		this.prefab = prefab;
		this.capacity = capacity;
		this.parent = parent;
		this.fixedSize = fixedSize;
	}

	public GameObject Spawn(Vector3 position, Quaternion rotation)
	{
		items.RemoveAll(go => go == null);
		// When fixedSize is false, capacity is never checked and the list grows without limit.
		if (fixedSize && items.Count >= capacity) {
			return null;
		}
		GameObject item = (GameObject)UnityEngine.Object.Instantiate(prefab);
		item.transform.parent = parent;
		items.Add(item);
		item.transform.position = position;
		item.transform.localRotation = rotation;
		item.SetActive(true);
		return item;
	}

	/// <summary>
	/// Destroyed entries are handed on too, as null.
	/// </summary>
	public void ForEach(Action<GameObject> action)
	{
		foreach (GameObject go in items.ToArray()) {
			action(go);
		}
	}
}
