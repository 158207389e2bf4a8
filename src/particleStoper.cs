/*
 * Pauses this particle system while its renderer is off screen and resumes it when it becomes
 * visible, acting only when visibility changes.
 */
using UnityEngine;

public class particleStoper : MonoBehaviour {
	
	private ParticleSystem psys;
	private bool oldState = false;
	void Awake (){
		psys = GetComponent<ParticleSystem>();
	}
	
	void LateUpdate()
	{
		if (psys.GetComponent<Renderer>().isVisible != oldState){
			oldState = psys.GetComponent<Renderer>().isVisible;
			if(!psys.GetComponent<Renderer>().isVisible)
			{
				// stop particles
				if (psys.isPlaying){
					psys.Pause();
				}
			}
			else
			{
				//start
				if (psys.isPaused){
					psys.Play();
				}
			}
			
		}
	}


}
