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
}
