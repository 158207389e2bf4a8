/*
 * Fills one deck card from a BattleDeckInfo, sends its id when clicked and, during the tutorial,
 * keeps a helper visible only while no PveDialog is open.
 */
using UnityEngine;

public class BattleDeck : MonoBehaviour
{
    public UISprite deckSprite;
    public UILabel deckName;
    public UILabel spells;
    public BattleDeckInfo iDeck;

    #region TutorialMode
    public GameObject helper;
    #endregion

    public void Init(BattleDeckInfo _deck)
    {
        // A null deck hides the whole card instead of filling it.
        if (_deck == null)
        {
            this.gameObject.SetActive(false);
            return;
        }

        iDeck = _deck;

        // The sprite name is the fixed prefix plus the deck id, e.g. id 3 gives "deck_on_paper_3".
        deckSprite.spriteName = "deck_on_paper_" + _deck.id;
        spells.text = iDeck.availibleSpells + " " + Localizations.Text("deckSpells");
    }

    void Update()
    {
        // This is polled every frame, so the helper follows PveDialog.isOpen as soon as the dialog
        // opens or closes.
        if (TutorialManager.tutorialMode && helper!=null)
        {
            if (PveDialog.isOpen)
                helper.SetActive(false);
            else
                helper.SetActive(true);
        }
    }

    public void OnClick()
    {
        EventManager.TryChooseDeck(iDeck.id);
    }
}
