/*
 * Shows a toolbar of the effect prefabs' names and spawns the selected prefab at this object's
 * position, both on start and whenever the selection changes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class Demo : MonoBehaviour
{

		public GameObject[] effects;

		private int selected = 0;
		private GameObject instance;
		private bool loopedEffect;

		void Start ()
		{
				OnSwitch ();
		}

		void OnGUI ()
		{

				List<String> names = new List<String> ();

				foreach (GameObject effect in effects) {
						names.Add (effect.name);
				}
				int old = selected;
				selected = GUILayout.Toolbar (selected, names.ToArray ());

				if (selected != old) {
						OnSwitch ();
				}

		}

		private void OnSwitch ()
		{

				// Only a looped effect is destroyed on switching; effects carrying
				// ParticleAutoDestruction are left to remove themselves.
				if (loopedEffect && instance != null) {
						Destroy (instance);
				}

				instance = (GameObject)Instantiate (effects [selected], transform.position, Quaternion.identity);

				// An effect counts as looped when it lacks ParticleAutoDestruction.
				if (instance.GetComponent<ParticleAutoDestruction> () != null) {
						loopedEffect = false;
				} else {
						loopedEffect = true;
				}
		}

}
