/*
 * A one-shot dialog. Init sets the text and callbacks, and either button runs its callback, if one
 * was given, then destroys the window.
 */
using System;
using UnityEngine;

public class PopUpWindow : MonoBehaviour {
	public UILabel text;
	public UILabel onBtnText;
	public GameObject noBtn;
	Action callback;
	Action noCallback;
	public void Init(string _text, Action _callback = null, Action _noCallback = null, string _yesBtnText = "")
	{
		text.text=_text;
		callback=_callback;
		noCallback = _noCallback;
		onBtnText.text = _yesBtnText;
		// The No button appears only when a no callback is given.
		noBtn.SetActive(noCallback!=null);
		
		}
	public void OnOk()
	{
if(callback!=null)
			callback();
		Exit();
		}
	public void OnNo()
	{
		if (noCallback != null)
			noCallback();
		Exit();
	}
	
	void Exit()
	{
		GameObject.Destroy(gameObject);
		}
	}
