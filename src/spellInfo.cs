/*
 * Converts deck data between SmartFox objects and two types: spellInfo for one slot and SpellDeck
 * for a named deck. Incoming arrays are placed by their own index field, slotId or deckId, not by
 * their order.
 */
using UnityEngine;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;

public class spellInfo
{
	public int slotId;
	public int spellId;
	public int endCraftTime;
	public deckinfo_state status;
	public spellInfo(int _slotId, int _spellId, int _startCraftTime, int _status){
		slotId = _slotId;
		spellId = _spellId;
		// endCraftTime is read from the startCraftTime key and written back under that key, so the
		// value round-trips unchanged.
		endCraftTime = _startCraftTime;
		status = (deckinfo_state)_status;
	}

	public static spellInfo fromSfSObj(ISFSObject data){
		return new spellInfo(
			data.GetInt("slotId"),
			data.GetInt("spellId"),
			data.GetInt("startCraftTime"),
			data.GetInt("status")
		);
	}

	public SFSObject toSfsObj(){
		SFSObject obj = new SFSObject();
		obj.PutInt("slotId", slotId);
		obj.PutInt("spellId", spellId);
		obj.PutInt("startCraftTime", endCraftTime);
		obj.PutInt("status", (int)status);
		return obj;
	}

	public static spellInfo[] fromSfsArray(ISFSArray data){
		spellInfo [] items = new spellInfo[data.Size()];
		for (int j = 0; j < data.Size(); j++) {
			var d = fromSfSObj(data.GetSFSObject(j));
			// The array is as long as the entry count, so slot ids must lie in 0 to size minus 1.
			// With 3 entries, a slotId of 3 throws, and a repeated slotId leaves another index
			// null.
			items[d.slotId] = d;
		}
		
		return items;
	}
	
	public static SFSArray toSfsArray(spellInfo [] from){
		SFSArray arr = new SFSArray();
		foreach (var item in from) {
			arr.AddSFSObject(item.toSfsObj());
		}
		return arr;
	}
	
	}

public class SpellDeck{
	public int deckID;
	public string name = "null name";
	public string status = "null status";
	/// <summary>
	/// Ten empty slots by default; the constructor replaces this array with the one it is given.
	/// </summary>
	public spellInfo [] spells = new spellInfo[10];
	public deckinfo_state state;
	public int cooldown = 0;
	public int price_fire = 0;
	public int price_frost = 0;
	public int price_arcane = 0;
	public int price_hard = 0;
	public SpellDeck(int _deckID, string _name, int _status, spellInfo [] _spells, int _cd){
		deckID = _deckID;
		name = _name;
		state = (deckinfo_state)_status;
		spells = _spells;
		cooldown = _cd;
	}

	public static  SpellDeck fromSfSObj(ISFSObject data){
		return new SpellDeck(
			data.GetInt("deckId"),
			data.GetUtfString("deckName"),
			data.GetInt("status"),
			spellInfo.fromSfsArray(data.GetSFSArray("spells")),
			data.ContainsKey("cooldown")?
				data.GetInt("cooldown"):
				0
			);
	}

	public SFSObject toSfsObj(){
		SFSObject obj = new SFSObject();
		obj.PutInt("deckId", deckID);
		obj.PutUtfString("deckName", name);
		// Only id, name and spells are written; state, cooldown and prices are not.
		obj.PutSFSArray("spells", spellInfo.toSfsArray(spells));
		return obj;
	}

	public static  SpellDeck [] fromSfsArray(ISFSArray data){
		// Holds at most five decks, indexed by deckId 0 to 4; ids with no entry stay null.
		SpellDeck [] items = new SpellDeck[5];
		for (int j = 0; j < data.Size(); j++) {
			var d = fromSfSObj(data.GetSFSObject(j));
			
			DebugMsg.Log(data.GetSFSObject(j).GetDump() + " " + d.deckID);
			
			items[d.deckID] = d;
		}
		
		return items;
	}

}
