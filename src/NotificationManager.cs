using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Inbox of the items that have no bag slot yet: one ItemNotifHelper row per item.
/// </summary>
public class NotificationManager : MonoBehaviour
{
	public static NotificationManager instance;

	public GameObject itemPref;
	public UIGrid grid;

	private List<GameObject> rows = new List<GameObject>();

	void Awake()
	{
		instance = this;
	}

	public void Additems(ItemInventory item)
	{
		GameObject go = NGUITools.AddChild(grid.gameObject, itemPref);
		go.GetComponent<ItemNotifHelper>().Init(item);
		rows.Add(go);
		grid.repositionNow = true;
	}

	public void ClearItems()
	{
		foreach (GameObject go in rows)
		{
			if (go != null)
				Destroy(go);
		}
		rows.Clear();
	}
}
