/*
 * Static wrappers over Unity's console logging; BattleLog writes at the same plain level as Log.
 */
using UnityEngine;
public class DebugMsg : MonoBehaviour {

	public static void Log(string txt)
	{
		Debug.Log(txt);
	}

	public static void Warning(string txt)
	{
		Debug.LogWarning(txt);
	}

	public static void Error(string txt)
	{
		Debug.LogError(txt);
	}

	public static void BattleLog( string txt )
	{
		Debug.Log(txt);
	}

}
