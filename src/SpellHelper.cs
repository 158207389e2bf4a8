/*
 * Fills a spell card's sprites and labels from a spell and reacts to taps according to the global
 * GUI state. In the attack-deck view a tap plays the scale and position tweens, lifts the card's
 * widget depths above neighbouring cards and shows a close blocker; Close reverses the tweens and,
 * half a second later, Zbuffer restores the depths and collider. In the grade view a tap opens the
 * grade panel for this spell, advancing the tutorial when the expected spell is tapped at steps 36
 * or 40.
 */
using UnityEngine;

public class SpellHelper : MonoBehaviour {
	
	MainMenuManager manager;
	
	public UILabel lvl_txt;
	public UILabel name_txt;
    public UISprite bg_sprite;
	public UISprite icon_sprite;
	public UISprite name_icon_sprite;
	public UILabel description_txt;
	public UISprite icon_sprite_mini;

	public spell _spell;

    public TweenScale scaler;
    public TweenPosition positionar;
	public Collider spellCollider;

	public GameObject bigClose;

	public int defaultZ;
	public int needZ;

    public UIWidget[] widgets;

	public GameObject tooltip;

	/// <summary>
	/// A null spell leaves every visual unchanged. A school other than fire, arcane or frost keeps
	/// the previous background sprite name. Spells at level 0 or below are drawn faded.
	/// </summary>
	public void Init(spell Spell){
		
		_spell = Spell;
		
		if (_spell != null) {
			
			bg_sprite.gameObject.SetActive(true);
            if (_spell.school == School.fire)
                bg_sprite.spriteName = "fire_card";
            else if (_spell.school == School.arcane)
                bg_sprite.spriteName = "arcane_card";
            else if (_spell.school == School.frost)
                bg_sprite.spriteName = "ice_card";

			icon_sprite.spriteName = _spell.iconName;
			
			if (icon_sprite_mini != null) {
				icon_sprite_mini.spriteName = _spell.iconName + "_mini";
			}

            lvl_txt.text = _spell.lvl + string.Empty;
			
			// The title sprite name is the icon name, "_title_" and the client language enum name
			// joined together.
			name_icon_sprite.spriteName = _spell.iconName + "_title_" + staticManager.clinetLang.ToString();
			
			description_txt.text = _spell.description;
			
			if (_spell.lvl <= 0) {
			
                icon_sprite.alpha = 0.8f;
                bg_sprite.alpha = 0.8f;
                name_icon_sprite.alpha = 0.7f;
			
			}else {
			
                icon_sprite.alpha = 1.0f;
                bg_sprite.alpha = 1.0f;
                name_icon_sprite.alpha = 1.0f;
			}
			
		}
	}
	
	/// <summary>
	/// Loads the spell by id into the card, then shows the tooltip only while hovering is true.
	/// </summary>
	public void InitTooltip(int _spellID, bool hovering) {
		
		Init(spell.GetSpell(_spellID));
		
		tooltip.SetActive(hovering);
		
	}
	
	void Update () {
		
		if (_spell != null) {
		}
		
		
	}

	public void btn_Click (){
		
		if (staticManager.gui.state == UIState.spellbook_decks_attack_in) {

            spellCollider.enabled = false;

            scaler.PlayForward();

			// The start position is taken from the card's current position only while from is
			// still the zero vector, so later opens reuse the first captured spot.
			if (positionar.from == new Vector3(0f, 0f, 0f))
				positionar.from = this.transform.localPosition;

			positionar.PlayForward();


			bigClose.SetActive(true);
			// Index 0 goes one below needZ, index 1 at needZ and every later index one above, e.g.
			// needZ 50 gives 49, 50, 51, 51.
			for (int i = 0; i < widgets.Length; i++){
				
				if (i == 0){
					widgets[i].depth = needZ - 1;
				}
						
				else if (i == 1){
					widgets[i].depth = needZ;
				}

				else {
					widgets[i].depth = needZ + 1;
				}

			}

		}else if (staticManager.gui.state == UIState.spellbook_decks_grade) {

            if (TutorialManager.tutorialMode)
            {
                if (TutorialManager.curStep == 36 && _spell.id == 11) // доп руна
                {
                    EventManager.NextTutorialStep(37);
                }
                if (TutorialManager.curStep == 40 && _spell.id == 1) // доп руна
                {
                    EventManager.NextTutorialStep(41);
                }
                
            }

			spellBookManager.inst.gradeUI.Init(_spell.id);

		}
		
	}

	public void Close() {

        scaler.PlayReverse();
        positionar.PlayReverse();
        spellCollider.enabled = true;

		bigClose.SetActive(false);
        // Depths are restored after the reverse tweens have had half a second to play, so the card
        // stays drawn on top while it shrinks back.
        Invoke("Zbuffer", 0.5f);
	}

	public void CloseToolTip() {
		tooltip.SetActive(false);
	}
	
	/// <summary>
	/// Same layering as btn_Click but around defaultZ, e.g. defaultZ 10 gives 9, 10, 11, 11.
	/// </summary>
	public void Zbuffer() {
		
		for (int i = 0; i < widgets.Length; i++){
			
			if (i == 0){
				widgets[i].depth = defaultZ - 1;
			}
					
			else if (i == 1){
				widgets[i].depth = defaultZ;
			}
			
			else {
				widgets[i].depth = defaultZ + 1;
			}
			
		}

        spellCollider.enabled = true;

	}

}
