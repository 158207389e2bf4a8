// The scenes of the game, built in code as the engine's scene files would hold them: objects, their
// components, the links between them and the placeholder prefabs that ResourceManager hands out.
// Missing art is blank: sprites are names, prefabs are named objects. Shared by the start and the tests.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class Scenes
{
    public const string Loading = "npc-games-logo", Room = "magician_room", Battle = "battle", BotDuel = "bot_duel";
    // The spells' icon names (BotManager's table); the battle loads "<icon>_bullet" and "<icon>_dot".
    public static readonly string[] SpellIcons = { "Fireball", "IceShards", "Explosion", "ColdMind", "ArcaneStrength",
        "Freeze", "EnergyShield", "FireArrow", "Meteor", "FireShield", "BurningIce", "Subzero", "IceShield", "InnerFire", "MentalWeakness" };
    // The room's colliders that MainMenuGUILogic's raycast tells apart by name.
    public static readonly string[] RoomColliders = { "book", "playerSpawner", "door_frame", "red_bulb", "blue_bulb", "purple_bulb", "CANDLE", "iceTarget", "mb" };

    static bool registered;
    static readonly List<GameObject> roots = new List<GameObject>();
    static GameObject prefabs;
    static readonly Assembly game = typeof(ServerListner).Assembly;

    public static void Register()
    {
        if (registered) return;
        registered = true;
        Host.RegisterScene(Loading, BuildLoading);
        Host.RegisterScene(Room, BuildRoom);
        Host.RegisterScene(Battle, () => BuildBattle(false));
        Host.RegisterScene(BotDuel, () => BuildBattle(true));   // the offline duel against the bot: a BotManager sets up both sides
    }

    static void BuildLoading()
    {
        prefabs = null;
        MainCamera();
        Fill(Root("levelLoader").AddComponent<levelLoader>());
        Fill(Root("LoadingBar").AddComponent<LoadingBar>());
        Fill(Root("StartLoader").AddComponent<StartLoader>());
        Activate();
    }

    static void BuildRoom()
    {
        prefabs = null;
        BuildResources();
        GameObject cam = MainCamera();
        cam.transform.position = new Vector3(0, 1, -10);
        if (ServerListner.instance == null)   // kept across loads (DontDestroyOnLoad): one per game
            Root("ServerListner").AddComponent<ServerListner>();

        Transform room = Root("Room").transform;
        var col = new Dictionary<string, GameObject>();
        for (int i = 0; i < RoomColliders.Length; i++)
        {
            GameObject c = Child(RoomColliders[i], room);
            c.transform.position = new Vector3(-6 + 1.5f * i, 1, 0);
            c.AddComponent<BoxCollider>();
            col[c.name] = c;
        }
        BookAnimatorManager bookAnim = col["book"].AddComponent<BookAnimatorManager>();
        bookAnim.anim = col["book"].AddComponent<Animator>();
        bookAnim.collide = col["book"].GetComponent<BoxCollider>();
        Fill(bookAnim);
        for (int i = 0; i < 3; i++)   // the sources' and storages' views
        {
            Fill(col[RoomColliders[6 + i]].AddComponent<ResourceSourceHelper>()).curResource = i + 1;
            Fill(col[RoomColliders[3 + i]].AddComponent<ResourseStorageHelper>(), 5).curResource = i + 1;
        }
        Fill(Root("Music").AddComponent<SoundComponent>(), 1).isMusic = true;
        Fill(Root("Fx").AddComponent<SoundComponent>(), 1);

        GameObject ui = Root("UI Root");
        MainMenuManager mm = ui.AddComponent<MainMenuManager>();
        MainMenuGUILogic gl = ui.AddComponent<MainMenuGUILogic>();
        RegaHelper rh = ui.AddComponent<RegaHelper>();
        StartLoader sl = ui.AddComponent<StartLoader>();
        ui.AddComponent<FBApi>();
        mm.mainCamera = cam;
        mm.playerSpawner = col["playerSpawner"].transform;
        mm.bookAnim = bookAnim;
        mm.loginSys = Child("loginSys", ui.transform);
        mm.regaSys = Child("regaSys", ui.transform);
        rh.login = gl.login = Child<UIInput>("login", mm.loginSys.transform);
        rh.pass = gl.pass = Child<UIInput>("pass", mm.loginSys.transform);
        rh.rega_email = gl.rega_email = Child<UIInput>("rega_email", mm.regaSys.transform);
        rh.rega_pass = gl.rega_pass = Child<UIInput>("rega_pass", mm.regaSys.transform);
        mm.loadingSprite = Child("loadingSprite", ui.transform);
        sl.slider = Child<UISlider>("slider", mm.loadingSprite.transform);
        mm.book = Book(ui.transform, room);
        ShopManager shop = Child<ShopManager>("Shop", ui.transform);
        shop.pref_res = Prefab("pref_res", typeof(ShopItemTemp));
        shop.pref_page = Prefab("pref_page", typeof(shopPageHelper));
        shop.pagesG = Child<UIGrid>("pagesGrid", shop.transform);
        shop.pagesGrid = shop.pagesG.transform;
        mm.shopGo = mm.ShopWindow = Fill(shop).gameObject;
        LeaderBoard lb = Child<LeaderBoard>("LeaderBoard", ui.transform);
        lb.userPref = Prefab("userPref", typeof(PlayerLeagueInfo));
        mm.leaderboardGo = Fill(lb).gameObject;
        PveLogic pve = Fill(Child<PveLogic>("PveLogic", ui.transform), 3);
        mm.pveLogic = pve.pvewindow;   // the quest window: PveLogic shows it, the menu hides it
        mm.pvpLogic = Fill(Child<PvPChoose>("PvPChoose", ui.transform)).gameObject;
        mm.OptionWindow = Fill(Child<optionWindow>("OptionWindow", ui.transform)).gameObject;
        mm.InventoryGo = Child("Inventory", ui.transform);   // the bag's cells sit in a scroll view
        mm.InventoryComp = Child<BagComponent>("Bag", mm.InventoryGo.transform);
        mm.InventoryComp.scroll = mm.InventoryGo.AddComponent<UIScrollView>();
        mm.InventoryComp.template = Prefab("template", typeof(ItemComponent));
        mm.InventoryComp.slotsBtn = Prefab("slotsBtn", typeof(btnNewSlotsInv));
        Fill(mm.InventoryComp);
        NotificationManager inbox = Child<NotificationManager>("NotificationManager", ui.transform);
        mm.NotifWindow = Child("NotifWindow", ui.transform);
        inbox.grid = Child<UIGrid>("grid", mm.NotifWindow.transform);
        inbox.itemPref = Prefab("itemPref");
        ItemNotifHelper row = inbox.itemPref.AddComponent<ItemNotifHelper>();
        row.item = Fill(Child<ItemComponent>("item", inbox.itemPref.transform));
        Fill(row);
        mm.BuySlotsPopUp = Child("BuySlotsPopUp", ui.transform);
        mm.buySlotLabel = Child<UILabel>("buySlotLabel", mm.BuySlotsPopUp.transform);
        mm.GMTool = Fill(Child<GMTools>("GMTool", ui.transform)).gameObject;
        mm.pveDialog = Fill(Child<PveDialog>("PveDialog", ui.transform));
        mm.pveDialog.logic = pve;
        Fill(Child<NewRecieptWindow>("NewRecieptWindow", ui.transform)).go.SetActive(false);
        Fill(Child<MoreRecWindow>("MoreRecWindow", ui.transform)).go.SetActive(false);
        mm.tutorial_helpers = new GameObject[24];   // the tutorial's markers, hidden; 22 slides a pointer
        mm.tutorial_helpers[22] = Child("tutorial_helper22", ui.transform);
        Child<TweenPosition>("pointer", mm.tutorial_helpers[22].transform);
        Fill(rh); Fill(gl); Fill(mm, 6, "playerGo");
        BuildBattleEnter(mm, pve, lb);
        mm.backBtn.AddComponent<changeStateBtnBack>();
        mm.shopSuccess.go.SetActive(false);
        foreach (GameObject h in mm.tutorial_helpers) h.SetActive(false);
        gl.rega_charname.transform.parent = gl.rega_gender.transform.parent = mm.CreateCharWindow.transform;
        rh.ingame_email.transform.parent = rh.ingame_pass.transform.parent = mm.inGameRega.transform;
        for (int i = 0; i < 3; i++)   // the register screen's field indicators: e-mail, password, name
        {
            twinStopHelper ind = Child<twinStopHelper>("indicator" + i, mm.regaSys.transform);
            ind.type = i;
            ind.logic = gl;
            Fill(ind);
        }
        var popup = new List<Component> { mm.gradeui_title, mm.gradeui_bigResIcon, mm.gradeui_time, mm.grdBtn.transform };
        popup.AddRange(mm.gradeui_nameParamsText); popup.AddRange(mm.gradeui_curResIcons); popup.AddRange(mm.gradeui_valueText);
        foreach (Component c in popup) c.transform.parent = mm.gradePopup.transform;   // the upgrade popup's widgets
        SpeedUpWindow su = mm.speedUpWindow;
        su.speedUpGo = su.gameObject;   // the window's script sits on the window: it counts down only while open
        foreach (UILabel l in new[] { su.speedUp_name, su.speedUp_time, su.speedUp_price }) l.transform.parent = su.speedUpGo.transform;
        foreach (GameObject w in new[] { mm.Whatsnew, mm.CreateCharWindow, mm.gradePopup, mm.BuySlotsPopUp, mm.NotifWindow,
            mm.GMTool, mm.inGameRega, mm.OptionWindow, mm.battleEnterUI, mm.gradeHUDgo, mm.loadingSprite, mm.regaSys, su.speedUpGo, mm.notDeckWin.gameObject, mm.leaderboardGo, mm.pvpLogic, mm.pveLogic, mm.pveDialog.gameObject })
            w.SetActive(false);
        mm.regaSys.SetActive(true);   // the register screen is up at the start; the other states hide it
        Activate();
    }

    // The battle screen behind the door: its header, the quest map with its points, and the league
    // prizes of the leaderboard window.
    static void BuildBattleEnter(MainMenuManager mm, PveLogic pve, LeaderBoard lb)
    {
        BattleUI bui = Fill(mm.battleEnterUI.AddComponent<BattleUI>());
        MapScaleManager ms = bui.map.gameObject.AddComponent<MapScaleManager>();
        ms.scroll = bui.map;
        Fill(ms);
        for (int i = 1; i <= 4; i++)
        {
            MapButton p = Child<MapButton>("point" + i, ms.map);
            p.buttonid = i;
            p.ui = bui;
            p.pvewindow = pve;
            p.pvedialog = mm.pveDialog;
            p.gameObject.AddComponent<UISprite>();
            Child<UILabel>("number", p.transform);
            p.way = Child<UISprite>("way", p.transform);
        }
        for (int i = 0; i < 3; i++)
        {
            LeagueRewardUI prize = Fill(Child<LeagueRewardUI>("prize" + i, lb.window.transform));
            prize.prizeLvl = i;
            prize.go.SetActive(false);
        }
    }

    // The spell book with its deck tile and spell card prefabs (a card drags a hidden clone of
    // itself), ten slots numbered in order, and the open book's bookmarks that the room's raycast
    // tells apart by name.
    static spellBookManager Book(Transform ui, Transform room)
    {
        spellBookManager book = Child<spellBookManager>("spellBook", ui);
        SpellDeckHelper deck = Prefab("deckGoPref", typeof(SpellDeckHelper)).GetComponent<SpellDeckHelper>();
        deck.btn.SetActive(false);
        deck.cdGo.SetActive(false);
        book.deckGoPref = deck.gameObject;
        SpellHelper card = Prefab("spellGoPref", typeof(SpellHelper)).GetComponent<SpellHelper>();
        card.scaler.enabled = card.positionar.enabled = false;
        card.bigClose.SetActive(false);
        card.tooltip.SetActive(false);
        card.defaultZ = 10;
        card.needZ = 50;
        DragDropCard drag = card.gameObject.AddComponent<DragDropCard>();
        drag.cloneOnDrag = true;
        drag.sh = card;
        drag.clonik = Child("clonik", card.transform);
        drag.clonik.AddComponent<DragDropCard>().sh = card;
        drag.clonik.SetActive(false);
        book.spellGoPref = card.gameObject;
        Fill(book, 6);
        for (int i = 0; i < book.slots.Length; i++)
        {
            book.slots[i].slotId = i;
            book.slots[i].tooltip.tooltip.SetActive(false);
        }
        for (int i = 1; i <= 2; i++)
        {
            GameObject mark = Child("bookmark" + i, room);
            mark.transform.position = new Vector3(2 * i - 3, 2.5f, 0);
            mark.AddComponent<BoxCollider>();
        }
        return book;
    }

    static void BuildBattle(bool bot)
    {
        prefabs = null;
        BuildResources();
        MainCamera().transform.position = new Vector3(0, 1, -10);
        CoinSys coins = Fill(Root("coin_sys").AddComponent<CoinSys>());
        if (bot)
        {
            BotManager b = Root("BotManager").AddComponent<BotManager>();
            b.player = new Bot { name = "Hero", gender = (Gender)1, HP_max = 80, HP_cur = 80 };
            b.enemy = new Bot { name = "Bot", gender = (Gender)0, HP_max = 80, HP_cur = 80 };
            b.turn = targetEnum.player;
            b.attackSpell = (AttackSpell)1;
        }
        BattleManager bm = Fill(Root("BattleManager").AddComponent<BattleManager>());
        bm.playerGo.transform.position = new Vector3(-3, 0, 0);
        bm.enemyGo.transform.position = new Vector3(3, 0, 0);
        GameObject ui = Root("UI Root");
        BattleGUIManager gui = ui.AddComponent<BattleGUIManager>();
        gui.cs = coins;
        winWindow win = Fill(Child<winWindow>("winWindow", ui.transform));
        win.item.gameObject.SetActive(false);   // shown only for a reward's item
        gui.winPopup = win.gameObject;
        gui.winPopup.SetActive(false);
        gui.bDecks = new BattleDeck[5];   // the deck choice: five slots in BDGrid inside bDecksGo, hidden until the server's choice
        Fill(gui);
        gui.BDGrid.transform.parent = gui.bDecksGo.transform;
        foreach (BattleDeck d in gui.bDecks) d.transform.parent = gui.BDGrid.transform;
        gui.bDecksGo.SetActive(false);
        foreach (HudComponent hud in new[] { gui.playerHud, gui.enemyHud })
            hud.tweeners = new UITweener[] { hud.gameObject.AddComponent<TweenPosition>() };
        ui.AddComponent<BattleGUILogic>();
        EnemySpellToolTip tip = Fill(Child<EnemySpellToolTip>("EnemySpellToolTip", ui.transform), 6, "pref");
        gui.dialog.gameObject.SetActive(false);
        foreach (GameObject h in gui.tutorialHelper) h.SetActive(false);
        Activate();
        tip.pref = ((GameObject)ResourceManager.Load("card")).GetComponent<CardTemplate>();
    }

    // ResourceManager with its placeholder prefabs; it keeps itself across loads, so it is built once.
    static void BuildResources()
    {
        if (UnityEngine.Object.FindObjectOfType<ResourceManager>() != null) return;
        GameObject go = Root("ResourceManager");
        ResourceManager rm = go.AddComponent<ResourceManager>();
        prefabs = Child("Prefabs", go.transform);
        prefabs.SetActive(false);
        var objects = new List<GameObject> { Prefab("ErrorWindow", typeof(errorWindow)), Prefab("LvlWindow", typeof(LvlWindow)),
            Prefab("LostConnectionWindow", typeof(lostConnectionWindow)), Card(), Prefab("baffIcon_tiny", typeof(UISprite)) };
        foreach (string n in new[] { "male1", "female1" })
        {
            GameObject mage = Prefab(n, typeof(Animator), typeof(MageAvatar));
            BattlePlayerManager bpm = mage.AddComponent<BattlePlayerManager>();
            bpm.avatar = mage.GetComponent<MageAvatar>();
            bpm.avatar.anim = mage.GetComponent<Animator>();
            Fill(bpm, 6, "target", "shieldSpellGo");
            objects.Add(mage);
            Resources.Register(n, mage);
        }
        foreach (string n in new[] { "fire", "ice", "arcane" })
        {
            objects.Add(Prefab(n + "_move_fx"));
            objects.Add(Prefab(n + "_receive"));
        }
        var spells = new List<GameObject>();
        foreach (string n in new[] { "Arcane", "Fire", "Frost" })
        {
            spells.Add(Prefab(n + "_cast_hand"));
            spells.Add(Prefab(n + "_cast"));
        }
        foreach (string n in new[] { "EnergyShield", "FireShield", "IceShield" })
            spells.Add(Prefab(n, typeof(spellSpawnerHelper)));
        foreach (string n in SpellIcons)
        {
            spells.Add(Prefab(n + "_bullet", typeof(spellEffectController)));
            spells.Add(Prefab(n + "_dot", typeof(spellSpawnerHelper), typeof(dotDeactivator)));
        }
        rm.objects = objects.ToArray();
        rm.spells = spells.ToArray();
        prefabs = null;
    }

    // The card prefab: its drag part casts the card it sits on and removes that card from the hand.
    static GameObject Card()
    {
        GameObject card = Prefab("card");
        CardTemplate ct = card.AddComponent<CardTemplate>();
        ct.swipeComp = Child<swipeCardMini>("swipeComp", card.transform);
        ct.swipeComp.card = ct;
        ct.swipeComp.parent = card;
        Child<OnHoverCards>("press", card.transform).card = ct;   // the press part: hands NGUI's press to the card
        Fill(ct);
        return card;
    }

    static GameObject MainCamera()
    {
        GameObject cam = Root("Main Camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        return cam;
    }

    // A placeholder prefab under the hidden holder: its scripts stay asleep until it is instantiated.
    public static GameObject Prefab(string name, params Type[] components)
    {
        GameObject go = Child(name, Holder());
        foreach (Type t in components)
        {
            Component c = go.AddComponent(t);
            if (t.Assembly == game) Fill(c);
        }
        return go;
    }

    // The inactive holder of the scene's prefabs (reset by each build).
    static Transform Holder()
    {
        if (prefabs == null)
        {
            prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);
        }
        return prefabs.transform;
    }

    // A new root, inactive until Activate() so that Awake runs after the links are set.
    public static GameObject Root(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        roots.Add(go);
        return go;
    }

    public static void Activate()
    {
        foreach (GameObject go in roots)
            if (go != null) go.SetActive(true);
        roots.Clear();
    }

    public static GameObject Child(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        return go;
    }

    public static T Child<T>(string name, Transform parent) where T : Component => Child(name, parent).AddComponent<T>();

    // Fills the component's unset public and [SerializeField] fields of object types with new child
    // objects named after the field (arrays: `length` items when empty), and [Serializable] data with
    // new instances, recursively for the game's own scripts. Fields named *Pref/pref*/template are
    // prefabs: they go under the hidden "Prefabs" holder.
    public static T Fill<T>(T c, int length = 6, params string[] skip) where T : Component
    {
        FillObject(c, c.transform, length, 3, skip);
        return c;
    }

    static void FillObject(object o, Transform at, int length, int depth, string[] skip)
    {
        for (Type t = o.GetType(); t != null && t.Assembly == game; t = t.BaseType)
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false) || f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly
                    || Array.IndexOf(skip, f.Name) >= 0)
                    continue;
                Type ft = f.FieldType;
                if (ft.IsArray && Fillable(ft.GetElementType()))
                {
                    Array a = (Array)f.GetValue(o);
                    if (a == null || a.Length == 0)
                        f.SetValue(o, a = Array.CreateInstance(ft.GetElementType(), length));
                    for (int i = 0; i < a.Length; i++)
                        if (IsNull(a.GetValue(i))) a.SetValue(Make(f.Name + i, ft.GetElementType(), at, length, depth), i);
                }
                else if (Fillable(ft) && IsNull(f.GetValue(o)))
                    f.SetValue(o, Make(f.Name, ft, at, length, depth));
            }
    }

    // No bag but where the scene puts one: a cell's storage is set by its bag.
    static bool Fillable(Type t) => t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && t != typeof(BagComponent)
        || t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly == game && !typeof(UnityEngine.Object).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null;

    static bool IsNull(object v) => v == null || v is UnityEngine.Object u && u == null;

    static object Make(string name, Type t, Transform at, int length, int depth)
    {
        if (!typeof(UnityEngine.Object).IsAssignableFrom(t))
        {
            object data = Activator.CreateInstance(t);
            if (depth > 0) FillObject(data, at, length, depth - 1, new string[0]);
            return data;
        }
        string l = name.ToLower();
        bool prefab = l.StartsWith("pref") || l.EndsWith("pref") || l.Contains("prefab") || l == "template";
        GameObject go = Child(name, prefab ? Holder() : at);
        if (t == typeof(GameObject)) return go;
        if (t == typeof(Transform)) return go.transform;
        Component c = go.AddComponent(t);
        if (depth > 0 && t.Assembly == game) FillObject(c, go.transform, length, depth - 1, new string[0]);
        return c;
    }

    // What the screen shows: the active root objects, then every active label with text, by path.
    public static List<string> Screen()
    {
        var lines = new List<string>();
        var names = new List<string>();
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
            if (t.parent == null) names.Add(t.name);
        lines.Add("Active: " + string.Join(", ", names));
        foreach (UILabel label in UnityEngine.Object.FindObjectsOfType<UILabel>())
            if (!string.IsNullOrEmpty(label.text)) lines.Add(Path(label.transform) + ": " + label.text.Replace("\n", " | "));
        return lines;
    }

    static string Path(Transform t) => t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
}
