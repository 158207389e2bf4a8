/*
 * Game-master buttons: Exit moves this panel off screen, and the other two forward to
 * EventManager, AddItem with both typed values.
 */
using UnityEngine;

public class GMTools : MonoBehaviour {
	public UIInput item_id;
	public UIInput item_value;

	public void Exit () {
		gameObject.transform.position = new Vector3(-500, -1000, 0);
	}

	public void AddHard () {
		EventManager.GM_addHard();
	}

	public void AddItem (){
		// int.Parse throws on empty or non-numeric input.
		EventManager.GM_addItem(int.Parse(item_id.value), int.Parse(item_value.value));
	}
}
