/*
 * Shows a window when the player holds enough recipes to learn or upgrade a spell, and can open
 * the spellbook from it.
 */
using UnityEngine;
using System;
using System.Linq;

public class NewRecieptWindow : MonoBehaviour {
	public static NewRecieptWindow inst;
	public GameObject go;
	public UILabel text;
	public CardTemplate card;

	void Awake()
	{
		inst = this;
	}

	bool isShowing;
	public void CheckIt()
	{
		// Once the window has been shown, later calls return at once; Close does not reset this
		// flag.
		if (isShowing)
			return;

		SpellProgress sp = null;
		// The loop condition skips every spell in tutorial mode.
		for (int i = 1; i <= staticManager.SpellServerCount && !TutorialManager.tutorialMode; i++)
		{
			sp = null;
			spell s = null;
			staticManager.player.spellProgress.TryGetValue(i, out sp);
			if (sp == null)
			{
				sp = new SpellProgress(i);
			}

			if (sp.SpellLvl >= 0 && (sp.SpellLvl + 1 <= staticManager.MaxSpellLvl))
			{
				// Next-level data is keyed as id-level, so spell 4 at level 1 looks up "4-2".
				if (staticManager.spellList.TryGetValue(i + "-" + (sp.SpellLvl + 1), out s))
				{
					// Counts recipe items whose mode parses to this spell id.
					int count = staticManager.mageInventory.Where(a => a.Value.GetItem() != null && a.Value.GetItem().InvType == InventoryType.Recipe && int.Parse(a.Value.GetItem().mode) == i).Count();

					// The scan does not stop here, so if several spells qualify, the last one is
					// shown.
					if (count >= s.needItemsCount && count > 0)
					{
						card.Spell = s;
						card.Init(true);

						text.text = string.Format(Localizations.Text("spellReadyWindow"), s.name);
						go.SetActive(true);
						
						isShowing = true;
					}
				}
			}
		}
	}
	public void Close()
	{
		go.SetActive(false);
	}

	public void OpenBook()
	{
		Close();
		MainMenuGUILogic.instance.ClickJoinBook();
	}
}
