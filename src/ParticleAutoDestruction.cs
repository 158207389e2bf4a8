/*
 * Destroys its GameObject on the first frame in which every ParticleSystem on it and its children
 * is stopped; with none, that happens on the first frame.
 */
using UnityEngine;

public class ParticleAutoDestruction : MonoBehaviour {

	
	private ParticleSystem[] particleSystems;
	
	
	void Start () {
		particleSystems = GetComponentsInChildren<ParticleSystem>();
	}
	
	
	void Update () {
		bool isAllStopped = true;
		foreach (ParticleSystem ps in particleSystems) {
			if(!ps.isStopped) isAllStopped = false;
		}
		if (isAllStopped) Destroy(gameObject);
	}
}
