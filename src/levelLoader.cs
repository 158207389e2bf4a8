/*
 * Loads language data on start, then after 1.5 seconds asks EventManager to load level 0.
 */
using UnityEngine;
using Sfs2X;
using Sfs2X.Entities.Data;
using Sfs2X.Entities;


public class levelLoader : MonoBehaviour
{
	public string levelid;
	public float time;
	
	AsyncOperation asop;
	// Use this for initialization
	void Start()
	{
		
		staticManager.InitLang();
		
		Invoke("load", 1.5f);
	}
	
	void load()
	{
		EventManager.LoadLevel (0);
	}
}
