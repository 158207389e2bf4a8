using UnityEngine;

/// <summary>
/// Holds no behaviour; attaching it changes nothing at runtime.
/// </summary>
public class Gui_menu : MonoBehaviour {

    // Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
