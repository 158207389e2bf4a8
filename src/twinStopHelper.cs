/*
 * Validity marker for one registration field chosen by type: 0 email, 1 password, 2 name. Every
 * frame it reads the matching flag from the GUI logic. When the field is valid it turns the sprite
 * green and lets the rotation tween play out once; when invalid it turns it red and keeps the
 * tween looping.
 */
using UnityEngine;

public class twinStopHelper : MonoBehaviour {

	/// <summary>
	/// Any value other than 0, 1 or 2 leaves the sprite and tween untouched.
	/// </summary>
	public int type;// 0 =  email, 1 - пассворд
	public MainMenuGUILogic logic;
	public UISprite sprite;
	public TweenRotation tweenRot;
	
	void Update () {
		
		if (type == 0) { // email
			if (logic.rega_email_bool) {
				sprite.color = Color.green;
				tweenRot.style = UITweener.Style.Once;
			}else {
				sprite.color = Color.red;
				tweenRot.style = UITweener.Style.Loop;
				
				// A tween set to Once disables itself when finished, so it has to be re-enabled
				// for the loop to start again.
				if (tweenRot.enabled == false)
					tweenRot.enabled = true;
			}
		}else if (type == 1) { // pass
			if (logic.rega_pass_bool) {
				sprite.color = Color.green;
				tweenRot.style = UITweener.Style.Once;
			}else {
				sprite.color = Color.red;
				tweenRot.style = UITweener.Style.Loop;
				
				if (tweenRot.enabled == false)
					tweenRot.enabled = true;
			}
		}else if (type == 2) { // name
			if (logic.rega_name_bool) {
				sprite.color = Color.green;
				tweenRot.style = UITweener.Style.Once;
			}else {
				sprite.color = Color.red;
				tweenRot.style = UITweener.Style.Loop;
				
				if (tweenRot.enabled == false)
					tweenRot.enabled = true;
			}
		}
	}

}
