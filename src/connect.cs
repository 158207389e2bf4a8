/*
 * Keeps one SmartFox connection in a static field and creates a "Server" GameObject carrying this
 * component the first time the connection is read or assigned.
 */
using Sfs2X;
using UnityEngine;

public class Connect : MonoBehaviour
{
	private static Connect mInstance;

	private static SmartFox smartFox;

	public static SmartFox Connection
	{
		get
		{
			if (Connect.mInstance == null)
			{
				Connect.mInstance = (new GameObject("Server").AddComponent(typeof(Connect)) as Connect);
			}
			return Connect.smartFox;
		}
		set
		{
			if (Connect.mInstance == null)
			{
				Connect.mInstance = (new GameObject("Server").AddComponent(typeof(Connect)) as Connect);
			}
			Connect.smartFox = value;
		}
	}

	/// <summary>
	/// Reading Connection creates the component but not a SmartFox object, so this stays false
	/// until a value is assigned.
	/// </summary>
	public static bool IsInitialized
	{
		get
		{
			return Connect.smartFox != null;
		}
	}

	private void OnApplicationQuit()
	{
	}
}
