// Shared setup of the tests: each test starts from the engine's reset with the stand-ins switched back
// off and the game's static state dropped, and drives the game with frames, clicks and server replies.
using System;
using Sfs2X;
using Sfs2X.Entities.Data;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test class. xUnit builds a new instance for each test, so this constructor runs
/// before every test. Many of the fields it resets are static, which is why the assembly-level
/// attribute runs the tests one at a time rather than in parallel.
/// </summary>
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// The engine, server, billing, ads and notification hosts are reset first, then the game's own
    /// static fields. Scenes are registered last, after everything above is cleared, so each test
    /// registers them afresh.
    /// </summary>
    protected GameTest()
    {
        Host.Reset();
        GameServer.Reset();
        FB.ResetForTests();
        IAP.ResetForTests();
        UnityEngine.Advertisements.Advertisement.SetReadyForTests(false);
        Notifications.DeviceNotifications.Reset();
        // Login, tutorial, menu and dialog flags are static and outlive a test instance. Left set,
        // they would start the next test already logged in, mid-tutorial or with a dialog open.
        ServerListner.srv = null;
        ServerListner.isLogined = false;
        RegaHelper._lvl = -1;
        TutorialManager.tutorialMode = false;
        TutorialManager.curStep = 0;
        MainMenuGUILogic.tryLogin = MainMenuGUILogic.tryRega = false;
        PveDialog.isOpen = false;
        staticManager.Clear();
        // A fresh GuiState is set after Clear, so no UI state from an earlier test carries over.
        staticManager.gui = new GuiState();
        Scenes.Register();
    }

    /// <summary>
    /// Empty here. Derived classes may override it to clean up after their own tests.
    /// </summary>
    public virtual void Dispose() { }

    protected static void Frames(int n)
    {
        // Runs exactly n engine frames. Zero or a negative n runs none.
        for (int i = 0; i < n; i++) Host.Frame();
    }

    protected static void Run(float seconds) => Host.Run(seconds);

    // Frames until the condition holds (at most maxFrames); returns whether it did.
    protected static bool Until(Func<bool> done, int maxFrames = 500)
    {
        // The condition is checked before each frame, so a condition that already holds costs no
        // frames. The loop stops on the first frame after which it holds.
        for (int i = 0; i < maxFrames && !done(); i++) Host.Frame();
        // The condition is checked once more rather than trusting the loop counter. A condition
        // that became true on the last allowed frame still reports true, and a timeout reports
        // false.
        return done();
    }

    // Starts the first scene as the start does and runs until the mage room is up.
    protected static void StartGame(bool genuine = true)
    {
        Application.SetGenuineForTests(genuine);
        Application.LoadLevel(0);
        // Waits, at most 500 frames by default, for the room scene to become the loaded level. The
        // three extra frames let the room run past its first updates before the test acts.
        Until(() => Application.loadedLevelName == Scenes.Room);
        Frames(3);
    }

    // Logs a player in as the game does (saved login, then the room join), then sends the player data.
    protected static void LoginPlayer(string login = "mage@example.com", string pass = "secret", ISFSObject data = null)
    {
        // The saved login is read by the game on start, so it must be stored before StartGame
        // loads the first scene.
        PlayerPrefs.SetString("login", login);
        PlayerPrefs.SetString("pass", pass);
        PlayerPrefs.SetInt("loginLvl", 1);
        StartGame();
        // Waits for both the login flag and the join of the room named MageRoom. Sending the
        // player data before the join would reach a player not yet in the room.
        Until(() => ServerListner.isLogined && ServerListner.srv != null && ServerListner.srv.LastJoinedRoom != null
            && ServerListner.srv.LastJoinedRoom.Name == "MageRoom");
        // A null argument falls back to the default PlayerData below.
        GameServer.SendExtension("PlayerData", data ?? PlayerData());
        Frames(3);
    }

    // Presses and releases the left button over the room collider, the click falling through the UI.
    protected static void Click(string colliderName)
    {
        Camera cam = Camera.main;
        Vector3 d = GameObject.Find(colliderName).transform.position - cam.transform.position;
        // k is the focal length in pixels: half the screen height over the tangent of half the
        // vertical field of view (fieldOfView * π / 360 is that half-angle in radians). For a
        // 1080-pixel-high screen and a 60° field, tan 30° ≈ 0.577, so k ≈ 935.
        float k = Screen.height / 2f / (float)Math.Tan(cam.fieldOfView * Math.PI / 360);
        // Perspective projection of the camera-to-object offset, centred on the screen. World axes
        // are used as camera axes, so the result is right only for an unrotated camera with the
        // object in front (d.z > 0).
        Input.mousePosition = new Vector3(Screen.width / 2f + d.x / d.z * k, Screen.height / 2f + d.y / d.z * k, 0);
        // Marks the pointer as over no UI widget, so the room's own click handling receives the
        // press.
        UICamera.hoveredObject = UICamera.fallThrough;
        // Press and release each get their own frame, so the input readers see the button go down
        // and then up rather than both in one update.
        Input.SetMouseButton(0, true);
        Host.Frame();
        Input.SetMouseButton(0, false);
        Host.Frame();
    }

    // A finger drag across the screen, outside the UI, as the swipe handlers read it.
    protected static void Swipe(float fromX, float toX, float y = 100)
    {
        UICamera.hoveredObject = UICamera.fallThrough;
        Input.mousePosition = new Vector3(fromX, y, 0);
        Input.SetMouseButton(0, true);
        Host.Frame();
        // The release is set at the target x with no intermediate move frame. The ten frames that
        // follow let the handlers finish acting on the drag.
        Input.mousePosition = new Vector3(toX, y, 0);
        Input.SetMouseButton(0, false);
        Frames(10);
    }

    /// <summary>
    /// Calls the back button's handler directly instead of clicking it, then gives the state change
    /// two frames.
    /// </summary>
    protected static void Back() { MainMenuManager.inst.backBtn.GetComponent<changeStateBtnBack>().EventClick(); Frames(2); }

    /// <summary>
    /// Builds an object from alternating key/value arguments: Obj("lvl", 1, "value", 500f) gives
    /// PutInt("lvl", 1) and PutFloat("value", 500). A non-string key throws, an odd count throws on
    /// the missing value, and a value of any type not listed (a double, for instance) is dropped.
    /// </summary>
    protected static SFSObject Obj(params object[] kv)
    {
        SFSObject o = new SFSObject();
        for (int i = 0; i < kv.Length; i += 2)
        {
            string k = (string)kv[i];
            switch (kv[i + 1])
            {
                // int is matched before float, so a literal written without the f suffix is stored
                // as an int.
                case int v: o.PutInt(k, v); break;
                case float v: o.PutFloat(k, v); break;
                case bool v: o.PutBool(k, v); break;
                case string v: o.PutUtfString(k, v); break;
                case ISFSObject v: o.PutSFSObject(k, v); break;
                case ISFSArray v: o.PutSFSArray(k, v); break;
            }
        }
        return o;
    }

    protected static SFSArray Arr(params ISFSObject[] items)
    {
        SFSArray a = new SFSArray();
        // Items keep the order they are passed in.
        foreach (ISFSObject o in items) a.AddSFSObject(o);
        return a;
    }

    // The server's whole player (EventManager's "PlayerData"): small but complete.
    protected static SFSObject PlayerData()
    {
        SFSObject res = Obj("player_Res_Fire", 100, "player_Res_Frost", 200, "player_Res_Arcane", 300, "player_Res_Hard", 5);
        // Three schools times two kinds give six buildings. Each gets a level, an update time and
        // a current and next price object, under keys such as "frost_source_price_next".
        foreach (string s in new[] { "fire", "frost", "arcane" })
            foreach (string kind in new[] { "_storage", "_source" })
            {
                res.PutInt(s + kind + "_lvl", 1);
                res.PutInt(s + kind + "_upd_time", 0);
                res.PutSFSObject(s + kind + "_price_cur", Obj("lvl", 1, "value", 500f, "maxValue", 500f, "craftTime", 0, "price_" + s, 50, "price", s + ":50"));
                res.PutSFSObject(s + kind + "_price_next", Obj("lvl", 2, "value", 800f, "maxValue", 800f, "craftTime", 60, "price_" + s, 100, "price", s + ":100"));
            }
        // Each list holds one entry, and the entries point at each other: the inventory item's
        // entry 1 is the item template, and the deck and spell progress both use spell id 1.
        return Obj(
            "mage", Obj("name", "Merlin", "lvl", 3, "exp", 10, "exp_min", 0, "exp_max", 100, "slot", 1, "slotMax", 3, "defaultHp", 100,
                "questProgress", 1, "bonus_Hp", 0, "bonus_exp", 0, "bonus_loot", 0, "bonus_power", 0, "bonus_power_arcane", 0,
                "bonus_power_fire", 0, "bonus_power_frost", 0, "bonus_pvp", 0, "items", Arr()),
            "res", res,
            "player", Obj("gender", 1, "ads_count", 0, "spellProgress", Arr(Obj("SpellID", 1, "SpellLvl", 1))),
            "spellList", Arr(Obj("id", 1, "lvl", 1, "name", "Fireball", "iconName", "Fireball", "description", "Fire damage", "school", 1,
                "effect_type", 1, "min_power", 5, "max_power", 8, "rarity", 1, "cost_grade", "fire:10", "duration", 0, "triger", 0,
                "lvl_craft", 1, "lvl_grade", 1, "craft_time", 0, "grade_time", 0, "needItemsCount", 1)),
            "decks", Arr(Obj("deckId", 1, "deckName", "Deck 1", "status", 1, "cooldown", 0,
                "spells", Arr(Obj("slotId", 0, "spellId", 1, "status", 1, "startCraftTime", 0)))),
            "itemList", Arr(Obj("entry", 1, "name", "Amulet", "description", "An amulet", "icon", "amulet", "type", 1,
                "inventoryType", 0, "quality", 1, "tier", 1, "mode", "")),
            "inventory", Arr(Obj("id", 1, "entry", 1, "slot", 0, "status", 1, "timeToKill", 0)),
            "questList", Arr(Obj("zone", 1, "dialog", "0", "req_lvl", 1, "reward_xp", 10, "reward_res", "fire:10", "isLoop", false,
                "loop_reward_xp", 5, "loop_reward_res", "fire:5", "reward_items_data", Arr(), "loop_reward_items_data", Arr(),
                "bot", Obj("name_en", "Rat", "name_ru", "Крыса", "icon", "rat", "gender", 1, "spellLvl", 1))),
            "baseSlotPrice", 10);
    }
}
