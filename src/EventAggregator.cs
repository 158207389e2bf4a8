/*
 * Provides two static event channels, UpdatePlayer and UpdateSound. Each channel holds a list of
 * int callbacks, and Publish calls them in subscription order with the same value. Subscribe adds
 * a callback and Del removes one. The player channel also logs each published value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EventAggregator : MonoBehaviour
{

	public static UpdatePlayerEvent UpdatePlayer = new UpdatePlayerEvent();
	public static UpdateSoundEvent UpdateSound = new UpdateSoundEvent();

}

public class UpdatePlayerEvent : MonoBehaviour
{
	/// <summary>
	/// Duplicates are kept, so a delegate subscribed twice runs twice per Publish, and each Del
	/// removes only one copy.
	/// </summary>
	readonly List<Action<int>> _callbacks = new List<Action<int>>();

	public void Subscribe(Action<int> callback)
	{
		_callbacks.Add(callback);
	}

	public void Del(Action<int> callback){
		_callbacks.Remove(callback);
	}

	public void Publish(int data){
		DebugMsg.Log(string.Empty + data);
		foreach (var callback in _callbacks)
		{
			if (callback != null) {
				callback(data);
			}
		}
	}
}

public class UpdateSoundEvent : MonoBehaviour
{
	readonly List<Action<int>> _callbacks = new List<Action<int>>();

	public void Subscribe(Action<int> callback)
	{
		_callbacks.Add(callback);
	}
	
	public void Del(Action<int> callback){
		_callbacks.Remove(callback);
	}
	
	public void Publish(int data){
		foreach (var callback in _callbacks)
		{
			if (callback != null) {
				callback(data);
			}
		}
	}
}
