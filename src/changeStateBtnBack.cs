/*
 * Back button handler that maps the current GUI state to its parent state, closing the matching
 * book, deck list, panel or inventory on the way. During the tutorial it is blocked except at step
 * 43, where it moves the tutorial forward and then runs the normal back step. Any state not listed
 * falls back to the mage room.
 */
using UnityEngine;

public class changeStateBtnBack : MonoBehaviour {

	public void EventClick(){
		
        Debug.Log("cur step: " + TutorialManager.curStep);
        // In tutorial mode every step other than 43 returns without changing state; at 43 curStep
        // is set to 44 before step 45 is requested.
        if (TutorialManager.tutorialMode)
        {
            if (TutorialManager.curStep == 43)
            {
                TutorialManager.curStep = 44;// hack on back button from crafting page
                EventManager.NextTutorialStep(45);
            }
            else
                return;
        }
				
		// Leaving the spellbook main page goes to the mage room and closes the book itself.
		if (staticManager.gui.state == UIState.spellbook_main){
			staticManager.gui.state = UIState.mageroom;

            MainMenuManager.inst.book.CloseBook();
		}
		
		else if (staticManager.gui.state == UIState.mageroom_battleUI){
			staticManager.gui.state = UIState.mageroom;

        }else if (staticManager.gui.state == UIState.mageroom_battleUI_pve) {
            staticManager.gui.state = UIState.mageroom_battleUI;

        }else if (staticManager.gui.state == UIState.register) {
			staticManager.gui.state = UIState.login;
			
		}else if (staticManager.gui.state == UIState.spellbook_decks_attack) {
			staticManager.gui.state = UIState.spellbook_main;
			
			MainMenuManager.inst.book.CloseSpellDecks();
			
		}else if (staticManager.gui.state == UIState.spellbook_decks_attack_in) {
			staticManager.gui.state = UIState.spellbook_decks_attack;
			
			MainMenuManager.inst.book.CloseSpellDeck();
			
		}else if (staticManager.gui.state == UIState.spellbook_decks_grade) {
			staticManager.gui.state = UIState.spellbook_main;
			
			MainMenuManager.inst.book.CloseSpellDecks();
			
		}else if (staticManager.gui.state == UIState.option) {
			staticManager.gui.state = UIState.mageroom;
			
		}else if (staticManager.gui.state == UIState.notification) {
            staticManager.gui.state = UIState.mageroom;

		}else if (staticManager.gui.state == UIState.shop) {
            staticManager.gui.state = UIState.mageroom;
			
		}else if (staticManager.gui.state == UIState.leaderboard) {
			LeaderBoard.inst.Off();
			staticManager.gui.state = UIState.mageroom_battleUI;
		}else if (staticManager.gui.state == UIState.mageroom_battleUI_pvp) {
			PvPChoose.inst.Off();
			staticManager.gui.state = UIState.mageroom_battleUI;
		}else if (staticManager.gui.state == UIState.inventory) {
			
			MainMenuManager.inst.bookAnim.CloseInventory();
			staticManager.gui.state = UIState.mageroom;
		}
		else {

            staticManager.gui.state = UIState.mageroom;

		}
		
	}
	
}
