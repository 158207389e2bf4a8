using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using Sfs2X.Entities.Data;

/// <summary>
/// Game-wide state shared by every scene: settings, the player's data from the server, the game's
/// item, quest and spell tables, and small helpers.
/// </summary>
public static class staticManager
{
	// Settings
	public static string ip = "127.0.0.1";
	public static int port = 9933;
	public static string serverName = "MageZone";
	public static string clientVersion = "1.0";
	public static string androidKey = "YOUR_ANDROID_PUBLIC_KEY";
	public static string portalURL = "http://127.0.0.1/message";
	public static string copyright = "(c) 2015";
	public static string mainV_data = "0";
	public static string mainV_obb = "0";
	public static int MaxSpellLvl = 5;
	public static int SpellServerCount = 15;
	public static int baseSlotPrice = 10;

	public static lang clinetLang = lang.en;
	public static bool isMusicMute;
	public static bool isFxMute;

	public static int curScene = -1;
	public static int lastLoginTime;
	public static int newLvl = -1;

	// Player
	public static GuiState gui = new GuiState();
	public static Mage mage;
	public static PlayerData player = new PlayerData();
	public static Dictionary<int, ItemInventory> mageInventory = new Dictionary<int, ItemInventory>();
	public static SpellDeck[] player_attackDecks = new SpellDeck[0];

	// Game tables
	public static Dictionary<int, ItemTemplate> itemList = new Dictionary<int, ItemTemplate>();
	public static Dictionary<int, QuestInfo> questList = new Dictionary<int, QuestInfo>();
	public static Dictionary<string, spell> spellList = new Dictionary<string, spell>();
	public static Dictionary<int, ResourcePrices> default_price_deck = new Dictionary<int, ResourcePrices>();
	public static Dictionary<int, ResourcePrices> default_price_slot = new Dictionary<int, ResourcePrices>();

	// Battle
	public static battlePlayer BattlePlayer;
	public static battlePlayer BattleEnemy;
	public static battleScene BattleScene;

	private static Dictionary<int, spell> shortlist;

	private static readonly int startUnixTime = (int)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;

	/// <summary>
	/// Unix seconds: the time at start plus the engine's real time since then.
	/// </summary>
	public static int GetUnixTime()
	{
		return startUnixTime + (int)Time.realtimeSinceStartup;
	}

	/// <summary>
	/// "H:MM:SS" from an hour on, else "MM:SS"; a negative time shows as "00:00".
	/// </summary>
	public static string GetReadableTime(int seconds)
	{
		if (seconds < 0)
			seconds = 0;
		int h = seconds / 3600, m = seconds / 60 % 60, s = seconds % 60;
		return h > 0 ? string.Format("{0}:{1:00}:{2:00}", h, m, s) : string.Format("{0:00}:{1:00}", m, s);
	}

	/// <summary>
	/// The player's spells by id, each at its level (a level-0 spell is the level-1 entry with lvl 0).
	/// Kept until ClearShortlist.
	/// </summary>
	public static Dictionary<int, spell> GetSpellList()
	{
		if (shortlist == null)
		{
			shortlist = new Dictionary<int, spell>();
			foreach (SpellProgress sp in player.spellProgress.Values)
			{
				spell s = spell.GetSpell(sp.SpellID, sp.SpellLvl);
				if (s != null)
					shortlist[sp.SpellID] = s;
			}
		}
		return shortlist;
	}

	public static void ClearShortlist()
	{
		shortlist = null;
	}

	/// <summary>
	/// Language from the device, sound flags as optionWindow keeps them (1 = on).
	/// </summary>
	public static void InitLang()
	{
		clinetLang = Application.systemLanguage == SystemLanguage.Russian ? lang.ru : lang.en;
		isMusicMute = PlayerPrefs.GetInt("isMusic", 1) == 0;
		isFxMute = PlayerPrefs.GetInt("isFx", 1) == 0;
	}

	/// <summary>
	/// Drops the player's data after a lost connection; the menu goes back to login.
	/// </summary>
	public static void Clear()
	{
		mage = null;
		player = new PlayerData();
		mageInventory = new Dictionary<int, ItemInventory>();
		player_attackDecks = new SpellDeck[0];
		gui = new GuiState();
		gui.state = UIState.login;
		BattlePlayer = null;
		BattleEnemy = null;
		BattleScene = null;
		newLvl = -1;
		shortlist = null;
	}

	public static string GetPlatform()
	{
		return Application.platform.ToString().ToLower();
	}

	public static void ShowAdsNormal()
	{
		if (Advertisement.IsReady("video"))
			Advertisement.Show("video", new ShowOptions());
	}

	/// <summary>
	/// The shop's ad item: the server is told once the ad was watched to the end.
	/// </summary>
	public static void ShowAdsClicked()
	{
		if (!Advertisement.IsReady("rewardedVideo"))
			return;
		ShowOptions options = new ShowOptions();
		options.resultCallback = result =>
		{
			if (result == ShowResult.Finished)
				EventManager.Request("AdsWatched", new SFSObject());
		};
		Advertisement.Show("rewardedVideo", options);
	}
}

/// <summary>
/// What the menu shows: the screen, the player's resources and their sources and storages.
/// </summary>
public class GuiState
{
	public UIState state;
	public uiScale scale;
	public bool isLoadedData;
	public float LoadLevelValue;
	public int openResUIType;
	public int spellDeckOpenId;

	public int player_Res_Fire;
	public int player_Res_Frost;
	public int player_Res_Arcane;
	public int player_Res_Hard;

	public int fire_source_lvl, frost_source_lvl, arcane_source_lvl;
	public int fire_source_click, frost_source_click, arcane_source_click;
	public int fire_source_upd_time, frost_source_upd_time, arcane_source_upd_time;
	public ResourcePrices fire_source_price_cur, frost_source_price_cur, arcane_source_price_cur;
	public ResourcePrices fire_source_price_next, frost_source_price_next, arcane_source_price_next;

	public int fire_storage_lvl, frost_storage_lvl, arcane_storage_lvl;
	public int fire_storage_upd_time, frost_storage_upd_time, arcane_storage_upd_time;
	public ResourcePrices fire_storage_price_cur, frost_storage_price_cur, arcane_storage_price_cur;
	public ResourcePrices fire_storage_price_next, frost_storage_price_next, arcane_storage_price_next;
}

public class PlayerData
{
	/// <summary>
	/// 1 male, 0 female, -1 before the character is created.
	/// </summary>
	public int gender = -1;
	public int ads_count;
	public Dictionary<int, SpellProgress> spellProgress = new Dictionary<int, SpellProgress>();
}
