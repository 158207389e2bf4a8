/*
 * Owns the SmartFox client connection. Awake sets the frame rate, language and logging, and keeps
 * this object across scene loads. StartConnection creates or reuses a client and connects. The SFS
 * handlers then move the game between login, the mage room and battle scenes. The client lives in
 * the static srv, and its events are dispatched only when FixedUpdate calls ProcessEvents. srv and
 * isLogined together drive the fallback branch in FixedUpdate, and a lost connection or a login
 * error resets both.
 */
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Logging;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;

using UnityEngine;
using UnityEngine.UI;
using System;

public class ServerListner : MonoBehaviour
{
	public static ServerListner instance = null;

	public static bool isLogined = false;
	public static SmartFox srv = null;
	public float pingCount = 0;
	private float lastPingTime;

	//инициализация
	private void Awake(){
		instance = this;

		Application.targetFrameRate = 30;

		// On a non-genuine build an error is raised and this object is disabled, and
		// StartConnection returns early, so no connection is made.
		if (!Application.genuine) {
			ErrorEvent.Code(666);
			gameObject.SetActive(false);
		}

		staticManager.InitLang();

		Debug.Log("ServerListner Awake");
		// Keeps the listener alive through the scene loads caused by connection loss and room
		// joins.
		DontDestroyOnLoad(this);

		MelveLia.UnityLogClient.LogManager.Init("YOUR_LOG_APP_ID", staticManager.GetPlatform());
	}

	//первичная установка соединения
	public void StartConnection()
	{

		if (!Application.genuine) {
			return;
		}

		srv = null;
		Connect.Connection = null;
		// Fetches the socket policy with a 100 ms timeout; the result is only logged and does not
		// stop the connection attempt.
		if (Security.PrefetchSocketPolicy(staticManager.ip, staticManager.port, 100)) {
			DebugMsg.Log("ping: Good!");
		} else{
			DebugMsg.Warning("ping: Bad!");
		}

		if (Connect.IsInitialized) {
			srv = Connect.Connection;
		}
		else {
			srv = new SmartFox();
		}
		// Listeners are attached before Connect so that the connection and login results reach the
		// handlers below.
		addMainCallBack();
		addLoginCallBack();

		srv.AddLogListener(LogLevel.INFO, OnDebugMessage);


		srv.SetClientDetails(staticManager.GetPlatform(), staticManager.clientVersion);

		srv.Connect(staticManager.ip, staticManager.port);

		srv.EnableLagMonitor(true);
	}

	void OnDebugMessage(BaseEvent evt)
	{
		string message = (string)evt.Params["message"];
		DebugMsg.Log("[DEBUG] " + message);
	}



	/// <summary>
	/// These listeners stay attached for the client's lifetime, unlike the login pair, which
	/// OnLogin removes.
	/// </summary>
	private void addMainCallBack(){
		srv.AddEventListener(SFSEvent.CONNECTION, OnConnection);
		srv.AddEventListener(SFSEvent.CONNECTION_LOST, OnConnectionLost);
		srv.AddEventListener(SFSEvent.ROOM_JOIN, OnRoomJoin);
		srv.AddEventListener(SFSEvent.EXTENSION_RESPONSE, FromServer);

		srv.AddEventListener(SFSEvent.CONNECTION_RESUME, CONNECTION_RESUME);
	}

	private void addLoginCallBack() {
		srv.AddEventListener(SFSEvent.LOGIN, OnLogin);
		srv.AddEventListener(SFSEvent.LOGIN_ERROR, OnLoginError);
	}

	private void delLoginCallBack() {
		srv.RemoveEventListener(SFSEvent.LOGIN, OnLogin);
		srv.RemoveEventListener(SFSEvent.LOGIN_ERROR, OnLoginError);
	}

	//обработчики событий
	void OnConnection(BaseEvent evt)
	{
		Boolean success = (Boolean)evt.Params["success"];
		string error = (string)evt.Params["errorMessage"];
		DebugMsg.Log("On Connection callback got: " + success + " (error : <" + error + ">)");

		// On success the client is shared through Connect, and RegaHelper.tryLogin chooses between
		// sending a login and a registration; any other value sends neither. On failure only
		// isLogined is cleared.
		if (success == true)
		{
			Connect.Connection = srv;
			if (RegaHelper.tryLogin == RegaEnum.tryLogin) {
				RegaHelper.Login();
			} else if (RegaHelper.tryLogin == RegaEnum.tryRega) {
				RegaHelper.Rega();
			}
		} else {
			isLogined = false;
		}
	}

	void OnConnectionLost(BaseEvent evt)
	{
		DebugMsg.Log("Connection was lost, Reason: " + (string) evt.Params["reason"]);

		// Stops any pending menu login, clears scene and cached state, and reloads magician_room;
		// srv becomes null, so FixedUpdate stops processing events until StartConnection runs
		// again.
		if (MainMenuGUILogic.instance != null)
			MainMenuGUILogic.instance.StopTry();
		if (Application.loadedLevelName != "magician_room")
			EventManager.LoadLevel(0);

		staticManager.curScene = -1;
		staticManager.Clear();

		isLogined = false;
		srv = null;
		Application.LoadLevel("magician_room");
	}

	void OnLogin(BaseEvent evt)
	{
		// After login, UDP is set up on the same host and port, the scene index becomes 0, and the
		// stored login name becomes the log user ID.
		srv.InitUDP(staticManager.ip, staticManager.port);

		staticManager.curScene = 0;
		DebugMsg.Log("Logged in successfully");
		isLogined = true;
		delLoginCallBack();

		IAP.init(staticManager.androidKey);

		MelveLia.UnityLogClient.LogManager.SetUserID(PlayerPrefs.GetString("login", string.Empty));
	}

	void CONNECTION_RESUME(BaseEvent evt)
	{

		// On resume, the lost-connection window is removed if present, the menu's player-load flag
		// is reset, and the NPC login action runs again.
		GameObject window = GameObject.Find("LostConnectionWindow");
		if (window != null) {
			Destroy(window);
		}

		if (MainMenuManager.inst != null)
			MainMenuManager.inst.isloadPlayer = false;


		RegaHelper.inst.LoginNpcBtn();
	}

	void OnLoginError(BaseEvent evt)
	{
		string errorMessage = (string)evt.Params["errorMessage"];
		DebugMsg.Log("Login error: " + errorMessage);
		// The server sends a numeric code as errorMessage; Int16.Parse throws on other text, and
		// the cleanup below is then skipped.
		ErrorEvent.Code(Int16.Parse(errorMessage));

		MainMenuGUILogic.instance.StopTry();

		if (srv != null)
			srv.Disconnect();




		// Dropping the client and resetting RegaHelper._lvl means the next attempt has to start
		// from StartConnection.
		srv = null;
		RegaHelper._lvl = -1;
		isLogined = false;
	}

	void OnRoomJoin(BaseEvent evt)
	{
		Room room = (Room)evt.Params["room"];

		if (room.IsGame) {
			// Game room names take the form prefix_number. For PvP_7 the split gives PvP and 7, so
			// battle level 7 loads. SB and QB behave the same way, and any other prefix is only
			// logged. A name with no underscore throws here.
			string [] tmp = room.Name.Split(new Char [] {'_'});
			if (tmp[0] == "SB") {
				EventManager.LoadBattleLevel(int.Parse(tmp[1]));
			} else if (tmp[0] == "QB") {
				EventManager.LoadBattleLevel(int.Parse(tmp[1]));
			} else if (tmp[0] == "PvP") {
				EventManager.LoadBattleLevel(int.Parse(tmp[1]));
			}

			MelveLia.UnityLogClient.LogManager.SendCustomLogMessage("Room", tmp[0], tmp[1]);

		}

		// In the MageRoom lobby the GUI switches to mageroom, the client version is stored only on
		// the first start, and local notifications are scheduled.
		if (!room.IsGame && room.Name == "MageRoom") {
			staticManager.gui.state = UIState.mageroom;
			if(Application.loadedLevelName != "magician_room")
				EventManager.LoadLevel(0);

			if (PlayerPrefs.GetInt("start", 0) < 1) {
				PlayerPrefs.SetString("version", staticManager.clientVersion);
			}

			PlayerPrefs.SetInt("start", 1);

			LocalNotification.SendDay();
			LocalNotification.Test();
		}


	}

	void FromServer(BaseEvent evt)
	{
		try
		{
			string cmd = (string)evt.Params["cmd"];
			ISFSObject dataObj = (SFSObject)evt.Params["params"];
			// Each extension response goes to EventManager.Recive by command name; any exception
			// is caught and logged here.
			EventManager.Recive(cmd, dataObj);
		}
		catch (Exception e)
		{
			DebugMsg.Error("Exception handling response: " + e.Message + " >>> " + e.StackTrace);
		}
	}
	private void FixedUpdate () {

		if (instance == null) {
			instance = this;
		}

		if (srv != null) {
			// All handlers above run inside ProcessEvents, and one of them may null srv, so srv is
			// checked again.
			srv.ProcessEvents();

			// MySelf is set once logged in. lastPingTime starts at 0, so the first check passes,
			// and each later ping waits until 0.5 s of real time have passed.
			if (srv != null && srv.MySelf != null && lastPingTime <= Time.realtimeSinceStartup) {
				if (srv.IsConnected)
					EventManager.ping();
				lastPingTime = Time.realtimeSinceStartup + 0.5f;	
			}

			staticManager.lastLoginTime = staticManager.GetUnixTime();
			
		} else if (srv == null && isLogined == true) {
			// When the client has been dropped after a login, the GUI goes back to the login state
			// once.
			staticManager.gui.state = UIState.login;
			isLogined = false;
		} else if (srv != null && isLogined == false) {
			RegaHelper.inst.LoginNpcBtn();
		}
		// Copies EventManager's ping counter into a public field so it can be seen in the
		// Inspector.
		pingCount = EventManager.pingCount;
	}

	void OnApplicationQuit()
	{
		// Always disconnect before quitting!
		if (srv != null)
			srv.Disconnect();
		
	}
}
