/*
 * Starts or stops particle emitters from string commands, either every emitter in the array at
 * once or one emitter picked by an index parsed from the message.
 */
using System;
using UnityEngine;

public class ParticleManager : MonoBehaviour
{
	public ParticleSystem[] emitters;

	[ContextMenu("AllParticlesController")]
	public void AllParticlesController(string command)
	{
		if (command != null)
		{
			if (!(command == "PlaySystem"))
			{
				if (command == "StopSystem")
				{
					for (int i = 0; i < this.emitters.Length; i++)
					{
						this.emitters[i].Stop();
						// Emission is turned off after Stop, and the play paths turn it back on,
						// so the play paths must keep re-enabling it.
						this.emitters[i].enableEmission = false;
					}
				}
			}
			else
			{
				for (int i = 0; i < this.emitters.Length; i++)
				{
					this.emitters[i].Play();
					if (!this.emitters[i].enableEmission)
					{
						this.emitters[i].enableEmission = true;
					}
				}
			}
		}
	}

	[ContextMenu("SingleParticleController")]
	public void SingleParticleController(string msg)
	{
		// A message such as "StopEmition_2" splits into "StopEmition" and "2", which stops
		// emitters[2]; a message with no number part fails at parts[1].
		string[] parts = msg.Split(new char[]
		{
			'_'
		}, StringSplitOptions.RemoveEmptyEntries);
		string action = parts[0];
		int index = int.Parse(parts[1]);
		if (action != null)
		{
			if (!(action == "StartEmition"))
			{
				if (action == "StopEmition")
				{
					this.emitters[index].Stop();
					this.emitters[index].enableEmission = false;
				}
			}
			else
			{
				this.emitters[index].Play();
				if (!this.emitters[index].enableEmission)
				{
					this.emitters[index].enableEmission = true;
				}
			}
		}
	}
}
