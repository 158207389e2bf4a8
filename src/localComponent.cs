/*
 * On start, sets the UILabel on this object to the localized string for the key cmd.
 */
using UnityEngine;

public class localComponent : MonoBehaviour {
	
    public string cmd;
	void Start () { 
		gameObject.GetComponent<UILabel>().text = Localizations.Text(cmd);
	}
	
}
