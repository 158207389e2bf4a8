// The game's enums. Numbers that the server sends are cast to them without a range check.

/// <summary>
/// Screen the menu shows; MainMenuManager switches its windows when this changes.
/// </summary>
public enum UIState
{
	none,
	loading,
	login,
	register,
	createChar,
	ingamerega,
	mageroom,
	mageroom_battleUI,
	mageroom_battleUI_pve,
	mageroom_battleUI_pvp,
	resource_grade,
	spellbook_main,
	spellbook_decks_attack,
	spellbook_decks_attack_in,
	spellbook_decks_defence,
	spellbook_decks_grade,
	inventory,
	notification,
	shop,
	leaderboard,
	option
}

public enum uiScale { phone }

/// <summary>
/// ToString() gives the code sent to the server and used in sprite names ("en", "ru").
/// </summary>
public enum lang { en, ru }

/// <summary>
/// Numbers as in BotManager's spell table and openResUIType 1..3; ToString() names Localizations keys.
/// </summary>
public enum School { fire = 1, frost = 2, arcane = 3 }

public enum effectType
{
	direct_damage = 1,
	direct_dot = 2,
	dot = 3,
	spread_damage = 4,
	buff = 5,
	debuff = 6,
	shield = 7,
	spread_dot = 8
}

// Server numbers; the code names no member.
public enum Rarity { }
public enum trigger { }

public enum Gender { female = 0, male = 1 }

/// <summary>
/// Keys of BotManager's test spell table.
/// </summary>
public enum AttackSpell
{
	Fireball = 1, IceShards, Explosion, ColdMind, ArcaneStrength, Freeze, EnergyShield, FireArrow,
	Meteor, FireShield, BurningIce, Subzero, IceShield, InnerFire, MentalWeakness
}

/// <summary>
/// Side of a duel: whose turn it is ("curturn") and who a spell hits.
/// </summary>
public enum targetEnum { none = 0, player = 1, bot = 2 }

/// <summary>
/// Server "matchstate", in the order a match runs.
/// </summary>
public enum MatchState { chooseDecks = 0, start = 1, battle = 2, finish = 3 }

public enum deckinfo_state { NORMAL = 0, COOLDOWN = 1, BUY = 2, LOCK = 3 }

public enum InventoryType { Resource = 0, Recipe = 1, Donate = 2, Ads = 3 }

public enum ItemStatus { Normal = 0, New = 1, Equip = 2 }

/// <summary>
/// What RegaHelper does once the connection is up.
/// </summary>
public enum RegaEnum { none, tryLogin, tryRega }

public enum ShopInset { RECIPE, RESOURCE, DONATE }
