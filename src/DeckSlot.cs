/*
 * Draws one spell-deck slot in three looks: a spell's mini icon, an empty slot or a locked slot
 * with its unlock price. Init stores the spell and deck ids that OnClick and OnHover read later.
 * Clicking a locked slot asks the server to craft into it, and hovering shows a tooltip from one
 * second after the last Init.
 */
using UnityEngine;

public class DeckSlot : MonoBehaviour {

    public spell Spell;
    public UISprite icon;
    public int slotId;
    public SpellHelper tooltip;
    public UISprite bg;
    public Color defaultC;
    public Color lockC;
    public Color lockIconC;
    public GameObject priceGo;
    public UISprite price_icon;
    public UILabel price_value;
    /// <summary>
    /// Starts at -2, which matches neither Init branch nor the -1 check in OnClick, so a slot that
    /// was never initialised ignores clicks.
    /// </summary>
    private int _spellid = -2;
    private int _deckId;
    /// <summary>
    /// Time of the last Init. OnHover ignores hovers until one second after it: with Init at 10.0
    /// s, a hover at 10.8 s is ignored and one at 11.2 s shows the tooltip.
    /// </summary>
    private float time;

    private bool canTooltip = true;

    public void Init(int spellid, int deckID, bool sendToServer = false)
    {
        time = Time.time;
        _spellid = spellid;
        _deckId = deckID;
        // Zero or more shows a spell, -1 shows a locked slot, and other negative ids only update
        // the stored ids.
        if (spellid >= 0)
        {
            priceGo.SetActive(false);
            Spell = spell.GetSpell(spellid);
            if (Spell != null)
            {
                icon.spriteName = Spell.iconName + "_mini";
                icon.color = defaultC;
                icon.gameObject.SetActive(true);
                bg.color = defaultC;
                canTooltip = true;
            }
            else
            {
                icon.gameObject.SetActive(false);
                bg.color = defaultC;
            canTooltip = false;
            }
        }
        else if (spellid == -1)
        {
            canTooltip = false;
            icon.gameObject.SetActive(true);
            bg.color = lockC;
    
            icon.color = lockIconC;
            ResourcePrices slotPrice;
            // The price is looked up by slotId, not by spell id. If there is no entry, priceGo
            // keeps whatever state it already had.
            if (staticManager.default_price_slot.TryGetValue(slotId, out slotPrice))
            {
                price_icon.spriteName = Coin.GetIconReward(slotPrice.price);
                price_value.text= Coin.GetValue(slotPrice.price);
                priceGo.SetActive(true);
            }

        }

        if (sendToServer)
        {
            // The icon is greyed while the craft request is pending, and Init is called again once
            // the result is known.
            icon.color = Color.gray;
            EventManager.TryCraftSpell(deckID, slotId, spellid);
            // During tutorial step 51, placing a spell moves the tutorial to step 52. OnClick
            // advances step 49 to 50 in the same way.
            if (TutorialManager.curStep == 51)
            {
                EventManager.NextTutorialStep(52);
            }
        }
       
    }
    public void OnClick()
    {
        if (_spellid == -1)
        {
            EventManager.TryCraftSpell(_deckId, slotId, 0);
            if (TutorialManager.curStep == 49)
            {
                EventManager.NextTutorialStep(50);
            }
        }
    }
    public void OnHover(bool isHover)
    {
        if (time+1<Time.time && canTooltip)
        {
            tooltip.InitTooltip(Spell.id, isHover);
        }
    }
}
