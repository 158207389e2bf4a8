// The scenes of the game, built in code as the engine's scene files would hold them: objects, their
// components, the links between them and the placeholder prefabs that ResourceManager hands out.
// Missing art is blank: sprites are names, prefabs are named objects. Shared by the start and the tests.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class Scenes
{
    public const string Loading = "loading", Room = "magician_room", Battle = "battle";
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
        Host.RegisterScene(Battle, BuildBattle);
    }

    public static void BuildLoading()
    {
        prefabs = null;
        MainCamera();
        Fill(Root("levelLoader").AddComponent<levelLoader>());
        Fill(Root("LoadingBar").AddComponent<LoadingBar>());
        Fill(Root("StartLoader").AddComponent<StartLoader>());
        Activate();
    }

    public static void BuildRoom()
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
        mm.book = Fill(Child<spellBookManager>("spellBook", ui.transform));
        mm.shopGo = mm.ShopWindow = Fill(Child<ShopManager>("Shop", ui.transform)).gameObject;
        mm.leaderboardGo = Fill(Child<LeaderBoard>("LeaderBoard", ui.transform)).gameObject;
        mm.pveLogic = Fill(Child<PveLogic>("PveLogic", ui.transform)).gameObject;
        mm.pvpLogic = Fill(Child<PvPChoose>("PvPChoose", ui.transform)).gameObject;
        mm.OptionWindow = Fill(Child<optionWindow>("OptionWindow", ui.transform)).gameObject;
        mm.InventoryComp = Fill(Child<BagComponent>("Inventory", ui.transform));
        mm.InventoryGo = mm.InventoryComp.gameObject;
        mm.InventoryComp.template = Prefab("template", typeof(ItemComponent));
        mm.pveDialog = Fill(Child<PveDialog>("PveDialog", ui.transform));
        mm.pveDialog.logic = mm.pveLogic.GetComponent<PveLogic>();
        Fill(Child<NewRecieptWindow>("NewRecieptWindow", ui.transform)).go.SetActive(false);
        Fill(Child<MoreRecWindow>("MoreRecWindow", ui.transform)).go.SetActive(false);
        Fill(rh); Fill(gl); Fill(mm, 6, "playerGo");
        mm.backBtn.AddComponent<changeStateBtnBack>();
        var popup = new List<Component> { mm.gradeui_title, mm.gradeui_bigResIcon, mm.gradeui_time, mm.grdBtn.transform };
        popup.AddRange(mm.gradeui_nameParamsText); popup.AddRange(mm.gradeui_curResIcons); popup.AddRange(mm.gradeui_valueText);
        foreach (Component c in popup) c.transform.parent = mm.gradePopup.transform;   // the upgrade popup's widgets
        SpeedUpWindow su = mm.speedUpWindow;
        foreach (UILabel l in new[] { su.speedUp_name, su.speedUp_time, su.speedUp_price }) l.transform.parent = su.speedUpGo.transform;
        foreach (GameObject w in new[] { mm.Whatsnew, mm.CreateCharWindow, mm.gradePopup, mm.BuySlotsPopUp, mm.NotifWindow,
            mm.GMTool, mm.inGameRega, mm.OptionWindow, mm.battleEnterUI, mm.gradeHUDgo, mm.loadingSprite, mm.regaSys, su.speedUpGo, mm.notDeckWin.gameObject, mm.leaderboardGo, mm.pvpLogic, mm.pveLogic })
            w.SetActive(false);
        Activate();
    }

    public static void BuildBattle() => BuildBattle(false);

    // The offline duel against the bot: the battle scene with a BotManager that sets up both sides.
    public static void BuildBotDuel() => BuildBattle(true);

    static void BuildBattle(bool bot)
    {
        prefabs = null;
        BuildResources();
        MainCamera().transform.position = new Vector3(0, 1, -10);
        CoinSys coins = Fill(Root("coin_sys").AddComponent<CoinSys>());
        if (bot)
        {
            BotManager b = Root("BotManager").AddComponent<BotManager>();
            b.player = new Bot { name = "Player", gender = (Gender)1, HP_max = 100, HP_cur = 100 };
            b.enemy = new Bot { name = "Bot", gender = (Gender)0, HP_max = 100, HP_cur = 100 };
            b.turn = targetEnum.player;
            b.attackSpell = (AttackSpell)1;
        }
        BattleManager bm = Fill(Root("BattleManager").AddComponent<BattleManager>());
        bm.playerGo.transform.position = new Vector3(-3, 0, 0);
        bm.enemyGo.transform.position = new Vector3(3, 0, 0);
        GameObject ui = Root("UI Root");
        BattleGUIManager gui = ui.AddComponent<BattleGUIManager>();
        gui.cs = coins;
        gui.winPopup = Fill(Child<winWindow>("winWindow", ui.transform)).gameObject;
        gui.winPopup.SetActive(false);
        Fill(gui);
        Fill(Child<EnemySpellToolTip>("EnemySpellToolTip", ui.transform));
        Activate();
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
            Prefab("LostConnectionWindow", typeof(lostConnectionWindow)), Prefab("card", typeof(CardTemplate)), Prefab("baffIcon_tiny", typeof(UISprite)) };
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
            spells.Add(Prefab(n));
        foreach (string n in SpellIcons)
        {
            spells.Add(Prefab(n + "_bullet", typeof(spellEffectController)));
            spells.Add(Prefab(n + "_dot"));
        }
        rm.objects = objects.ToArray();
        rm.spells = spells.ToArray();
        prefabs = null;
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

    static bool Fillable(Type t) => t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t) && !t.IsAbstract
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

    public static string Path(Transform t) => t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
}
