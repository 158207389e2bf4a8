/*
 * Plays a character's animations by setting integer Animator parameters. Each action sets its
 * parameter to a nonzero value, and StopAnim sets it back to 0 after a second, so the animator
 * sees a brief pulse. Civilian characters also play a random idle variant (0 to 2) from Update
 * every 5 to 12 seconds.
 */
using UnityEngine;
using System.Collections;
using System;

public class MageAvatar : MonoBehaviour {
	public Animator anim = null;
	public bool civilian = false;

	float idleCoolDown = 0;

	void Awake(){

		if (anim == null) {
			anim = this.GetComponent<Animator>();
		}
	}


	public void CastSpell(){
		anim.SetInteger("Attack", 1);
		StartCoroutine (StopAnim ("Attack"));
	}

	public void CastBaff(){
	}

	public void Hit(int id){
		anim.SetInteger("Hit", id);
		StartCoroutine (StopAnim ("Hit"));
	}

	public void TargetHit(int id){
	}

	public void Hi(){
		anim.SetInteger("Salutation", 1);
		StartCoroutine (StopAnim ("Salutation"));
	}

	/// <summary>
	/// No reset coroutine is started here, so Loser stays at 1 until other code clears it.
	/// </summary>
	public void Kneel(){
		anim.SetInteger("Loser", 1);
	}
	
	private IEnumerator StopAnim(string name, float time = 1f){
		yield return new WaitForSeconds (time);
		anim.SetInteger(name, 0);
	}

	public void PlayIdle(int id){
		anim.SetInteger("Idle", id);
		StartCoroutine (StopAnim ("Idle"));
	}

	void Update(){
		if(civilian) {
			if (idleCoolDown <= 0f) {
				PlayIdle(UnityEngine.Random.Range (0, 3));
				idleCoolDown = UnityEngine.Random.Range(5f, 12f);
			}
			else {
				idleCoolDown -= Time.deltaTime;
			}
		}
	}
}
