/*
 * Plays one clip from the array, chosen at random in Start, once the maxDelayTime countdown
 * reaches zero.
 */
using System;
using UnityEngine;

public class PlayRandomSound : MonoBehaviour
{
	public AudioClip[] audioClips;

	public AudioSource audioSource;

	public float maxDelayTime;

	private float currentDelay;

	private int randomIndex;

	private bool played;

	private void Start()
	{
		// The integer Range excludes its upper bound, so the index runs from 0 to Length - 1.
		this.randomIndex = UnityEngine.Random.Range(0, this.audioClips.Length);
		this.currentDelay = this.maxDelayTime;
	}

	private void Update()
	{
		// Once played is true, the else branch keeps lowering currentDelay, but nothing plays
		// again.
		if (this.currentDelay <= 0f && !this.played)
		{
			this.audioSource.PlayOneShot(this.audioClips[this.randomIndex]);
			this.played = true;
		}
		else
		{
			this.currentDelay -= Time.deltaTime;
		}
	}
}
