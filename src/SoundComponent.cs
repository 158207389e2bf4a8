/*
 * Mutes or unmutes its audio sources from the global music or effects flag, chosen by isMusic. It
 * does this at start and on each UpdateSound event, and unsubscribes when destroyed.
 */
using UnityEngine;

public class SoundComponent : MonoBehaviour {
	public AudioSource[] audios;
	public bool isMusic;

	// Use this for initialization
	void Start () {
		EventAggregator.UpdateSound.Subscribe (UpdateTumblers);
		UpdateTumblers ();
	}
	
	void UpdateTumblers(int o = 0){
		foreach (AudioSource src in audios) {
			src.mute = isMusic ? staticManager.isMusicMute : staticManager.isFxMute;
		}
	}

	void OnDestroy(){
		EventAggregator.UpdateSound.Del (UpdateTumblers);
	}

}
