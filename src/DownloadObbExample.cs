/*
 * Loading-screen component that shows two sizes read from staticManager in a label and then
 * switches to another scene as soon as it wakes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sfs2X;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Logging;
using UnityEngine.UI;

public class DownloadObbExample : MonoBehaviour
{
	
	public Slider loading;
	public Text size;
	private float value;
	
	void Awake(){
		size.text = "" + staticManager.mainV_data + " mb" +
		" / " +
		staticManager.mainV_obb + " mb";
		
		// The scene load is requested in Awake, right after the label text is set.
		Application.LoadLevel("npc-games-logo");
	}
	
	/// <summary>
	/// Waits one frame and then finishes without doing anything else.
	/// </summary>
	IEnumerator Start () {
		yield return null;
    }
	
	void ShowAds(){
		staticManager.ShowAdsNormal();
	}
}
