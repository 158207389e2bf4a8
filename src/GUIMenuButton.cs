/*
 * On click, activates each Activate object, then deactivates each Deactivate object; an object in
 * both lists ends up inactive.
 */
using UnityEngine;

public class GUIMenuButton : MonoBehaviour {

	public GameObject[] Activate;
	public GameObject[] Deactivate;

	public void OnClick()
	{
		foreach(GameObject go in Activate)
			go.SetActive(true);
		foreach(GameObject go in Deactivate)
			go.SetActive(false);
	}
}
