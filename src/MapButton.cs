/*
 * Shows one quest point on the map and opens a quest window when it is clicked. Its look comes
 * from comparing buttonid with the mage's activeQuest plus one: equal is the wide current point,
 * which also scrolls the map to itself; larger is locked; smaller is done. With activeQuest 4,
 * point 5 is current, 6 is locked and 3 is done. Clicking the current point opens the dialog and
 * any other opens the PvE window, in both cases only when questList has the id.
 */
using UnityEngine;

public class MapButton : MonoBehaviour {

	public int buttonid = -1;
	public BattleUI ui;

	public PveLogic pvewindow;
	public PveDialog pvedialog;

	public UISprite way;
	public UISprite spr;

	public Transform nextLvl;

	// Use this for initialization
	void Start () {
		if (buttonid > -1) {
			GetComponentInChildren<UILabel>().text = buttonid.ToString();
		}

		spr = GetComponent<UISprite>();
		upd ();
	}

	void upd(){
		if (staticManager.mage.activeQuest +  1 == buttonid) {
			spr.spriteName = "map_point_current";
			way.color = Color.gray;
			spr.width = 85;
			Invoke("NextSlide", 0.01f);
		}
		else if (buttonid > staticManager.mage.activeQuest + 1) {
			spr.spriteName = "map_point_locked";
			way.color = Color.gray;
			spr.width = 35;
		}
		else if (buttonid < staticManager.mage.activeQuest + 1) {
			spr.spriteName = "map_point";
			way.color = Color.white;
			spr.width = 35;
		}
	}



	public void NextSlide(){
			ui.map.ResetPositionToCurrent(buttonid);
	}


	public void OnClick(){
		if (buttonid == staticManager.mage.activeQuest + 1) {
			QuestInfo qi ;

			if (staticManager.questList.TryGetValue(buttonid, out qi)) {
				pvedialog.OpenDialog (qi);
			}

			return;
		}

		QuestInfo q;
		if(staticManager.questList.TryGetValue(buttonid, out q)) {
				pvewindow.OpenPveWindow(q);
		}
	}
}
