using System.Collections.Generic;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;

/*
 * Server commands. Requests are ExtensionRequests named after their method; (room) = sent with the
 * last joined room (the battle room). School and targetEnum travel as their ints.
 *
 * Sent
 *   ActivateSpell (room)        {id}                      card cast in battle
 *   ActivateSpellEnd (room)     {}                        the cast's animation has finished
 *   CheckMyBill                 {mode, originalJson, id, purchaseToken, signature, payload}
 *   ClickSource                 {school}                  collect a resource source
 *   GetLeaderBoard              {}
 *   GetPvpData                  {}
 *   GM_addHard                  {}
 *   GM_addItem                  {id, count}
 *   GradeResource               {school, type}            type 0 storage, 1 source
 *   NextTutorialStep            {step}
 *   ping                        {time}                    float, client seconds
 *   ShopBD                      {}
 *   ShopBuy                     {id}                      shop entry id
 *   ShopBuyRecGradeSpell        {id, count, spellId}
 *   TryAddItem                  {instance}                inventory item id
 *   TryBuyDeck                  {id}
 *   TryBuyMoreRes               {fire, frost, arcane}
 *   TryBuySlot                  {itemId}
 *   TryChooseDeck (room)        {id}
 *   TryCraftSpell               {deckId, slotId, spellId}
 *   TryGradeSpell               {spellId}
 *   TryInGameReg                {loginLvl, login, hash}   the password stays on the client
 *   TryQuest                    {zone}
 *   TrySpeedUpDeck              {deckId}
 *   TrySpeedUpRes               {resId}
 *   TrySpeedUpSpellCraft        {deckId, slotId}
 *   TrySpeedUpSpellGrade        {spellId}
 *   TryStartPvp                 {index}                   0..2, the PvP card
 *   UpdateStatusItem            {instance}
 *   by callers through Request/RequestRoom: JoinBattle {rndBot}, CreateChar {charName, gender},
 *   ClientLoadLevel (room) {level}, BackToMageRoom (room) {level}
 *   AdsWatched                  {}                        the shop's ad was watched to the end (staticManager)
 *
 * Received (every key optional unless said)
 *   PlayerData, UpdatePlayer    the whole player or any part of it:
 *       mage {Mage.fromObj keys, league}; leagueUser {LeagueUser keys} (the player's own line);
 *       res {keys named as GuiState fields: player_Res_Fire/Frost/Arcane/Hard,
 *            fire|frost|arcane _source_ / _storage_ lvl, upd_time, _source_click (int),
 *            _price_cur / _price_next (objects with ResourcePrices keys)};
 *       player {gender, ads_count, spellProgress [{SpellID, SpellLvl}]};
 *       itemList [ItemTemplate]; inventory [ItemInventory]; questList [QuestInfo];
 *       spellList [spell] (kept as "id-lvl"); decks [SpellDeck]; deckId (the deck changed);
 *       default_price_slot, default_price_deck [{id, ResourcePrices keys}]; baseSlotPrice
 *   NoChar                      {}                        no character yet: create one
 *   ShopBD                      {items [ShopItem]}
 *   GetLeaderBoard              {users [LeagueUser], league {League}, leagueUser {LeagueUser}}
 *   GetPvpData                  {list [{user {LeagueUser}, honor, res}]}
 *   TutorialStep                {step, txt}               step 0 ends the tutorial
 *   Error                       {code}                    ErrorEvent code
 *   NotEnoughRes                {fire, frost, arcane, hard} missing amounts
 *   NoDeck                      {}                        no ready deck to fight with
 *   ShopBuy, CheckMyBill        {}                        purchase done
 *   TryInGameReg                {}                        registration done: no longer a guest
 *   BattleState                 {player {battlePlayer}, enemy {battlePlayer},
 *                                scene {matchstate, curturn}} (send before the game room join)
 *   ChooseDeck                  {decks [BattleDeckInfo {id, availibleSpells}]} up to 5
 *   SpellCast                   {caster, spellId, lvl, value}  caster targetEnum; value damage
 *   BattleEnd                   {loser, reward {Reward}}  loser targetEnum
 *   ping                        {time}                    the time sent back
 */
public static class EventManager
{
	public static float pingCount;		// last round trip, ms

	static int regLvl;
	static string regLogin, regPass;

	#region Requests
	public static void Request(IRequest request)
	{
		if (ServerListner.srv != null && ServerListner.srv.IsConnected)
			ServerListner.srv.Send(request);
	}

	public static void Request(string cmd, ISFSObject data)
	{
		Request(new ExtensionRequest(cmd, data));
	}

	public static void RequestRoom(string cmd, ISFSObject data)
	{
		if (ServerListner.srv != null && ServerListner.srv.IsConnected)
			ServerListner.srv.Send(new ExtensionRequest(cmd, data, ServerListner.srv.LastJoinedRoom));
	}

	static ISFSObject Ints(params object[] kv)
	{
		ISFSObject o = new SFSObject();
		for (int i = 0; i < kv.Length; i += 2)
			o.PutInt((string)kv[i], (int)kv[i + 1]);
		return o;
	}

	public static void ActivateSpell(int id) { RequestRoom("ActivateSpell", Ints("id", id)); }
	public static void ActivateSpellEnd() { RequestRoom("ActivateSpellEnd", new SFSObject()); }
	public static void TryChooseDeck(int id) { RequestRoom("TryChooseDeck", Ints("id", id)); }

	public static void CheckMyBill(string mode, string originalJson, int id, string purchaseToken, string signature, string payload)
	{
		ISFSObject o = Ints("id", id);
		o.PutUtfString("mode", mode);
		o.PutUtfString("originalJson", originalJson);
		o.PutUtfString("purchaseToken", purchaseToken);
		o.PutUtfString("signature", signature);
		o.PutUtfString("payload", payload);
		Request("CheckMyBill", o);
	}

	public static void ClickSource(School school) { Request("ClickSource", Ints("school", (int)school)); }
	public static void GetLeaderBoard() { Request("GetLeaderBoard", new SFSObject()); }
	public static void GetPvpData() { Request("GetPvpData", new SFSObject()); }
	public static void GM_addHard() { Request("GM_addHard", new SFSObject()); }
	public static void GM_addItem(int id, int count) { Request("GM_addItem", Ints("id", id, "count", count)); }
	public static void GradeResource(School school, int type) { Request("GradeResource", Ints("school", (int)school, "type", type)); }
	public static void NextTutorialStep(int step) { Request("NextTutorialStep", Ints("step", step)); }

	public static void ping()
	{
		ISFSObject o = new SFSObject();
		o.PutFloat("time", Time.realtimeSinceStartup);
		Request("ping", o);
	}

	public static void ShopBD() { Request("ShopBD", new SFSObject()); }
	public static void ShopBuy(int id) { Request("ShopBuy", Ints("id", id)); }
	public static void ShopBuyRecGradeSpell(int id, int count, int spellId) { Request("ShopBuyRecGradeSpell", Ints("id", id, "count", count, "spellId", spellId)); }
	public static void TryAddItem(int instance) { Request("TryAddItem", Ints("instance", instance)); }
	public static void TryBuyDeck(int id) { Request("TryBuyDeck", Ints("id", id)); }
	public static void TryBuyMoreRes(int fire, int frost, int arcane) { Request("TryBuyMoreRes", Ints("fire", fire, "frost", frost, "arcane", arcane)); }
	public static void TryBuySlot(int itemId) { Request("TryBuySlot", Ints("itemId", itemId)); }
	public static void TryCraftSpell(int deckId, int slotId, int spellId) { Request("TryCraftSpell", Ints("deckId", deckId, "slotId", slotId, "spellId", spellId)); }
	public static void TryGradeSpell(int spellId) { Request("TryGradeSpell", Ints("spellId", spellId)); }

	/// <summary>
	/// The login and password are kept until the server confirms, then saved as the new sign-in.
	/// </summary>
	public static void TryInGameReg(int loginLvl, string login, string hash, string pass)
	{
		regLvl = loginLvl;
		regLogin = login;
		regPass = pass;
		ISFSObject o = Ints("loginLvl", loginLvl);
		o.PutUtfString("login", login);
		o.PutUtfString("hash", hash);
		Request("TryInGameReg", o);
	}

	public static void TryQuest(int zone) { Request("TryQuest", Ints("zone", zone)); }
	public static void TrySpeedUpDeck(int deckId) { Request("TrySpeedUpDeck", Ints("deckId", deckId)); }
	public static void TrySpeedUpRes(int resId) { Request("TrySpeedUpRes", Ints("resId", resId)); }
	public static void TrySpeedUpSpellCraft(int deckId, int slotId) { Request("TrySpeedUpSpellCraft", Ints("deckId", deckId, "slotId", slotId)); }
	public static void TrySpeedUpSpellGrade(int spellId) { Request("TrySpeedUpSpellGrade", Ints("spellId", spellId)); }
	public static void TryStartPvp(int index) { Request("TryStartPvp", Ints("index", index)); }
	public static void UpdateStatusItem(int instance) { Request("UpdateStatusItem", Ints("instance", instance)); }
	#endregion

	#region Scenes and helpers
	/// <summary>
	/// Level 0 is the mage room, the only level the game loads by number.
	/// </summary>
	public static void LoadLevel(int level)
	{
		Application.LoadLevel("magician_room");
		staticManager.gui.LoadLevelValue = 1;
	}

	/// <summary>
	/// Every game room (SB_n, QB_n, PvP_n) plays in the one battle scene; n picks nothing yet.
	/// </summary>
	public static void LoadBattleLevel(int level)
	{
		Application.LoadLevel("battle");
		staticManager.gui.LoadLevelValue = 1;
	}

	public static string CalculateMD5Hash(string input)
	{
		byte[] hash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(input));
		StringBuilder sb = new StringBuilder();
		foreach (byte b in hash)
			sb.Append(b.ToString("x2"));
		return sb.ToString();
	}
	#endregion

	#region Server messages
	public static void Recive(string cmd, ISFSObject data)
	{
		switch (cmd)
		{
		case "PlayerData":
		case "UpdatePlayer":
			ApplyPlayer(data);
			break;
		case "NoChar":
			staticManager.gui.state = UIState.createChar;
			break;
		case "ShopBD":
			ShopManager.inst.SetBD(ShopItem.GetArray(data.GetSFSArray("items")));
			break;
		case "GetLeaderBoard":
			LeagueUser me = OwnLeagueLine();
			if (data.ContainsKey("league"))
				staticManager.mage.league = new League(data.GetSFSObject("league"));
			SetLeagueUser(data, me);
			LeaderBoard.inst.SetBD(LeagueUser.fromArray(data.GetSFSArray("users")));
			break;
		case "GetPvpData":
			ISFSArray list = data.GetSFSArray("list");
			PvPData[] pvp = new PvPData[list.Count];
			for (int i = 0; i < list.Count; i++)
			{
				ISFSObject o = list.GetSFSObject(i);
				pvp[i] = new PvPData(new LeagueUser(o.GetSFSObject("user")), o.GetInt("honor"), o.GetUtfString("res"));
			}
			PvPChoose.inst.SetBD(pvp);
			break;
		case "TutorialStep":
			if (data.GetInt("step") > 0)
				TutorialManager.Step(data.GetInt("step"), data.ContainsKey("txt") ? data.GetUtfString("txt") : "");
			else
				TutorialManager.tutorialMode = false;
			break;
		case "Error":
			ErrorEvent.Code((short)data.GetInt("code"));
			break;
		case "NotEnoughRes":
			MainMenuManager.inst.moreResWindow.OpenUI(data.GetInt("fire"), data.GetInt("frost"), data.GetInt("arcane"), data.GetInt("hard"));
			break;
		case "NoDeck":
			MainMenuManager.inst.notDeckWin.Open();
			break;
		case "ShopBuy":
		case "CheckMyBill":
			MainMenuManager.inst.shopSuccess.Open();
			break;
		case "TryInGameReg":
			RegaHelper._lvl = regLvl;
			RegaHelper._log = regLogin;
			RegaHelper._pas = regPass;
			PlayerPrefs.SetString("login", regLogin);
			PlayerPrefs.SetString("pass", regPass);
			PlayerPrefs.SetInt("loginLvl", regLvl);
			staticManager.gui.state = UIState.mageroom;
			break;
		case "BattleState":
			ApplyBattle(data);
			break;
		case "ChooseDeck":
			ISFSArray decks = data.GetSFSArray("decks");
			BattleDeckInfo[] d = new BattleDeckInfo[5];
			for (int i = 0; i < decks.Count && i < 5; i++)
				d[i] = new BattleDeckInfo(decks.GetSFSObject(i));
			BattleGUIManager.inst.OpenChooseDeckUI(d[0], d[1], d[2], d[3], d[4]);
			break;
		case "SpellCast":
			CastSpell(data);
			break;
		case "BattleEnd":
			targetEnum loser = (targetEnum)data.GetInt("loser");
			staticManager.BattleScene.state = MatchState.finish;
			BattleManager.PlayWin(loser == targetEnum.bot ? targetEnum.player : targetEnum.bot);
			winWindow win = BattleGUIManager.inst.winPopup.GetComponent<winWindow>();
			win.name_victory.text = Localizations.Text(loser == targetEnum.bot ? "victory" : "defeat");
			win.Init(data.ContainsKey("reward") ? new Reward(data.GetSFSObject("reward")) : new Reward());
			BattleGUIManager.inst.winPopup.SetActive(true);
			break;
		case "ping":
			pingCount = (Time.realtimeSinceStartup - data.GetFloat("time")) * 1000f;
			break;
		default:
			DebugMsg.Warning("Unknown server command " + cmd);
			break;
		}
	}

	static void ApplyPlayer(ISFSObject data)
	{
		int upgraded = 0;	// a spell whose level rose: the book plays its school's effect
		LeagueUser me = OwnLeagueLine();
		if (data.ContainsKey("mage"))
		{
			int oldLvl = staticManager.mage != null ? staticManager.mage.lvl : 0;
			staticManager.mage = Mage.fromObj(data.GetSFSObject("mage"));
			if (oldLvl > 0 && staticManager.mage.lvl > oldLvl)
				staticManager.newLvl = staticManager.mage.lvl;
		}
		SetLeagueUser(data, me);
		if (data.ContainsKey("res"))
			SetFields(staticManager.gui, data.GetSFSObject("res"));
		if (data.ContainsKey("player"))
		{
			ISFSObject p = data.GetSFSObject("player");
			if (p.ContainsKey("gender"))
				staticManager.player.gender = p.GetInt("gender");
			if (p.ContainsKey("ads_count"))
				staticManager.player.ads_count = p.GetInt("ads_count");
			if (p.ContainsKey("spellProgress"))
			{
				ISFSArray a = p.GetSFSArray("spellProgress");
				Dictionary<int, SpellProgress> old = staticManager.player.spellProgress;
				staticManager.player.spellProgress = new Dictionary<int, SpellProgress>();
				for (int i = 0; i < a.Count; i++)
				{
					SpellProgress sp = new SpellProgress(a.GetSFSObject(i));
					staticManager.player.spellProgress[sp.SpellID] = sp;
					if (old.ContainsKey(sp.SpellID) && sp.SpellLvl > old[sp.SpellID].SpellLvl)
						upgraded = sp.SpellID;
				}
			}
		}
		if (data.ContainsKey("itemList"))
			staticManager.itemList = ItemTemplate.GetArray(data.GetSFSArray("itemList"));
		if (data.ContainsKey("inventory"))
			staticManager.mageInventory = ItemInventory.GetArray(data.GetSFSArray("inventory"));
		if (data.ContainsKey("questList"))
			staticManager.questList = QuestInfo.GetArray(data.GetSFSArray("questList"));
		if (data.ContainsKey("spellList"))
		{
			ISFSArray a = data.GetSFSArray("spellList");
			staticManager.spellList = new Dictionary<string, spell>();
			for (int i = 0; i < a.Count; i++)
			{
				spell s = spell.FromSFSObject(a.GetSFSObject(i));
				staticManager.spellList[s.id + "-" + s.lvl] = s;
			}
		}
		if (data.ContainsKey("decks"))
			staticManager.player_attackDecks = SpellDeck.fromSfsArray(data.GetSFSArray("decks"));
		if (data.ContainsKey("default_price_slot"))
			staticManager.default_price_slot = Prices(data.GetSFSArray("default_price_slot"));
		if (data.ContainsKey("default_price_deck"))
			staticManager.default_price_deck = Prices(data.GetSFSArray("default_price_deck"));
		if (data.ContainsKey("baseSlotPrice"))
			staticManager.baseSlotPrice = data.GetInt("baseSlotPrice");
		staticManager.gui.isLoadedData = true;

		if (staticManager.gui.state == UIState.loading || staticManager.gui.state == UIState.createChar)
			staticManager.gui.state = UIState.mageroom;
		if (MainMenuManager.inst != null)
		{
			MainMenuManager.inst.UpdateCoins();
			// The room is already up, so the level-up window its Start shows is opened here.
			if (staticManager.newLvl > 0)
			{
				GameObject o = UnityEngine.Object.Instantiate(ResourceManager.Load("LvlWindow")) as GameObject;
				o.GetComponent<LvlWindow>().Init(staticManager.newLvl);
				staticManager.newLvl = -1;
			}
			spell up = upgraded > 0 ? spell.GetSpell(upgraded) : null;
			if (up != null)
				MainMenuManager.inst.bookAnim.PlayFX(up.school);
			if (data.ContainsKey("inventory") && staticManager.mage != null)
				MainMenuManager.inst.InventoryComp.SetInventory(staticManager.mage.slotMax);
		}
		EventAggregator.UpdatePlayer.Publish(data.ContainsKey("deckId") ? data.GetInt("deckId") : 0);
	}

	static LeagueUser OwnLeagueLine()
	{
		return staticManager.mage != null && staticManager.mage.league != null ? staticManager.mage.league.me : null;
	}

	// A new league without "leagueUser" keeps the player's line from before (an empty one when there was none).
	static void SetLeagueUser(ISFSObject data, LeagueUser before)
	{
		if (staticManager.mage != null && staticManager.mage.league != null)
			staticManager.mage.league.me = data.ContainsKey("leagueUser") ? new LeagueUser(data.GetSFSObject("leagueUser"))
				: before ?? new LeagueUser();
	}

	static Dictionary<int, ResourcePrices> Prices(ISFSArray a)
	{
		Dictionary<int, ResourcePrices> d = new Dictionary<int, ResourcePrices>();
		for (int i = 0; i < a.Count; i++)
			d[a.GetSFSObject(i).GetInt("id")] = new ResourcePrices(a.GetSFSObject(i));
		return d;
	}

	/// <summary>
	/// Copies each key onto the field of that name (int, float or ResourcePrices).
	/// </summary>
	static void SetFields(object target, ISFSObject obj)
	{
		foreach (string key in obj.GetKeys())
		{
			FieldInfo f = target.GetType().GetField(key);
			if (f == null)
				continue;
			if (f.FieldType == typeof(int))
				f.SetValue(target, obj.GetInt(key));
			else if (f.FieldType == typeof(float))
				f.SetValue(target, obj.GetFloat(key));
			else if (f.FieldType == typeof(ResourcePrices))
				f.SetValue(target, new ResourcePrices(obj.GetSFSObject(key)));
		}
	}

	static void ApplyBattle(ISFSObject data)
	{
		MatchState oldState = staticManager.BattleScene != null ? staticManager.BattleScene.state : MatchState.chooseDecks;
		if (data.ContainsKey("player"))
			staticManager.BattlePlayer = new battlePlayer(data.GetSFSObject("player"));
		if (data.ContainsKey("enemy"))
			staticManager.BattleEnemy = new battlePlayer(data.GetSFSObject("enemy"));
		if (data.ContainsKey("scene"))
			staticManager.BattleScene = new battleScene(data.GetSFSObject("scene"));
		if (BattleGUIManager.inst == null)
			return;
		if (staticManager.BattleScene.state != MatchState.chooseDecks)
			BattleGUIManager.inst.bDecksGo.SetActive(false);
		// The coin shows who begins: clip coin1 for the player, coin2 for the enemy.
		if (staticManager.BattleScene.state == MatchState.start && oldState != MatchState.start && BattleGUIManager.inst.cs != null)
			BattleGUIManager.inst.cs.StartAnim(staticManager.BattleScene.curTurn == targetEnum.player ? 0 : 1);
		BattleGUIManager.inst.updateData();
		BattleGUIManager.inst.UpdateEffectsUi();
		BattleManager.UpdateEffectsGo();
	}

	/// <summary>
	/// Plays a cast as BotManager does: attacks and debuffs fly at the other side, shields land on
	/// the caster and buffs on the other side. The enemy's cards are also shown beside the board.
	/// </summary>
	static void CastSpell(ISFSObject data)
	{
		targetEnum caster = (targetEnum)data.GetInt("caster");
		targetEnum target = caster == targetEnum.player ? targetEnum.bot : targetEnum.player;
		spell sp = data.ContainsKey("lvl") ? spell.GetSpell(data.GetInt("spellId"), data.GetInt("lvl")) : spell.GetSpell(data.GetInt("spellId"));
		if (sp == null)
			return;
		int value = data.ContainsKey("value") ? data.GetInt("value") : 0;
		DebugMsg.BattleLog(caster + " casts " + sp.name + " " + value);
		if (caster == targetEnum.bot && EnemySpellToolTip.i != null)
			EnemySpellToolTip.i.AddSpell(sp);
		if (sp.effect_type == effectType.shield)
		{
			BattleManager.PlayShield(caster, sp, value);
			ActivateSpellEnd();
		}
		else if (sp.effect_type == effectType.buff)
			BattleManager.PlayBaff(target, sp);
		else
			BattleManager.PlayAttack(target, sp, value);
	}
	#endregion
}
