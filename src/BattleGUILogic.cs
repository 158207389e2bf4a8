/*
 * BackToMain asks EventManager for the BackToMageRoom room, sending an SFSObject with level 0.
 */
using UnityEngine;
using Sfs2X.Entities.Data;

public class BattleGUILogic : MonoBehaviour {

	
	public void BackToMain() {
		SFSObject data = new SFSObject();
		
		data.PutInt("level", 0);
		
		EventManager.RequestRoom("BackToMageRoom", data);
	}
	
}
