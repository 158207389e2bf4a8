/*
 * Holds the chosen gender as the int value of the Gender enum and keeps only the matching male or
 * female object active.
 */
using UnityEngine;

public class genderChanger : MonoBehaviour {

	public int gender;
	public GameObject man;
	public GameObject woman;

	public void ToMan() {
		gender = (int)Gender.male;
		man.SetActive(true);
		woman.SetActive(false);
	}

	public void ToWoman() {
		gender = (int)Gender.female;
		man.SetActive(false);
		woman.SetActive(true);
	}

}
