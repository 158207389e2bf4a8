// The mage room, its resources and the options, driven through the room's clicks, buttons and server replies.
using System;
using Notifications;
using Sfs2X;
using Sfs2X.Entities.Data;
using UnityEngine;
using Xunit;
using static UIState;
using static staticManager;

/// <summary>
/// Each test logs in, injects server pushes through GameServer.SendExtension, advances frames, and
/// reads widget state or the extensions the client sent back.
/// </summary>
public class MageRoomTests : GameTest
{
    /// <summary>
    /// Cols[3..5] are the fire, frost and arcane storages and Cols[6..8] the matching sources, in
    /// the same order as Schools.
    /// </summary>
    static readonly string[] Schools = { "fire", "frost", "arcane" }, Cols = Scenes.RoomColliders;
    static MainMenuManager M => MainMenuManager.inst;
    static GuiState G => staticManager.gui;
    static SpeedUpWindow W => M.speedUpWindow;
    static int Now => staticManager.GetUnixTime();

    /// <summary>
    /// After the UpdatePlayer push, three frames pass so the client's handlers have applied it
    /// before the asserts.
    /// </summary>
    static void Update(SFSObject data) { GameServer.SendExtension("UpdatePlayer", data); Frames(3); }
    static void Res(params object[] kv) => Update(Obj("res", Obj(kv)));

    /// <summary>
    /// The three school prices are fixed at 10, 20 and 30. Tests vary only the level, value, max
    /// and craft time.
    /// </summary>
    static SFSObject Price(float value, float max, int lvl = 1, int time = 0) =>
        Obj("lvl", lvl, "value", value, "maxValue", max, "craftTime", time, "price_fire", 10, "price_frost", 20, "price_arcane", 30);

    // Waits for the start of a clock second, so that the unix time holds for the next frames.
    static void Align() => Until(() => Time.realtimeSinceStartup % 1 < 0.1f, 60);

    /// <summary>
    /// Puts the UI back in the room between cases, so each click starts from the same state.
    /// </summary>
    static void Room() { G.state = mageroom; Frames(2); }
    /// <summary>
    /// Reads an int parameter from the last extension sent with that command name.
    /// </summary>
    static int Sent(string cmd, string key) => GameServer.LastExtension(cmd).Params.GetInt(key);

    [Fact]
    public void PlayerDataFillsTheGameAndTheCoinsFollowUpdates()
    {
        LoginPlayer();
        Assert.Equal((3, 800f, 1, 1), (mage.lvl, G.arcane_source_price_next.value, G.frost_storage_lvl, player.spellProgress[1].SpellLvl));
        Assert.Equal(("Amulet", 1, "fire:10", "Fireball", "Deck 1"), (itemList[1].name, mageInventory[1].entry,
            questList[1].reward_res, spellList["1-1"].name, player_attackDecks[1].name));
        Assert.Equal(new[] { "300", "100", "200", "5" }, Array.ConvertAll(M.coins[..4], l => l.text));
        Update(Obj("res", Obj("player_Res_Fire", 150, "player_Res_Hard", 7, "fire_source_upd_time", 99), "default_price_slot", Arr(Obj("id", 1, "price", "h:15")),
            "default_price_deck", Arr(Obj("id", 2, "price", "h:40")), "baseSlotPrice", 12));
        // Only the second and fourth labels change. They show fire and rubies, updated in place
        // from a partial res object.
        Assert.Equal(new[] { "300", "150", "200", "7" }, Array.ConvertAll(M.coins[..4], l => l.text));
        Assert.Equal((99, "h:15", "h:40", 12), (G.fire_source_upd_time, default_price_slot[1].price, default_price_deck[2].price, baseSlotPrice));
    }

    [Fact]
    public void EachStateShowsItsScreenAndBackGoesToItsParent()
    {
        LoginPlayer();
        changeStateBtn btn = Scenes.Root("btn").AddComponent<changeStateBtn>();
        changeStateBtnBack back = M.backBtn.GetComponent<changeStateBtnBack>();
        // Each case gives a state, the screen it must show (null when nothing is checked) and the
        // state that back leads to.
        var cases = new (UIState state, GameObject shown, UIState parent)[] {
            (login, M.loginSys, mageroom), (createChar, M.CreateCharWindow, mageroom), (mageroom, M.OptionBtn, mageroom),
            (option, M.OptionWindow, mageroom), (mageroom_battleUI, M.battleEnterUI, mageroom), (spellbook_main, M.book.gameObject, mageroom),
            (resource_grade, M.gradePopup, mageroom), (inventory, M.InventoryGo, mageroom), (notification, M.NotifWindow, mageroom),
            (shop, M.shopGo, mageroom), (leaderboard, M.leaderboardGo, mageroom_battleUI), (mageroom_battleUI_pvp, M.pvpLogic, mageroom_battleUI),
            (ingamerega, M.inGameRega, mageroom), (loading, M.loadingSprite, mageroom), (mageroom_battleUI_pve, null, mageroom_battleUI),
            (spellbook_decks_attack, null, spellbook_main), (spellbook_decks_grade, null, spellbook_main), (register, null, login) };
        foreach (var c in cases)
        {
            btn.state = c.state;
            btn.OnClick();
            Frames(2);
            Assert.True(c.shown == null || c.shown.activeSelf, c.state + " shows its screen");
            // The top panel is hidden only for login, register, character creation and the battle
            // screen.
            Assert.Equal(Array.IndexOf(new[] { login, register, createChar, mageroom_battleUI }, c.state) < 0, M.topPanel[0].activeSelf);
            back.EventClick();
            Assert.Equal(c.parent, G.state);
            if (c.state != register) Room();
        }
        Assert.Equal(0, RegaHelper._lvl);   // the register screen starts a guest sign-up
    }

    [Fact]
    public void WhatsNewOpensOnANewVersionAndLevelUpShowsOnce()
    {
        LoginPlayer();   // first start: no window, the version is saved
        bool[] shown = new bool[3];
        // On pass 0 no window shows on first start, and the saved version is then set to "0.9".
        // Pass 1 shows the window because the versions differ; clicking the button then hides it
        // for pass 2.
        for (int i = 0; i < 3; i++)
        {
            shown[i] = M.Whatsnew.activeSelf;
            if (i == 0) PlayerPrefs.SetString("version", "0.9");
            else MainMenuGUILogic.instance.ClickWhatNew_Cool();
            Application.LoadLevel(Scenes.Room);
            Frames(2);
        }
        Assert.Equal(new[] { false, true, false }, shown);
        // Dismissing the window stores the client version, so later starts do not show it again.
        Assert.Equal(clientVersion, PlayerPrefs.GetString("version"));

        SFSObject mage = (SFSObject)PlayerData().GetSFSObject("mage");
        mage.PutInt("lvl", 4);
        Update(Obj("mage", mage));
        // The same level sent twice must still open only one level window.
        Update(Obj("mage", mage));
        LvlWindow win = Assert.Single(UnityEngine.Object.FindObjectsOfType<LvlWindow>());
        Assert.Equal(("New level !!!", "4"), (win.label.text, win.lvllabel.text));
    }

    [Fact]
    public void RoomClicksOpenTheirScreens()
    {
        LoginPlayer();
        foreach (var (name, state) in new[] { ("book", spellbook_main), ("playerSpawner", inventory), ("door_frame", mageroom_battleUI) })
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
        Assert.Equal(mageroom, G.state);
        // Storage upgrades end 90 s from now, so every storage counts as upgrading.
        Res("fire_storage_upd_time", Now + 90, "frost_storage_upd_time", Now + 90, "arcane_storage_upd_time", Now + 90);
        for (int i = 0; i < 3; i++)
        {
            // A click on an upgrading storage opens the speed-up window and leaves the state at
            // mageroom.
            Click(Cols[3 + i]);   // upgrading: the speed-up window
            Assert.Equal((mageroom, true), (G.state, W.speedUpGo.activeSelf));
            W.OffWindow();
        }
    }

    [Fact]
    public void SourcesCollectOnceUntilTheRewind()
    {
        LoginPlayer();
        // Effect prefixes per school; frost uses "ice".
        string[] fx = { "fire", "ice", "arcane" };
        for (int i = 0; i < 3; i++)
        {
            Click(Cols[6 + i]);
            // The second click on the same source sends nothing, so there is one ClickSource per
            // school.
            Click(Cols[6 + i]);
            Assert.Single(GameServer.Extensions("ClickSource"), e => e.Params.GetInt("school") == i + 1);
            Assert.True(GameObject.Find(fx[i] + "_move_fx(Clone)") && GameObject.Find(fx[i] + "_receive(Clone)"));
        }
        Assert.Equal((3, mageroom), (GameServer.Extensions("ClickSource").Count, G.state));
        // Runs 2.5 s of play, after which a click on a source sends a collect again.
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
            // Builds the resource key from the school, e.g. "frost" gives "player_Res_Frost".
            string s = Schools[i], res = "player_Res_" + char.ToUpper(s[0]) + s.Substring(1);
            // storage full; full but the storage upgrades (nothing opens); collected just now; and the source upgrades
            foreach (var (key, value, state, type) in new[] { (res, 500, resource_grade, i + 1), (s + "_storage_upd_time", Now + 90, mageroom, i + 1),
                (res, 0, resource_grade, i + 4), (s + "_source_upd_time", Now + 90, mageroom, i + 4) })
            {
                // Values from earlier Res calls stay set, so each case adds to the ones before it.
                // The source_click of Now marks the source as just collected.
                Res(key, value, s + "_source_click", Now);
                Click(Cols[6 + i]);
                // openResUIType is 1 to 3 for the storage upgrade and 4 to 6 for the source
                // upgrade of the same school.
                Assert.Equal((state, type, key.EndsWith("source_upd_time")), (G.state, G.openResUIType, W.speedUpGo.activeSelf));
                Room();
            }
            // Closes the speed-up window left open by the last case before the next school.
            W.OffWindow();
        }
        // None of these cases counts as a collect.
        Assert.Empty(GameServer.Extensions("ClickSource"));
    }

    [Fact]
    public void UpgradeWindowShowsEachLevelAndSendsTheUpgrade()
    {
        LoginPlayer();
        // A next level of -1 gives the arcane source no further level.
        var res = Obj("arcane_source_price_next", Price(0.75f, 60, -1));
        foreach (string s in Schools)
        {
            res.PutSFSObject(s + "_source_price_cur", Price(0.5f, 60, 1, 90));
            if (s != "arcane") res.PutSFSObject(s + "_source_price_next", Price(0.75f, 60, 2));
            res.PutSFSObject(s + "_storage_price_cur", Price(500, 500, 1, 90));
            res.PutInt(s + "_source_click", Now);
        }
        Update(Obj("res", res));
        // t runs over Cols[3..8]: t 1 to 3 are the storages and t 4 to 6 the sources.
        for (int t = 1; t <= 6; t++)
        {
            Click(Cols[2 + t]);
            Frames(1);
            Assert.Equal((resource_grade, t, true), (G.state, G.openResUIType, M.gradePopup.activeSelf));
            Assert.Equal(new[] { "Fire", "Ice", "Arcane" }[(t - 1) % 3] + (t > 3 ? " supply" : " provision") + " (level 1)", M.gradeui_title.text);
            // For a source the value is per second. 0.5 × 60 gives 30 per min, and the next
            // level's 0.75 adds 0.25 × 60 = 15.
            Assert.Equal(t > 3 ? "[F1E2A5]30 + [1FAF14]15[F1E2A5] per min" : "[F1E2A5]500 + [1FAF14]300", M.gradeui_valueText[1].text);
            // A craft time of 90 s shows as 01:30. The upgrade button is hidden only at t = 6, the
            // arcane source with no next level.
            Assert.Equal(("60", "01:30", t != 6), (M.gradeui_valueText[2].text, M.gradeui_time.text, M.grdBtn.activeSelf));
            MainMenuGUILogic.instance.ClickResGrade();
            // type is 0 for a storage and 1 for a source. The popup closes back to the room after
            // sending.
            Assert.Equal(((t - 1) % 3 + 1, t > 3 ? 1 : 0, mageroom), (Sent("GradeResource", "school"), Sent("GradeResource", "type"), G.state));
            Frames(2);
        }
        // Closing the popup without upgrading sends nothing, so the count stays at the six sends
        // above.
        Click("red_bulb");
        MainMenuGUILogic.instance.ClickResGrade_Off();
        Assert.Equal((mageroom, 6), (G.state, GameServer.Extensions("GradeResource").Count));
    }

    [Fact]
    public void UpgradeHudAndSpeedUpWindowCountDown()
    {
        LoginPlayer();
        // Aligning to the start of a second keeps Now + 60 reading exactly 01:00 on the HUD.
        Align();
        // The end times 60 to 360 s ahead make the six HUD labels read 01:00 to 06:00.
        Res("fire_storage_upd_time", Now + 60, "frost_storage_upd_time", Now + 120, "arcane_storage_upd_time", Now + 180,
            "fire_source_upd_time", Now + 240, "frost_source_upd_time", Now + 300, "arcane_source_upd_time", Now + 360);
        for (int i = 0; i < 6; i++) Assert.Equal("Upgrading\n0" + (i + 1) + ":00", M.gradeHud_test[i].text);
        Click("red_bulb");
        // red_bulb is the fire storage; its speed-up costs 2 at 60 s left.
        Assert.Equal(("Fire storage\nupgrading to level 1", "01:00", "2"), (W.speedUp_name.text, W.speedUp_time.text, W.speedUp_price.text));
        Host.Run(1);
        Assert.Equal(("00:59", "1"), (W.speedUp_time.text, W.speedUp_price.text));
        W.TrySpeedUpClick();
        // resId 1 is the fire storage that the window was opened for.
        Assert.Equal(1, Sent("TrySpeedUpRes", "resId"));
        // 61 s have passed in all. Fire's 60 s upgrade is done, which closes the window and clears
        // its label, and frost's 120 s shows 120 − 61 = 59 s.
        Host.Run(60, 0.5f);
        Assert.Equal((false, "", "Upgrading\n00:59"), (W.speedUpGo.activeSelf, M.gradeHud_test[0].text, M.gradeHud_test[1].text));

        // Each speed-up variant stores its own ids, and the click sends them with the matching
        // command.
        foreach (Action open in new Action[] { () => W.OpenSpeedUpUI_spellGrade(Now + 9, 1, 2), () => W.OpenSpeedUpUI_spellCraft(Now + 9, 1, 1, 0), () => W.OpenSpeedUpUI_deck(Now + 9, 1) })
        {
            open();
            W.TrySpeedUpClick();
        }
        Assert.Equal((1, 1, 0, 1), (Sent("TrySpeedUpSpellGrade", "spellId"), Sent("TrySpeedUpSpellCraft", "deckId"), Sent("TrySpeedUpSpellCraft", "slotId"), Sent("TrySpeedUpDeck", "deckId")));
    }

    [Fact]
    public void MissingResourcesAreOfferedForRubies()
    {
        LoginPlayer();   // 5 rubies
        MoreResWindow w = M.moreResWindow;
        void Missing(int fire, int arcane, int hard) { GameServer.SendExtension("NotEnoughRes", Obj("fire", fire, "frost", 0, "arcane", arcane, "hard", hard)); Frames(2); }
        Missing(50, 30, 0);
        // Only schools with a missing amount above zero get a row, so frost stays hidden.
        Assert.Equal((true, true, false, true), (w.gameObject.activeSelf, w.fireGo.activeSelf, w.frostGo.activeSelf, w.arcaneGo.activeSelf));
        // The price is a tenth of the missing amount: 50 + 30 = 80 gives 8 rubies. With no ruby
        // shortfall the buy button shows and the shop button does not.
        Assert.Equal(("8", "Still you can do it using rubies\nYour discount is 0%", true, false), (w.hardPrice.text, w.footerTxt.text, w.btn.activeSelf, w.shopBtn.activeSelf));
        w.OnClick();   // 5 rubies are not enough: the ruby shop
        Run(0.5f);
        Assert.Equal((shop, false), (G.state, w.gameObject.activeSelf));
        Room();
        // With 8 rubies the same offer is bought, and the amounts are sent per school.
        Res("player_Res_Hard", 8);
        Missing(50, 30, 0);
        w.OnClick();
        Assert.Equal((50, 0, 30), (Sent("TryBuyMoreRes", "fire"), Sent("TryBuyMoreRes", "frost"), Sent("TryBuyMoreRes", "arcane")));
        // The discount grows with the amount and the price is rounded down. 250 gives 25 × 0.95 =
        // 23.75, shown as 23; 2000 gives 200 × 0.85 = 170.
        foreach (var (amount, price, discount) in new[] { (250, "23", "5%"), (400, "37", "7.5%"), (800, "72", "10%"), (2000, "170", "15%") })
        {
            Missing(amount, 0, 0);
            Assert.Equal((price, true), (w.hardPrice.text, w.footerTxt.text.EndsWith(" " + discount)));
        }
        Missing(10, 0, 3);   // missing rubies: only the shop
        Assert.Equal((false, true, false), (w.btn.activeSelf, w.shopBtn.activeSelf, w.footerTxt.gameObject.activeSelf));
        w.OnClick();
        // With only the shop button showing, the click sends no second purchase.
        Assert.Single(GameServer.Extensions("TryBuyMoreRes"));
    }

    [Fact]
    public void SourceAndStorageViewsGrowWithTheStore()
    {
        LoginPlayer();
        Align();
        // Stored amounts against a storage max of 100: fire 30%, frost empty, arcane full.
        var res = Obj("player_Res_Fire", 30, "player_Res_Frost", 0, "player_Res_Arcane", 100);
        foreach (string s in Schools)
        {
            res.PutSFSObject(s + "_source_price_cur", Price(2, 120));
            res.PutInt(s + "_source_click", Now - 30);
            res.PutSFSObject(s + "_storage_price_cur", Price(100, 100));
        }
        Update(Obj("res", res));
        ResourceSourceHelper Src(int i) => GameObject.Find(Cols[6 + i]).GetComponent<ResourceSourceHelper>();
        Assert.Equal((2f, 1f, 25f), (Src(0).particle.startSize, Src(0).targetGo.localScale.x, Src(2).particle.emissionRate));
        Assert.Equal(0.68f, Src(1).targetGo.localScale.z, 3);
        int Shown(int i) => Array.FindIndex(GameObject.Find(Cols[3 + i]).GetComponent<ResourseStorageHelper>().purples, g => g.activeSelf);
        // The index of the active purple object follows the stored share. Fire at 30 gives 1,
        // empty frost shows none (−1), and full arcane gives 4.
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
        // Each toggle mutes its source, saves the 0/1 flag and swaps the button sprite.
        o.OnClickMusic();
        Assert.Equal((true, false, 0, "PaperButton_close", "gender_bar"), (music.mute, fx.mute, PlayerPrefs.GetInt("isMusic"), o.musicBtn.spriteName, o.fxBtn.spriteName));
        o.OnClickFx();
        o.OnClickMusic();
        Assert.Equal((false, 1, true, 0), (music.mute, PlayerPrefs.GetInt("isMusic"), fx.mute, PlayerPrefs.GetInt("isFx")));
        Assert.Equal(("gender_bar", "PaperButton_close"), (o.musicBtn.spriteName, o.fxBtn.spriteName));
        staticManager.isFxMute = false;   // the next start reads the flags back
        StartGame();
        o = M.OptionWindow.GetComponent<optionWindow>();
        Assert.Equal((true, false, "PaperButton_close"), (staticManager.isFxMute, staticManager.isMusicMute, o.fxBtn.spriteName));
        // The URL is kept before the second call, which replaces lastOpenedURL.
        o.OpenFacebook();
        string fb = Application.lastOpenedURL;
        o.OpenVk();
        Assert.Equal(("https://www.facebook.com/ExampleGamePage", "http://vk.com/example_game_page"), (fb, Application.lastOpenedURL));
    }

    [Fact]
    public void NotificationsFollowTheSourcesAndDecksInTheClientLanguage()
    {
        // The language is set before login so that the scheduled notification texts use it.
        Application.SetSystemLanguage(SystemLanguage.Russian);
        LoginPlayer();
        var n = DeviceNotifications.Scheduled;
        Assert.Equal((1, 86400, true), (n.Count, n[1].DelaySeconds, n[1].Text.StartsWith("Магия")));   // no data yet at the join, no deck on cooldown
        Align();
        var res = Obj();
        for (int i = 0; i < 3; i++)
        {
            // Rates of 1, 2 and 3 per second against a max of 120. Fire needs 120 s to fill, frost
            // 60 s and arcane 40 s, and the delay checked below is 120.
            res.PutSFSObject(Schools[i] + "_source_price_cur", Price(i + 1, 120));
            res.PutInt(Schools[i] + "_source_click", Now);
        }
        SFSObject deck = (SFSObject)PlayerData().GetSFSArray("decks").GetSFSObject(0);
        // The deck cooldown ends 300 s from now, which becomes the third notification's delay.
        deck.PutInt("cooldown", Now + 300);
        Update(Obj("res", res, "decks", Arr(deck)));
        MainMenuGUILogic.instance.OpenOptionWindow();
        Frames(2);
        Assert.Equal((120, true, 300, true), (n[2].DelaySeconds, n[2].Text.StartsWith("Ваши источники"), n[3].DelaySeconds, n[3].Text.StartsWith("Ваши заклинания")));
        deck.PutInt("cooldown", Now + 100);
        Update(Obj("decks", Arr(deck)));
        // Rejoining the room reschedules with the new 100 s cooldown and keeps three entries.
        GameServer.JoinRoom("MageRoom", false);
        Frames(3);
        Assert.Equal((3, 100), (n.Count, n[3].DelaySeconds));
    }
}
