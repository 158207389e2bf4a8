/*
 * Plays either a random clip or the first clip from one of several clip lists on an AudioSource.
 */
using UnityEngine;

[System.Serializable]
public class clipList
{
	public AudioClip [] clips;
}

public class SoundRandomer : MonoBehaviour {
	public AudioSource audiosource;
	public clipList [] audios;
	
	void Start(){
		// Falls back to this object's own AudioSource.
		if (audiosource == null) {
			audiosource = GetComponent<AudioSource>();
		}
	}


	[ContextMenu("PlayRandom")]
	public void PlayRandom(int numberList){
		if (audiosource != null) {
			// The int overload of Random.Range excludes its upper bound, so 3 clips give index 0,
			// 1 or 2.
			audiosource.clip = audios[numberList].clips[Random.Range(0, audios[numberList].clips.Length)];
			audiosource.Play();
		}

	}

	[ContextMenu("PlayerFirst")]
	public void PlayerFirst(int numberList){
		if (audiosource != null) {
			audiosource.clip = audios[numberList].clips[0];
			audiosource.Play();
		}
	}

	[ContextMenu("Stop")]
	public void Stop(){
		if (audiosource != null) {
			audiosource.Stop();
		}
	}
}
