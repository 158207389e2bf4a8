/*
 * Error popup: Init writes the localized heading, "#" and the code, a blank line and the message;
 * CloseClick destroys the whole popup object.
 */
using UnityEngine;

public class errorWindow : MonoBehaviour {

	public UILabel text;
	
	private errorWindow instance;
	
	void Awake() {
		if (instance == null) {
			instance = this;
		} else if (!instance.Equals(this)) {
			Destroy(gameObject);
			return;
		}
	}
	
	public void Init(int code, string txt) {
		text.text = Localizations.Text("errorcode") + " #" + code + "\n\n"+ txt;
	}
	
	public void CloseClick() {
		Destroy(gameObject);
	}
}
