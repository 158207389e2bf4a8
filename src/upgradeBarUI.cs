/*
 * Fills the spellbook toolbar for one spell and handles its learn or upgrade button. Init reads
 * the player's progress and looks up the next level's data. It then shows an upgrade panel with a
 * cost, a learn panel without one, or a max-level message, and updates a tutorial hint. Click
 * sends the grade request when enough recipes are held, advancing the tutorial on set steps.
 * Otherwise it opens the window for more recipes.
 */
using System.Linq;
using UnityEngine;
using System;

public class upgradeBarUI : MonoBehaviour
{
	
	public GameObject spellInfoGo;
	public UILabel info;
	public UILabel spell_title;
	public UILabel level;
	public UILabel spell_desc;
	public UISprite spell_icon;
	
	
	
	public UILabel req;
	public UISprite spell_icon_req;
	public UILabel spell_need_count;
	
	public UISprite coin_icon;
	public UILabel coin_value;
	
	public UILabel btn_name;
	
	/// <summary>
	/// Next-level spell data and progress, kept from Init for use by Click.
	/// </summary>
	public spell s;
	public SpellProgress sp;
	private int _id;
	
	public void Init(int spellId)
	{
		_id = spellId;
		spellBookManager.inst.openToolBarBool=true;
		staticManager.player.spellProgress.TryGetValue(spellId, out sp);
		
		if (sp == null)
		{
			// A spell with no stored progress gets a fresh SpellProgress.
			sp = new SpellProgress(spellId);
		}
		
		
		// Level 1 or more with a level still left shows the upgrade panel. For spell 7 at level 2
		// the lookup key is "7-3".
		if (sp.SpellLvl > 0 && (sp.SpellLvl + 1 <= staticManager.MaxSpellLvl))
		{
			info.text = string.Empty;
			
			// If the key is missing, the panel keeps whatever it showed before.
			if (staticManager.spellList.TryGetValue(spellId + "-" + (sp.SpellLvl + 1), out s))
			{
				spell_title.text = s.name;
				spell_icon.spriteName = s.iconName + "_mini";
				
				level.text = string.Format(Localizations.Text("upgradeBarUILevel"), sp.SpellLvl, (sp.SpellLvl + 1));
				
				spell_desc.text = s.description;
				
				req.text = Localizations.Text("requires");
				spell_icon_req.spriteName = s.iconName + "_mini";
				// Counts recipe items whose mode parses to this spell id; a mode that is not an
				// integer makes int.Parse throw.
				int count = staticManager.mageInventory.Where(i => i.Value.GetItem() != null && i.Value.GetItem().InvType == InventoryType.Recipe && int.Parse(i.Value.GetItem().mode) == _id).Count();
				spell_need_count.text = count + "/" + s.needItemsCount;
				
				
				coin_icon.gameObject.SetActive(true);
				coin_icon.spriteName = Coin.GetIconReward(s.cost_grade);
				coin_value.text = Coin.GetValue(s.cost_grade);
				
				btn_name.text = Localizations.Text("upgradeBtn");
				
				spellInfoGo.SetActive(true);
			}
		}
		else
		
		if (sp.SpellLvl >= 0 && (sp.SpellLvl + 1 <= staticManager.MaxSpellLvl))
		{
			
			// Reached only at level 0, so this is the learn panel, with the coin hidden.
			info.text = string.Empty;
			if (staticManager.spellList.TryGetValue(spellId + "-" + (sp.SpellLvl + 1), out s))
			{
				spell_title.text = s.name;
				spell_icon.spriteName = s.iconName + "_mini";
				
				level.text = Localizations.Text("learnNewSpell");
				
				spell_desc.text = s.description;
				
				req.text = Localizations.Text("requires");
				spell_icon_req.spriteName = s.iconName + "_mini";
				int count = staticManager.mageInventory.Where(i => i.Value.GetItem() != null && i.Value.GetItem().InvType == InventoryType.Recipe && int.Parse(i.Value.GetItem().mode) == _id).Count();
				spell_need_count.text = count + "/" + s.needItemsCount;
				
				
				coin_icon.gameObject.SetActive(false);
				
				
				btn_name.text = Localizations.Text("learnBtn");
				spellInfoGo.SetActive(true);
				
				
			}
		}
		else
		{
			// Covers a negative level and a spell already at the max level.
			spellInfoGo.SetActive(false);
			info.text = Localizations.Text("upgradeBarUIMaxLevel");
			
		}
		
		if (TutorialManager.tutorialMode)
		{
			// Hint 14 is shown only on tutorial steps 36, 37, 40 and 41 while spell 11 is open,
			// and hidden otherwise.
			if (TutorialManager.curStep == 37 || TutorialManager.curStep == 36||TutorialManager.curStep==40||TutorialManager.curStep==41)
			{
				if (_id == 11)
				{
					MainMenuManager.inst.tutorial_helpers[14].SetActive(true);
				}
				
				else
				
					MainMenuManager.inst.tutorial_helpers[14].SetActive(false);
			}
			
			else
			
				MainMenuManager.inst.tutorial_helpers[14].SetActive(false);
			
		}
	}
	
	public void Click()
	{
		// Uses the spell data from the last Init. The recipe filter matches on s.id, while Init
		// matches on _id.
		if (staticManager.mageInventory.Where(i => i.Value.GetItem() != null && i.Value.GetItem().InvType == InventoryType.Recipe && int.Parse(i.Value.GetItem().mode) == s.id).Count() >= s.needItemsCount)
		{
			EventManager.TryGradeSpell(_id);
			if (TutorialManager.tutorialMode)
			{
				// Step 37 on spell 11 moves to step 38 and opens page 0. Step 41 on spell 1 sets
				// step 42 locally and then sends it.
				if (TutorialManager.curStep == 37 && _id == 11)
				{
					EventManager.NextTutorialStep(38);
					spellBookManager.inst.OpenPage(0);
				}
				
				if (TutorialManager.curStep == 41 && _id == 1)
				{
					TutorialManager.curStep = 42;
					EventManager.NextTutorialStep(42);
				}
				
			}
		}
		else if(sp.SpellLvl >= 0 && (sp.SpellLvl + 1 <= staticManager.MaxSpellLvl))
		{
			// Too few recipes but still upgradable, so the more-recipes window opens for the next
			// level.
			MoreRecWindow.inst.Init(s, sp.SpellLvl + 1);
		}
	}
}
