/*
 * Drives a Facebook sign-in. Init starts the SDK. The init callback either reuses an existing
 * session or requests the email permission. Once logged in, a Graph request for the email field
 * feeds NameCallBack. NameCallBack stores the address in the static userEmail and sends "fb-" plus
 * that address, with the Facebook user id, either to the login helper or to in-game registration,
 * depending on the current UI state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook.MiniJSON;

public class FBApi : MonoBehaviour {

	public static FBApi instance;

	public string FeedToId = string.Empty;
	public string FeedLink = string.Empty;
	public string FeedLinkName = string.Empty;
	public string FeedLinkCaption = string.Empty;
	public string FeedLinkDescription = string.Empty;
	public string FeedPicture = string.Empty;
	public string FeedMediaSource = string.Empty;
	public string FeedActionName = string.Empty;
	public string FeedActionLink = string.Empty;
	public string FeedReference = string.Empty;
	/// <summary>
	/// Set by NameCallBack from the Graph response. It is static, so it outlives this component and
	/// is reused by a later Init.
	/// </summary>
	public static string userEmail; 

	void Awake() {
		instance = this;
	}

	public void Init() {
		FB.Init(SetInit, OnHideUnity, null);

		// Checked as soon as FB.Init is requested. If a session already exists, this logs in with
		// whatever userEmail NameCallBack stored earlier; a null userEmail makes the login "fb-"
		// alone.
		if(FB.IsLoggedIn)
		{
			RegaHelper.LoginFB( "fb-"+userEmail, FB.UserId );
		}

	}

	void SetInit() {
		DebugMsg.Log("FB SetInit");

		if (FB.IsLoggedIn) {
			DebugMsg.Log("Already logged in");
			OnLoggedIn();
		} else {
			// Requests only the email scope. AuthCallback then either fetches the email or logs
			// the cancellation.
			FB.Login("email", AuthCallback);
		}
	}

	void OnHideUnity(bool isGameShown) {
		DebugMsg.Log("FB OnHideUnity");
	}

	void LoginCallback(FBResult result) {
		DebugMsg.Log("FB LoginCallback");

		if (FB.IsLoggedIn) {
			OnLoggedIn();
		}
	}

	void OnLoggedIn() {
		DebugMsg.Log("FB Logged in. ID: " + FB.UserId);

		FB.API("me?fields=email", Facebook.HttpMethod.GET, NameCallBack);
	}

	void APICallback(FBResult result) {
		DebugMsg.Log("APICallback");

		if (result.Error != null) {
			DebugMsg.Error(result.Error);
			return;
		}

	}

	void AuthCallback(FBResult result)
	{		
		if(FB.IsLoggedIn)
		{
			DebugMsg.Log(FB.UserId +" " +result.Text);
			FB.API("me?fields=email", Facebook.HttpMethod.GET, NameCallBack);

		}else{
			Debug.Log("User cancelled login");
		}

	}

	void NameCallBack(FBResult result)
	{
		// If the response text is not a JSON object, dict is null and the email lookup throws
		// before any login is attempted.
		IDictionary dict = Json.Deserialize(result.Text) as IDictionary;
		userEmail = dict["email"].ToString();
		Debug.Log("FBResult "+userEmail);

		// Before the player is in the game (no UI state, or the login or register screen) the
		// Facebook identity logs in directly. From any other screen it goes to in-game
		// registration with first argument 2, and the user id fills both remaining arguments.
		if( staticManager.gui.state == UIState.none || staticManager.gui.state == UIState.login || staticManager.gui.state == UIState.register)
		{
			RegaHelper.LoginFB( "fb-"+userEmail, FB.UserId );
		}else{
			EventManager.TryInGameReg(2 , "fb-"+userEmail, FB.UserId  , FB.UserId );
		}

	}

}
