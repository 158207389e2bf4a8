/*
 * Shows a countdown window for one running timed job (a resource building grade, a spell grade, a
 * spell craft or a deck cooldown) and lets the player pay to finish it early. Each Open method
 * records the job kind in type and the ids that kind needs, stores the absolute end time in
 * timeCache, and calls OnWindow to fill the labels. Update then recomputes the remaining time and
 * price from timeCache every frame and closes the window once the end time passes. TrySpeedUpClick
 * sends the EventManager request matching type; in tutorial mode it also advances the tutorial and
 * hides the window itself.
 */
using UnityEngine;

public class SpeedUpWindow : MonoBehaviour {
	
	public GameObject speedUpGo;
	
	public UILabel speedUp_name;
	public UILabel speedUp_time;
	public UILabel speedUp_price;
	
	/// <summary>
	/// Absolute Unix end time of the shown job; every remaining-time value here is timeCache minus
	/// the current Unix time.
	/// </summary>
	int timeCache;
	
	/// <summary>
	/// Job kind written by the Open methods and compared as a string in TrySpeedUpClick; the ids
	/// below keep their values between openings, so only those set for the current kind are
	/// meaningful.
	/// </summary>
	string type = string.Empty;
	int resId = -1;
	int deckId = -1;
	int slotId = -1;
	int spellId = -1;
	
	/// <summary>
	/// _time is an absolute Unix end time, not a duration; resource ids 1 to 6 pick the label text,
	/// and any other id leaves the label empty.
	/// </summary>
	public void OpenSpeedUpUI_res(int _time, int _resId, int _lvl) {
		
		string label = string.Empty;

        if (_resId == 1) {
            label = Localizations.Text("gradeFireStorage") + _lvl;
		} else if (_resId == 2) {
			label = Localizations.Text("gradeFrostStorage") + _lvl;
		} else if (_resId == 3) {
            label = Localizations.Text("gradeArcaneStorage") + _lvl;
		} else if (_resId == 4) {
            label = Localizations.Text("gradeFireSource") + _lvl;
		} else if (_resId == 5) {
            label = Localizations.Text("gradeFrostSource") + _lvl;
		} else if (_resId == 6) {
            label = Localizations.Text("gradeArcaneSource") + _lvl;
		}
        // In tutorial mode the tutorial moves to step 28 and helper 5 is hidden before the window
        // opens.
        if (TutorialManager.tutorialMode)
        {
            EventManager.NextTutorialStep(28);
            MainMenuManager.inst.tutorial_helpers[5].SetActive(false);
        }
		type = "resource";
		resId = _resId;
		timeCache = _time;

		OnWindow(label, (_time - staticManager.GetUnixTime()), -1);
		
	}
	
	public void OpenSpeedUpUI_spellGrade(int _time, int _spellId, int _lvl) {
		
		string label = string.Empty;
		spell _spell = spell.GetSpell(_spellId);
		
        label = string.Empty + _spell.name + " \nupgrading to level " + _lvl;
		
		type = "spellGrade";
		spellId = _spellId;
		timeCache = _time;
		
		OnWindow(label, (_time - staticManager.GetUnixTime()));
		
	}

    public void OpenSpeedUpUI_spellCraft(int _time, int _spellId, int _deckId, int _slotId)
    {
		
		string label = string.Empty;
		spell _spell = spell.GetSpell(_spellId);
		
        label = string.Empty + _spell.name + " \ncrafting";
		
		type = "spellCraft";
		deckId = _deckId;
		slotId = _slotId;
		timeCache = _time;
		
		OnWindow(label, (_time - staticManager.GetUnixTime()));
		
	}
	
	public void OpenSpeedUpUI_deck(int _time, int _deckId) {
		
		string label = string.Empty;
		SpellDeck _deck = staticManager.player_attackDecks[_deckId];
		
        label = string.Empty + _deck.name + " \nspeed up";
		
		type = "DeckCooldown";
		deckId = _deckId;
		timeCache = _time;
		
		OnWindow(label, (_time - staticManager.GetUnixTime()));
		
	}
	
	/// <summary>
	/// Only _label and _time are read, and _time here is the remaining seconds, not the end time.
	/// </summary>
	void OnWindow(string _label = "", int _time = 0, int _resid = -1, int _deckid = -2, int _slotid = -1) {
		
		speedUpGo.SetActive(true);
		
		speedUp_name.text = _label;
		speedUp_time.text = staticManager.GetReadableTime(_time);
		speedUp_price.text = string.Empty + CalcPrice(_time);

        if (TutorialManager.tutorialMode)
        {
            MainMenuManager.inst.tutorial_helpers[5].SetActive(false);
        }
		
	}
	
	/// <summary>
	/// One unit per whole minute plus one: 125 s gives 2 + 1 = 3, 59 s gives 0 + 1 = 1, and -30 s
	/// also gives 1 because integer division rounds toward zero.
	/// </summary>
	public int CalcPrice(int time) {
		return ((time / 60) + 1);
	}
	
	/// <summary>
	/// Both labels are rebuilt from timeCache each frame; once the end time is reached, tutorial
	/// mode moves to step 29 and hides speedUpGo directly, because OffWindow leaves it open during
	/// the tutorial.
	/// </summary>
	public void Update() {
		
		speedUp_time.text = staticManager.GetReadableTime(timeCache - staticManager.GetUnixTime());
		speedUp_price.text = string.Empty + CalcPrice(timeCache - staticManager.GetUnixTime());
		
		if (timeCache <= staticManager.GetUnixTime()) {
            if (TutorialManager.tutorialMode)
            {
                EventManager.NextTutorialStep(29);
                speedUpGo.SetActive(false);
            }

            OffWindow();
		}
		
	}

	/// <summary>
	/// An empty or unknown type sends no request. In tutorial mode the window is closed here, since
	/// OffWindow does not hide it then.
	/// </summary>
	public void TrySpeedUpClick(){

		if (type == "resource"){

			EventManager.TrySpeedUpRes(resId);

		}else if(type == "spellGrade"){

			EventManager.TrySpeedUpSpellGrade(spellId);

		}else if(type == "spellCraft"){

			EventManager.TrySpeedUpSpellCraft(deckId, slotId);

		}else if(type == "DeckCooldown"){

			EventManager.TrySpeedUpDeck(deckId);

		}

        if (TutorialManager.tutorialMode) {
            EventManager.NextTutorialStep(29);
            speedUpGo.SetActive(false);
        }

	}
	
	/// <summary>
	/// Hides only outside tutorial mode; the tutorial paths in Update and TrySpeedUpClick hide
	/// speedUpGo themselves.
	/// </summary>
	public void OffWindow() {
		
        if (!TutorialManager.tutorialMode)
            speedUpGo.SetActive(false);
		
	}
	
}
