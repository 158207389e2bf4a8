/*
 * Unlock-slot button: price is (slotMax + 3) × baseSlotPrice, e.g. 5 and 10 give 80; a click opens
 * the quick ruby shop if player_Res_Hard is below that, otherwise requests the slot.
 */
using UnityEngine;

public class btnNewSlotsInv : MonoBehaviour {
	
	public UILabel text;
	
	void Start () {
		text.text = Localizations.Text("unlockSlot") + (((staticManager.mage.slotMax + 3) * staticManager.baseSlotPrice));	
	}
	
	public void click(){
		
		if (((staticManager.mage.slotMax + 3) * staticManager.baseSlotPrice) > (staticManager.gui.player_Res_Hard)){
			MainMenuGUILogic.instance.OpenShopRubyQuick();	
		}else {
			EventManager.TryBuySlot(0);
		}
		
	}
	
}
