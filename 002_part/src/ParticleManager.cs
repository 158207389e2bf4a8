using System;
using UnityEngine;

public class ParticleManager : MonoBehaviour
{
	public ParticleSystem[] emitters;

	[ContextMenu("AllParticlesController")]
	public void AllParticlesController(string command)
	{
		string text = command;
		if (text != null)
		{
			if (!(text == "PlaySystem"))
			{
				if (text == "StopSystem")
				{
					for (int i = 0; i < this.emitters.Length; i++)
					{
						this.emitters[i].Stop();
						// Stopping also disables emission, so a later Play emits only after the
						// emission flag is switched back on.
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
		string[] array = msg.Split(new char[]
		{
			'_'
		}, StringSplitOptions.RemoveEmptyEntries);
		string text = array[0];
		int num = int.Parse(array[1]);
		string text2 = text;
		if (text2 != null)
		{
			if (!(text2 == "StartEmition"))
			{
				if (text2 == "StopEmition")
				{
					this.emitters[num].Stop();
					this.emitters[num].enableEmission = false;
				}
			}
			else
			{
				this.emitters[num].Play();
				if (!this.emitters[num].enableEmission)
				{
					this.emitters[num].enableEmission = true;
				}
			}
		}
	}
}
