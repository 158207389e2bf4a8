/*
 * Refreshes the mage level, name, HP and experience bar each time the panel is enabled.
 */
using UnityEngine;

public class mageLvl : MonoBehaviour {

	public UISlider slider;
	public UILabel lvl;
	public UILabel hp;
	public UILabel mageName;
	public void OnEnable(){
		lvl.text = Localizations.Text("mageLevel") + staticManager.mage.lvl;
		// Bar fill is progress within the current level, e.g. exp 150 between 100 and 200 gives
		// 0.5.
		slider.value = (float)(staticManager.mage.exp - staticManager.mage.exp_min) / (float)(staticManager.mage.exp_max - staticManager.mage.exp_min);
		mageName.text = staticManager.mage.name;
		hp.text = Localizations.Text("mageHP") + staticManager.mage.defaultHp;
	}
}
