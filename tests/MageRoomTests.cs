// The mage room, resources and options: player data, screens, room clicks, the upgrade, speed-up and
// missing-resource windows, the sources' and storages' views, the options and the notifications.
using System;
using Notifications;
using Sfs2X;
using Sfs2X.Entities.Data;
using UnityEngine;
using Xunit;

public class MageRoomTests : GameTest
{
    static readonly string[] Schools = { "fire", "frost", "arcane" };
    static MainMenuManager M => MainMenuManager.inst;
    static GuiState G => staticManager.gui;
    static int Now => staticManager.GetUnixTime();

    // The server's resource update ("UpdatePlayer" with res keys), then frames.
    static void Res(params object[] kv)
    {
        GameServer.SendExtension("UpdatePlayer", Obj("res", Obj(kv)));
        Frames(3);
    }

    static SFSObject Price(float value, float max, int lvl = 1, int time = 0) =>
        Obj("lvl", lvl, "value", value, "maxValue", max, "craftTime", time, "price_fire", 10, "price_frost", 20, "price_arcane", 30);

    // Waits for the start of a clock second, so that the unix time holds for the next frames.
    static void Align() => Until(() => Time.realtimeSinceStartup % 1 < 0.1f, 60);

    static void Room()
    {
        G.state = UIState.mageroom;
        Frames(2);
    }

    static int Sent(string cmd, string key) => GameServer.LastExtension(cmd).Params.GetInt(key);

    [Fact]
    public void PlayerDataFillsTheGameAndTheCoinsFollowUpdates()
    {
        LoginPlayer();
        Assert.Equal(3, staticManager.mage.lvl);
        Assert.Equal(800f, G.arcane_source_price_next.value);
        Assert.Equal(1, G.frost_storage_lvl);
        Assert.Equal(1, staticManager.player.spellProgress[1].SpellLvl);
        Assert.Equal("Amulet", staticManager.itemList[1].name);
        Assert.Equal(1, staticManager.mageInventory[1].entry);
        Assert.Equal("fire:10", staticManager.questList[1].reward_res);
        Assert.Equal("Fireball", staticManager.spellList["1-1"].name);
        Assert.Equal("Deck 1", staticManager.player_attackDecks[1].name);
        Assert.Equal(new[] { "300", "100", "200", "5" }, Array.ConvertAll(M.coins[..4], l => l.text));

        SFSObject slot = Obj("id", 1, "price", "h:15");
        GameServer.SendExtension("UpdatePlayer", Obj("res", Obj("player_Res_Fire", 150, "player_Res_Hard", 7, "fire_source_upd_time", 99),
            "default_price_slot", Arr(slot), "default_price_deck", Arr(Obj("id", 2, "price", "h:40")), "baseSlotPrice", 12));
        Frames(3);
        Assert.Equal(new[] { "300", "150", "200", "7" }, Array.ConvertAll(M.coins[..4], l => l.text));
        Assert.Equal(99, G.fire_source_upd_time);
        Assert.Equal("h:15", staticManager.default_price_slot[1].price);
        Assert.Equal("h:40", staticManager.default_price_deck[2].price);
        Assert.Equal(12, staticManager.baseSlotPrice);
    }

    [Fact]
    public void EachStateShowsItsScreenAndBackGoesToItsParent()
    {
        LoginPlayer();
        changeStateBtn btn = Scenes.Root("btn").AddComponent<changeStateBtn>();
        changeStateBtnBack back = M.backBtn.GetComponent<changeStateBtnBack>();
        var cases = new (UIState state, Func<GameObject> shown, UIState parent)[] {
            (UIState.login, () => M.loginSys, UIState.mageroom), (UIState.createChar, () => M.CreateCharWindow, UIState.mageroom),
            (UIState.mageroom, () => M.topPanel[0], UIState.mageroom), (UIState.option, () => M.OptionWindow, UIState.mageroom),
            (UIState.mageroom_battleUI, () => M.battleEnterUI, UIState.mageroom), (UIState.spellbook_main, () => M.book.gameObject, UIState.mageroom),
            (UIState.resource_grade, () => M.gradePopup, UIState.mageroom), (UIState.inventory, () => M.InventoryGo, UIState.mageroom),
            (UIState.notification, () => M.NotifWindow, UIState.mageroom), (UIState.shop, () => M.shopGo, UIState.mageroom),
            (UIState.leaderboard, () => M.leaderboardGo, UIState.mageroom_battleUI), (UIState.mageroom_battleUI_pvp, () => M.pvpLogic, UIState.mageroom_battleUI),
            (UIState.ingamerega, () => M.inGameRega, UIState.mageroom), (UIState.loading, () => M.loadingSprite, UIState.mageroom),
            (UIState.mageroom_battleUI_pve, null, UIState.mageroom_battleUI), (UIState.spellbook_decks_attack, null, UIState.spellbook_main),
            (UIState.spellbook_decks_grade, null, UIState.spellbook_main),
            (UIState.register, null, UIState.login) };
        foreach (var c in cases)
        {
            btn.state = c.state;
            btn.OnClick();
            Assert.Equal(c.state, G.state);
            Frames(2);
            if (c.shown != null) Assert.True(c.shown().activeSelf, c.state + " shows its screen");
            Assert.Equal(c.state == UIState.login, M.loginSys.activeSelf);
            bool hidesTop = c.state == UIState.login || c.state == UIState.register || c.state == UIState.createChar || c.state == UIState.mageroom_battleUI;
            Assert.Equal(!hidesTop, M.topPanel[0].activeSelf);
            back.EventClick();
            Assert.Equal(c.parent, G.state);
            if (c.state != UIState.register) Room();
        }
        Assert.Equal(0, RegaHelper._lvl);   // the register screen starts a guest sign-up
    }
    [Fact]
    public void WhatsNewOpensOnANewVersionAndLevelUpShowsOnce()
    {
        LoginPlayer();   // first start: no window, the version is saved
        Assert.False(M.Whatsnew.activeSelf);
        PlayerPrefs.SetString("version", "0.9");
        Application.LoadLevel(Scenes.Room);
        Frames(2);
        Assert.True(M.Whatsnew.activeSelf);
        MainMenuGUILogic.instance.ClickWhatNew_Cool();
        Assert.False(M.Whatsnew.activeSelf);
        Assert.Equal(staticManager.clientVersion, PlayerPrefs.GetString("version"));
        Application.LoadLevel(Scenes.Room);
        Frames(2);
        Assert.False(M.Whatsnew.activeSelf);

        SFSObject mage = (SFSObject)PlayerData().GetSFSObject("mage");
        mage.PutInt("lvl", 4);
        for (int i = 0; i < 2; i++)
        {
            GameServer.SendExtension("UpdatePlayer", Obj("mage", mage));
            Frames(3);
        }
        LvlWindow win = Assert.Single(UnityEngine.Object.FindObjectsOfType<LvlWindow>());
        Assert.Equal("New level !!!", win.label.text);
        Assert.Equal("4", win.lvllabel.text);
    }

    [Fact]
    public void RoomClicksOpenTheirScreens()
    {
        LoginPlayer();
        foreach (var (name, state) in new[] { ("book", UIState.spellbook_main), ("playerSpawner", UIState.inventory), ("door_frame", UIState.mageroom_battleUI) })
        {
            Click(name);
            Assert.Equal(state, G.state);
            Room();
        }
        UICamera.hoveredObject = M.OptionBtn;   // the same spot, but on a widget
        Input.SetMouseButton(0, true);
        Frames(1);
        Input.SetMouseButton(0, false);
        Frames(2);
        Assert.Equal(UIState.mageroom, G.state);

        Res("fire_storage_upd_time", Now + 90, "frost_storage_upd_time", Now + 90, "arcane_storage_upd_time", Now + 90);
        for (int i = 0; i < 3; i++)
        {
            Click(Scenes.RoomColliders[3 + i]);   // upgrading: the speed-up window
            Assert.Equal(UIState.mageroom, G.state);
            Assert.True(M.speedUpWindow.speedUpGo.activeSelf);
            M.speedUpWindow.OffWindow();
        }
        Res("fire_storage_upd_time", 0, "frost_storage_upd_time", 0, "arcane_storage_upd_time", 0);
        for (int i = 0; i < 3; i++)
        {
            Click(Scenes.RoomColliders[3 + i]);   // idle: the upgrade window
            Assert.Equal(UIState.resource_grade, G.state);
            Assert.Equal(i + 1, G.openResUIType);
            Frames(1);
            Assert.True(M.gradePopup.activeSelf);
            Room();
        }
        Assert.False(M.speedUpWindow.speedUpGo.activeSelf);
    }

    [Fact]
    public void SourcesCollectOnceUntilTheRewind()
    {
        LoginPlayer();
        string[] fx = { "fire", "ice", "arcane" };
        for (int i = 0; i < 3; i++)
        {
            Click(Scenes.RoomColliders[6 + i]);
            Click(Scenes.RoomColliders[6 + i]);
            Assert.Single(GameServer.Extensions("ClickSource"), e => e.Params.GetInt("school") == i + 1);
            Assert.NotNull(GameObject.Find(fx[i] + "_move_fx(Clone)"));
            Assert.NotNull(GameObject.Find(fx[i] + "_receive(Clone)"));
            Assert.Equal(UIState.mageroom, G.state);
        }
        Assert.Equal(3, GameServer.Extensions("ClickSource").Count);
        Host.Run(2.5f);
        Click("CANDLE");   // the server has not moved the last collect: it collects again
        Assert.Equal(4, GameServer.Extensions("ClickSource").Count);
    }

    [Fact]
    public void SourceClickSwitchesToTheStorageOrTheSourceUpgrade()
    {
        LoginPlayer();
        for (int i = 0; i < 3; i++)
        {
            string s = Schools[i], src = Scenes.RoomColliders[6 + i];
            Res("player_Res_" + char.ToUpper(s[0]) + s.Substring(1), 500);   // the storage is full
            Click(src);
            Assert.Equal((UIState.resource_grade, i + 1), (G.state, G.openResUIType));
            Room();
            Res(s + "_storage_upd_time", Now + 90);   // full, but the storage upgrades: nothing opens
            Click(src);
            Assert.Equal((UIState.mageroom, i + 1), (G.state, G.openResUIType));
            Assert.False(M.speedUpWindow.speedUpGo.activeSelf);
            Res("player_Res_" + char.ToUpper(s[0]) + s.Substring(1), 0, s + "_source_click", Now);   // collected just now
            Click(src);
            Assert.Equal((UIState.resource_grade, i + 4), (G.state, G.openResUIType));
            Room();
            Res(s + "_source_upd_time", Now + 90);
            Click(src);
            Assert.Equal(UIState.mageroom, G.state);
            Assert.True(M.speedUpWindow.speedUpGo.activeSelf);
            M.speedUpWindow.OffWindow();
        }
        Assert.Empty(GameServer.Extensions("ClickSource"));
    }

    [Fact]
    public void UpgradeWindowShowsEachLevelAndSendsTheUpgrade()
    {
        LoginPlayer();
        var res = Obj("arcane_source_price_next", Price(0.75f, 60, -1));
        foreach (string s in Schools)
        {
            res.PutSFSObject(s + "_source_price_cur", Price(0.5f, 60, 1, 90));
            if (s != "arcane") res.PutSFSObject(s + "_source_price_next", Price(0.75f, 60, 2));
            res.PutSFSObject(s + "_storage_price_cur", Price(500, 500, 1, 90));
            res.PutInt(s + "_source_click", Now);
        }
        GameServer.SendExtension("UpdatePlayer", Obj("res", res));
        Frames(3);
        string[] titles = { "Fire provision", "Ice provision", "Arcane provision", "Fire supply", "Ice supply", "Arcane supply" };
        for (int t = 1; t <= 6; t++)
        {
            Click(Scenes.RoomColliders[2 + t]);
            Frames(1);
            Assert.Equal(titles[t - 1] + " (level 1)", M.gradeui_title.text);
            Assert.Equal(t > 3 ? "[F1E2A5]30 + [1FAF14]15[F1E2A5] per min" : "[F1E2A5]500 + [1FAF14]300", M.gradeui_valueText[1].text);
            Assert.Equal(("60", "01:30", t != 6), (M.gradeui_valueText[2].text, M.gradeui_time.text, M.grdBtn.activeSelf));
            MainMenuGUILogic.instance.ClickResGrade();
            Assert.Equal(((t - 1) % 3 + 1, t > 3 ? 1 : 0), (Sent("GradeResource", "school"), Sent("GradeResource", "type")));
            Assert.Equal(UIState.mageroom, G.state);
            Frames(2);
        }
        Click("red_bulb");
        MainMenuGUILogic.instance.ClickResGrade_Off();
        Assert.Equal((UIState.mageroom, 6), (G.state, GameServer.Extensions("GradeResource").Count));
    }

    [Fact]
    public void UpgradeHudAndSpeedUpWindowCountDown()
    {
        LoginPlayer();
        Align();
        Res("fire_storage_upd_time", Now + 60, "frost_storage_upd_time", Now + 120, "arcane_storage_upd_time", Now + 180,
            "fire_source_upd_time", Now + 240, "frost_source_upd_time", Now + 300, "arcane_source_upd_time", Now + 360);
        for (int i = 0; i < 6; i++) Assert.Equal("Upgrading\n0" + (i + 1) + ":00", M.gradeHud_test[i].text);
        SpeedUpWindow w = M.speedUpWindow;
        Click("red_bulb");
        Assert.Equal(("Fire storage\nupgrading to level 1", "01:00", "2"), (w.speedUp_name.text, w.speedUp_time.text, w.speedUp_price.text));
        Host.Run(1);
        Assert.Equal(("00:59", "1"), (w.speedUp_time.text, w.speedUp_price.text));
        w.TrySpeedUpClick();
        Assert.Equal(1, Sent("TrySpeedUpRes", "resId"));
        Host.Run(60, 0.5f);
        Assert.False(w.speedUpGo.activeSelf);
        Assert.Equal("", M.gradeHud_test[0].text);
        Assert.Equal("Upgrading\n00:59", M.gradeHud_test[1].text);

        w.OpenSpeedUpUI_spellGrade(Now + 30, 1, 2);
        w.TrySpeedUpClick();
        w.OpenSpeedUpUI_spellCraft(Now + 30, 1, 1, 0);
        w.TrySpeedUpClick();
        w.OpenSpeedUpUI_deck(Now + 30, 1);
        w.TrySpeedUpClick();
        Assert.Equal((1, 1, 0, 1), (Sent("TrySpeedUpSpellGrade", "spellId"), Sent("TrySpeedUpSpellCraft", "deckId"), Sent("TrySpeedUpSpellCraft", "slotId"), Sent("TrySpeedUpDeck", "deckId")));
        Assert.Equal("Deck 1 \nspeed up", w.speedUp_name.text);
    }

    [Fact]
    public void MissingResourcesAreOfferedForRubies()
    {
        LoginPlayer();   // 5 rubies
        MoreResWindow w = M.moreResWindow;
        void Missing(int fire, int frost, int arcane, int hard)
        {
            GameServer.SendExtension("NotEnoughRes", Obj("fire", fire, "frost", frost, "arcane", arcane, "hard", hard));
            Frames(2);
        }
        Missing(50, 0, 30, 0);
        Assert.Equal((true, true, false, true), (w.gameObject.activeSelf, w.fireGo.activeSelf, w.frostGo.activeSelf, w.arcaneGo.activeSelf));
        Assert.Equal(("8", "Still you can do it using rubies\nYour discount is 0%"), (w.hardPrice.text, w.footerTxt.text));
        Assert.Equal((true, false), (w.btn.activeSelf, w.shopBtn.activeSelf));
        w.OnClick();   // 5 rubies are not enough: the ruby shop
        Run(0.5f);
        Assert.Equal((UIState.shop, false), (G.state, w.gameObject.activeSelf));
        Room();
        Res("player_Res_Hard", 8);
        Missing(50, 0, 30, 0);
        w.OnClick();
        Assert.Equal((50, 0, 30), (Sent("TryBuyMoreRes", "fire"), Sent("TryBuyMoreRes", "frost"), Sent("TryBuyMoreRes", "arcane")));
        foreach (var (amount, price, discount) in new[] { (250, "23", "5%"), (400, "37", "7.5%"), (800, "72", "10%"), (2000, "170", "15%") })
        {
            Missing(amount, 0, 0, 0);
            Assert.Equal((price, true), (w.hardPrice.text, w.footerTxt.text.EndsWith(" " + discount)));
        }
        Missing(10, 0, 0, 3);   // missing rubies: only the shop
        Assert.Equal((false, true, false), (w.btn.activeSelf, w.shopBtn.activeSelf, w.footerTxt.gameObject.activeSelf));
        w.OnClick();
        Run(0.5f);
        Assert.Equal(UIState.shop, G.state);
        Assert.Single(GameServer.Extensions("TryBuyMoreRes"));
    }

    [Fact]
    public void SourceAndStorageViewsGrowWithTheStore()
    {
        LoginPlayer();
        Align();
        var res = Obj("player_Res_Fire", 30, "player_Res_Frost", 0, "player_Res_Arcane", 100);
        foreach (string s in Schools)
        {
            res.PutSFSObject(s + "_source_price_cur", Price(2, 120));
            res.PutInt(s + "_source_click", Now - 30);
            res.PutSFSObject(s + "_storage_price_cur", Price(100, 100));
        }
        GameServer.SendExtension("UpdatePlayer", Obj("res", res));
        Frames(3);
        ResourceSourceHelper Src(int i) => GameObject.Find(Scenes.RoomColliders[6 + i]).GetComponent<ResourceSourceHelper>();
        Assert.Equal((2f, 1f), (Src(0).particle.startSize, Src(0).targetGo.localScale.x));
        Assert.Equal(0.68f, Src(1).targetGo.localScale.z, 3);
        Assert.Equal(25f, Src(2).particle.emissionRate);
        int Shown(int i) => Array.FindIndex(GameObject.Find(Scenes.RoomColliders[3 + i]).GetComponent<ResourseStorageHelper>().purples, g => g.activeSelf);
        Assert.Equal((1, -1, 4), (Shown(0), Shown(1), Shown(2)));
    }

    [Fact]
    public void OptionsToggleTheSoundAndKeepIt()
    {
        LoginPlayer();
        MainMenuGUILogic.instance.OpenOptionWindow();
        Frames(2);
        optionWindow o = M.OptionWindow.GetComponent<optionWindow>();
        AudioSource music = GameObject.Find("Music").GetComponent<SoundComponent>().audios[0], fx = GameObject.Find("Fx").GetComponent<SoundComponent>().audios[0];
        o.OnClickMusic();
        Assert.Equal((true, 0, "PaperButton_close", "gender_bar"), (music.mute, PlayerPrefs.GetInt("isMusic"), o.musicBtn.spriteName, o.fxBtn.spriteName));
        Assert.False(fx.mute);
        o.OnClickFx();
        o.OnClickMusic();
        Assert.Equal((false, 1, true, 0), (music.mute, PlayerPrefs.GetInt("isMusic"), fx.mute, PlayerPrefs.GetInt("isFx")));
        Assert.Equal(("gender_bar", "PaperButton_close"), (o.musicBtn.spriteName, o.fxBtn.spriteName));
        staticManager.isFxMute = false;   // the next start reads the flags back
        StartGame();
        o = M.OptionWindow.GetComponent<optionWindow>();
        Assert.Equal((true, false, "PaperButton_close"), (staticManager.isFxMute, staticManager.isMusicMute, o.fxBtn.spriteName));
        o.OpenFacebook();
        Assert.Equal("https://www.facebook.com/ExampleGamePage", Application.lastOpenedURL);
        o.OpenVk();
        Assert.Equal("http://vk.com/example_game_page", Application.lastOpenedURL);
    }

    [Fact]
    public void NotificationsFollowTheSourcesAndDecksInTheClientLanguage()
    {
        Application.SetSystemLanguage(SystemLanguage.Russian);
        LoginPlayer();
        var n = DeviceNotifications.Scheduled;
        Assert.Equal((86400, "Магия наполняет ваши вены. Пора выплеснуть её в немирное русло!"), (n[1].DelaySeconds, n[1].Text));
        Assert.Single(n);   // no data yet at the join, no deck on cooldown
        Align();
        var res = Obj();
        for (int i = 0; i < 3; i++)
        {
            res.PutSFSObject(Schools[i] + "_source_price_cur", Price(i + 1, 120));
            res.PutInt(Schools[i] + "_source_click", Now);
        }
        SFSObject deck = (SFSObject)PlayerData().GetSFSArray("decks").GetSFSObject(0);
        deck.PutInt("cooldown", Now + 300);
        GameServer.SendExtension("UpdatePlayer", Obj("res", res, "decks", Arr(deck)));
        Frames(3);
        MainMenuGUILogic.instance.OpenOptionWindow();
        Frames(2);
        Assert.Equal((120, "Ваши источники полны льда, огня и арканы, пора их собрать!"), (n[2].DelaySeconds, n[2].Text));
        Assert.Equal((300, "Ваши заклинания готовы сокрушить врагов! В бой!"), (n[3].DelaySeconds, n[3].Text));
        deck.PutInt("cooldown", Now + 100);
        GameServer.SendExtension("UpdatePlayer", Obj("decks", Arr(deck)));
        Frames(3);
        GameServer.JoinRoom("MageRoom", false);
        Frames(3);
        Assert.Equal((3, 100), (n.Count, n[3].DelaySeconds));
    }
}
