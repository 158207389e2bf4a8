/*
 * Gathers credentials from the guest, email and FBApi paths into the static _log, _pas, _lvl and
 * tryLogin fields, then starts the server connection. Login and Rega read those fields to send the
 * Sfs2X login request and save them to PlayerPrefs. _lvl tags the path (0 guest, 1 email, 2 FBApi,
 * -1 nothing saved), and tryLogin chooses between registration and login.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Text;


public class RegaHelper : MonoBehaviour {
	public UIInput login;
	public UIInput pass;
	public UIInput rega_email;
	public UIInput rega_pass;
	public static RegaEnum tryLogin;
	public static int _lvl = -1;
	public UIInput ingame_email;
	public UIInput ingame_pass;
	public static string _log;
	public static string _pas;
	public static RegaHelper inst;

	void Awake () {
		inst=this;
	}

	/// <summary>
	/// A -1 needs nothing more here, because getSaveLogin has already switched the GUI to the
	/// register state.
	/// </summary>
	public void Init(){


		switch (getSaveLogin()) {
		case -1: break;
		case 0:LoginGuest ();break;
		case 1:LoginNpcBtn ();break;
		case 2:LoginFB ();break;
		}
	}



	/// <summary>
	/// If either saved string is non-empty, fills the input fields and returns the saved level,
	/// which is still -1 when loginLvl was never stored.
	/// </summary>
	public int getSaveLogin(){
		_log = PlayerPrefs.GetString ("login", String.Empty);
		_pas = PlayerPrefs.GetString ("pass", String.Empty);
		_lvl = PlayerPrefs.GetInt ("loginLvl", -1);

		if(_log!=String.Empty || _pas!=String.Empty) {
			login.value = _log;
			pass.value = _pas;
			return _lvl; 
		} else {
			staticManager.gui.state = UIState.register;
			return -1;
		}
	}






	public void LoginFB(){
		FBApi.instance.Init();
	}

	/// <summary>
	/// Registers when no level was saved and logs in otherwise; either way the path is then
	/// recorded as level 2.
	/// </summary>
	public static void LoginFB(string l, string pass){
		_log = l;
		_pas = pass;
		if (_lvl < 0) {
			tryLogin = RegaEnum.tryRega;
		}
		else {
			tryLogin = RegaEnum.tryLogin;
		}

		_lvl = 2;
		ServerListner.instance.StartConnection ();
	}



	public void LoginNpc(){
		_log = rega_email.value.ToLower();
		_pas = rega_pass.value;
		// Registration needs both MainMenuGUILogic field flags, and login needs a valid email. A
		// failure raises the error code and returns without connecting.
		if (_lvl < 0) {
			//rega
			if(!MainMenuGUILogic.instance.rega_email_bool || !MainMenuGUILogic.instance.rega_pass_bool) {
				ErrorEvent.Code(114);
				return;
			}
			tryLogin = RegaEnum.tryRega;
		} else {
			//login
			if ( !MainMenuGUILogic.IsValidEmail(_log)) {
				ErrorEvent.Code(113);
				return;
			}
			tryLogin = RegaEnum.tryLogin;
		}

		_lvl = 1;
		ServerListner.instance.StartConnection ();
	}




	public void LoginNpcBtn(){
		GameObject go = GameObject.Find ("LostConnectionWindow");
		if (go != null) {
			return;
		}
			_log = login.value.ToLower();
			_pas = pass.value;
			_lvl = 1;
			tryLogin = RegaEnum.tryLogin;
		// Connects only when both strings are longer than 3 characters, yet the login mode and
		// level are set regardless.
		if(_log.Length>3 && _pas.Length>3) {
			ServerListner.instance.StartConnection ();
		}
	}






	public void LoginGuestReg(){
		Debug.Log ("LoginGuestReg");
			_log = RandomString (20);
			_pas = RandomString (20);
			tryLogin = RegaEnum.tryRega;
			_lvl = 0;
			ServerListner.instance.StartConnection ();
	}

	/// <summary>
	/// Relies on _log and _pas already holding the guest credentials, since getSaveLogin loads them
	/// before Init calls this.
	/// </summary>
	public void LoginGuest(){
			login.value = _log;
			pass.value = _pas;
	
			tryLogin = RegaEnum.tryLogin;
			_lvl = 0;
			ServerListner.instance.StartConnection ();

	}

	private static string RandomString(int size)
		{
		RandomNumberGenerator random = RandomNumberGenerator.Create();
		byte[] buffer = new byte[4];
		
		StringBuilder sb = new StringBuilder();

			for (int i = 0; i < size; ++i) {
			
				char ch;
				random.GetBytes(buffer);
				// Each character is 65 plus a fresh 32-bit random value modulo 26, which is an
				// uppercase A to Z; a value of 27 gives 66, which is B.
				ch = Convert.ToChar(65 + (int)(BitConverter.ToUInt32(buffer, 0) % 26));
		
				sb.Append(ch);
		}
		
		return sb.ToString();

	}












	public static void Login(){

		Sfs2X.Entities.Data.SFSObject sfsObject = new Sfs2X.Entities.Data.SFSObject ();
		sfsObject.PutBool ("isReg", false);
		sfsObject.PutUtfString ("version", staticManager.clientVersion);
		sfsObject.PutUtfString("lang", staticManager.clinetLang.ToString());
		sfsObject.PutInt("loginLvl", _lvl);

		sfsObject.PutUtfString ("platform", "Android");
		// The server receives an MD5 hash of _pas, while _pas itself is saved so getSaveLogin can
		// reload it.
		Sfs2X.Requests.LoginRequest new_request = new Sfs2X.Requests.LoginRequest (_log.ToLower (), EventManager.CalculateMD5Hash (_pas), staticManager.serverName, sfsObject);
		EventManager.Request (new_request);

		PlayerPrefs.SetString ("login", _log.ToLower ());
		PlayerPrefs.SetString ("pass", _pas);
		PlayerPrefs.SetInt ("loginLvl", _lvl);
	}

	/// <summary>
	/// Same as Login, except that isReg is true, platform is lower-case and the hash is also sent
	/// in the hash field.
	/// </summary>
	public static void Rega(){

			



		Sfs2X.Entities.Data.SFSObject sfsObject = new Sfs2X.Entities.Data.SFSObject ();
			sfsObject.PutBool ("isReg", true);
			sfsObject.PutUtfString("version", staticManager.clientVersion);
		sfsObject.PutUtfString("lang", staticManager.clinetLang.ToString());
		sfsObject.PutInt("loginLvl", _lvl);

		sfsObject.PutUtfString("platform", "android");
		sfsObject.PutUtfString("hash", EventManager.CalculateMD5Hash(_pas));
			Sfs2X.Requests.LoginRequest new_request = new Sfs2X.Requests.LoginRequest (_log.ToLower(), EventManager.CalculateMD5Hash(_pas), staticManager.serverName, sfsObject);
			EventManager.Request(new_request);


	
		PlayerPrefs.SetString("login", _log.ToLower());
		PlayerPrefs.SetString("pass", _pas);
		PlayerPrefs.SetInt("loginLvl", _lvl);
	}





	public void RegaInGameFbBtn(){
		FBApi.instance.Init();
	}
	public void RegaInGameNpcBtn(){
		if (!ingame_email.value.ToLower ().Equals (String.Empty)) {
			EventManager.TryInGameReg(1, ingame_email.value.ToLower(), EventManager.CalculateMD5Hash (ingame_pass.value), ingame_pass.value);
		}
	}
}
