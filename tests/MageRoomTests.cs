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
}
