/*
 * Unity component that initializes the log client, tags a user ID, then sends a random custom log
 * message every second.
 */
using UnityEngine;
using MelveLia.UnityLogClient;

public class UnityTestLogExample : MonoBehaviour {

	void Awake () {
		LogManager.Init("1111", "");
	}

	void Start () {
		LogManager.SetUserID("mycustomtester");
		// First send after one second, then once per second.
		InvokeRepeating ("SendTestEvent", 1.0f, 1.0f);
	}

	private void SendTestEvent() {
        LogManager.SendCustomLogMessage("Test", "Zero Event", Util.RandomString(10));
	}
	
}
