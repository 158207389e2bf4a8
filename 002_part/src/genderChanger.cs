using UnityEngine;

/// <summary>
/// Gender 1 shows the male model, 0 the female.
/// </summary>
public class genderChanger : MonoBehaviour {

	public int gender;
	public GameObject man;
	public GameObject woman;

	public void ToMan() {
		gender = 1;
		man.SetActive(true);
		woman.SetActive(false);
	}

	public void ToWoman() {
		gender = 0;
		man.SetActive(false);
		woman.SetActive(true);
	}

}
