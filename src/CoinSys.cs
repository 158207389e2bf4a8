/*
 * StartAnim plays clip coin{id+1}; Update then waits two seconds, lowers the material's Fade by
 * 0.25 per second and deactivates g at zero. With fade 0.5 this takes four seconds in all.
 */
using System;
using UnityEngine;

public class CoinSys : MonoBehaviour {

	public GameObject g;
	public Renderer r;
	public Animation a;
	private Boolean off = false;
	public float fade = 0.5f;
	private float waitTime = 2;
	
	public void StartAnim(int id)
	{
		a.Play("coin"+(id+1));
		off = true;
	}
	// Update is called once per frame
	void Update () 
	{
		if(off){
			if(waitTime<=0)
			{
				fade -= 0.25f * Time.deltaTime;
				r.material.SetFloat("Fade",fade);
			if(fade<=0)
				g.SetActive(false);
			}
			waitTime -= Time.deltaTime;
		}
	}
}
