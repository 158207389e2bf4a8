/*
 * Hides its message panel on start; loadmsg, when run as a coroutine, downloads a
 * language-specific text, shows it and reveals the panel only for texts longer than five
 * characters.
 */
using UnityEngine;
using System.Collections;

public class TwitterOptionMessage : MonoBehaviour {

	public UILabel msg;

	public GameObject go;
	private static TwitterOptionMessage inst;
	
	void Start () {
		Close();
	}
	
	IEnumerator loadmsg()
	{
		// The address is the portal URL, an underscore and the client language name.
		WWW www = new WWW(staticManager.portalURL + "_" + staticManager.clinetLang.ToString());
		
		yield return www;
		
		string data = System.Text.Encoding.UTF8.GetString(www.bytes);
		Debug.Log("loadmsg " + data.Length);
		
		msg.text = data;
		go.SetActive(data.Length > 5);
	}
	
	public void OpenTwitter() {
		
	}
	
	public void Close() {
		go.SetActive(false);
	}
}
