/*
 * Switches the global GUI state to the inspector-set value when clicked.
 */
using UnityEngine;

public class changeStateBtn : MonoBehaviour {

	public UIState state;

	public void OnClick(){
		staticManager.gui.state = state;
	}

}
