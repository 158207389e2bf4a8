/*
 * Drives one deck card in the spellbook. Init reads the player's deck array to pick a state
 * (locked, buyable, cooling down or normal), and UpdateDeck sets the sprite alpha, lock icon,
 * button, price and timer for it. OnClick acts on the stored state: it opens the deck, requests a
 * purchase or opens the speed-up window with the deck's cooldown end time. While cooling down,
 * Update refreshes price and timer every frame and calls Init again when the cooldown ends, so the
 * card switches to its normal look without outside help.
 */
using UnityEngine;
using System;

public class SpellDeckHelper : MonoBehaviour {
	
	public int deckID;
	
	public GameObject mainGo;
	
	public UILabel deckName;
	
	public UISprite mainSprite;
	
	public GameObject lockIconGo;
	
	public GameObject cdGo;
	public UILabel cd_timer;
	
	public GameObject btn;
	public UILabel btn_name;
	
	public UISprite money_icon;
	public UILabel money_value;
	
	/// <summary>
	/// Changed only through UpdateDeck; OnClick and Update branch on it.
	/// </summary>
	private deckinfo_state state = deckinfo_state.NORMAL;
	
	void Start () {
		
		Init();
		
	}
	
	/// <summary>
	/// A card in the LOCK state does nothing on click.
	/// </summary>
	public void OnClick() {
        if (state == deckinfo_state.NORMAL) {
            MainMenuManager.inst.book.OpenDeck(deckID);
        }
        else if (state == deckinfo_state.BUY) {
            EventManager.TryBuyDeck(deckID);
        }
        else if (state == deckinfo_state.COOLDOWN) {
            MainMenuManager.inst.speedUpWindow.OpenSpeedUpUI_deck(staticManager.player_attackDecks[deckID].cooldown, deckID);
        }
	}
	
	/// <summary>
	/// A negative id keeps the inspector-set deckID. Slots past the end of player_attackDecks are
	/// locked; an empty slot is buyable only when the slot before it holds a deck, otherwise it is
	/// locked too.
	/// </summary>
	public void Init(int id = -1) {
		
		if (id >= 0)
			deckID = id;
		
		mainSprite.spriteName = "deck_on_paper_" + deckID;
		
		if (deckID > (staticManager.player_attackDecks.Length - 1)) { // lock deck
			
			UpdateDeck(deckinfo_state.LOCK);
			
		}else if (staticManager.player_attackDecks[deckID] == null) { // for buy
			
			if (staticManager.player_attackDecks[deckID - 1] != null) { // предыдущий открыт
				
				UpdateDeck(deckinfo_state.BUY);
				
			}else { // предыдущий закрыт
				
				UpdateDeck(deckinfo_state.LOCK);
				
			}
			
		}else if (staticManager.player_attackDecks[deckID].cooldown > staticManager.GetUnixTime()) { // на перезарядке
			
			UpdateDeck(deckinfo_state.COOLDOWN);
			
		}else { // нормал
			
			UpdateDeck(deckinfo_state.NORMAL);
			
			deckName.text = staticManager.player_attackDecks[deckID].name;
		}
		
	}
	
	void Update() {
		if (state == deckinfo_state.COOLDOWN) {
			
			// Price is whole minutes left plus one, e.g. 90 s gives 1 + 1 = 2, passed to Coin as
			// an "h:" prefixed reward string for icon and amount.
			int price = (staticManager.player_attackDecks[deckID].cooldown - staticManager.GetUnixTime()) / 60 + 1;
            string reward = "h:" + price;
			money_icon.spriteName = Coin.GetIconReward(reward);
			money_value.text = Coin.GetValue(reward);
			
			cd_timer.text = staticManager.GetReadableTime(staticManager.player_attackDecks[deckID].cooldown - staticManager.GetUnixTime());
			
			// Re-running Init rebuilds the card now that the cooldown has ended, normally moving
			// it to NORMAL.
			if ( staticManager.player_attackDecks[deckID].cooldown <= staticManager.GetUnixTime() ) {
				
				Init(deckID);
				Debug.Log("update deck");
				
			}
			
		}
		
	}
	
	/// <summary>
	/// Every state starts from the dimmed, nameless look; only NORMAL restores full alpha, and Init
	/// writes the deck name after this call returns, so that order matters.
	/// </summary>
	void UpdateDeck(deckinfo_state _state) {
		
		state = _state;
		
		mainSprite.alpha = 0.5f;
		deckName.text = string.Empty;
		lockIconGo.SetActive(_state == deckinfo_state.LOCK);
		
		if (_state == deckinfo_state.BUY) {
			
            btn_name.text = Localizations.Text("buyBtn");

            ResourcePrices _price = null;
            // The buy button is shown only when a non-empty price is configured for this deck id.
            if (staticManager.default_price_deck.TryGetValue(deckID, out _price) && !_price.price.Equals(string.Empty) ) {
				
				money_icon.spriteName = Coin.GetIconReward(_price.price);
				money_value.text = Coin.GetValue(_price.price);
				btn.SetActive(true);
				
			}
			
		}else if (_state == deckinfo_state.COOLDOWN) {
			
            btn_name.text = Localizations.Text("speedUpBtn"); 

            // The first price is whole minutes left, e.g. 150 s gives 2; Update replaces it every
            // following frame with its own formula.
            int price = (staticManager.player_attackDecks[deckID].cooldown - staticManager.GetUnixTime()) / 60;
            string reward = "h:" + price;
			money_icon.spriteName = Coin.GetIconReward(reward);
			money_value.text = Coin.GetValue(reward);
			
			cd_timer.text = staticManager.GetReadableTime(staticManager.player_attackDecks[deckID].cooldown - staticManager.GetUnixTime());
			cdGo.SetActive(true);
			
			btn.SetActive(true);
			
		}else if (_state == deckinfo_state.NORMAL) {
			
			state = _state;
			
			mainSprite.alpha = 1.0f;
			cdGo.SetActive(false);
			btn.SetActive(false);
			
		}
	}
	
}
