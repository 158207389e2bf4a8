/*
 * Sets the loading progress bar through a static call, only in the loading state; -1 hides the
 * bar.
 */
using UnityEngine;

public class StartLoader : MonoBehaviour {

	public static StartLoader inst;
	public UISlider slider;

	void Awake()
	{
		inst = this;
	}
	public static void SetValue(float v)
	{
		if (staticManager.gui.state == UIState.loading)
		{
			inst.slider.value = v;

			inst.slider.gameObject.SetActive(v != -1);
		}
	}
}
