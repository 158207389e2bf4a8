/*
 * Every frame while reconnection time is at most one second, raises error code 3.
 */
using UnityEngine;

public class lostConnectionWindow : MonoBehaviour {

	void Awake()
	{
		gameObject.name = "LostConnectionWindow";
	}
	
	void Update () {
	if (ServerListner.srv != null && ServerListner.srv.GetReconnectionSeconds() <= 1)
		{
			ErrorEvent.Code(3);
		}
	}
}
