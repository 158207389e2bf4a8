// Inventory, inbox, shop and GM tools: the bag and inbox built from the player's items, the buy-slots
// popup, the shop's tabs, pages and purchases (coins, the billing and ads stand-ins), the GM panel.
using System.Collections.Generic;
using System.Linq;
using Sfs2X;
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class InventoryShopTests : GameTest
{
    public InventoryShopTests() { UITooltip.text = null; }

    static MainMenuManager Mm => MainMenuManager.inst;
    // The values of one parameter in each request of that command sent so far.
    static int[] Sent(string cmd, string key) => GameServer.Extensions(cmd).Select(e => e.Params.GetInt(key)).ToArray();

    static SFSObject Inv(int id, int entry, int slot, int status = 0, int timeToKill = 0) =>
        Obj("id", id, "entry", entry, "slot", slot, "status", status, "timeToKill", timeToKill);

    static SFSObject Tpl(int entry, string name, int invType, string icon, string mode) =>
        Obj("entry", entry, "name", name, "description", name + " text", "icon", icon, "type", 1, "inventoryType", invType,
            "quality", 1, "tier", 1, "mode", mode);

    // The player with a bag of slotMax slots, the game's item table and the given inventory.
    static void Login(int slotMax, int rubies, params ISFSObject[] inventory)
    {
        SFSObject d = PlayerData();
        d.GetSFSObject("mage").PutInt("slotMax", slotMax);
        d.GetSFSObject("res").PutInt("player_Res_Hard", rubies);
        d.PutSFSArray("itemList", Arr(Tpl(2, "Fireball recipe", 1, "Fireball", "1"), Tpl(3, "Fire crystal", 0, "fire_res", "fire"),
            Tpl(4, "Ruby pack", 2, "ruby", "ruby_pack"), Tpl(5, "Free rubies", 3, "ads", "")));
        d.PutSFSArray("inventory", Arr(inventory));
        LoginPlayer(data: d);
    }

    static ItemComponent[] Cells() => Mm.InventoryComp.GetComponentsInChildren<ItemComponent>(true);

    [Fact]
    public void BagShowsItemsInCellsAndTooltips()
    {
        Login(10, 5, Inv(11, 2, 0), Inv(12, 3, 4, 1), Inv(13, 3, -1, 0, staticManager.GetUnixTime() + 600));
        Click("playerSpawner");
        Frames(2);
        Assert.True(Mm.InventoryGo.activeInHierarchy);
        ItemComponent[] cells = Cells();
        Assert.Equal(12, cells.Length);
        Assert.Equal(new[] { -103f, 25f, 153f, -103f }, cells.Take(4).Select(c => c.transform.localPosition.x));
        Assert.Equal(new[] { -74f, -74f, -74f, -202f, -202f, -202f, -330f, -330f, -330f, -458f, -458f, -458f }, cells.Select(c => c.transform.localPosition.y));
        Assert.All(cells.Skip(9), c => Assert.Equal("item_slot_locked", c.bgIcon.spriteName));
        btnNewSlotsInv btn = Mm.InventoryComp.GetComponentInChildren<btnNewSlotsInv>();
        Assert.Equal(new Vector3(0, -458, 0), btn.transform.localPosition);
        Assert.Equal("Unlock 3 slots for 130", btn.text.text);
        Assert.Equal(("Fireball_mini", "spell_icon_frame"), (cells[0].icon.spriteName, cells[0].bgIcon.spriteName));
        Assert.Equal(("fire_res", "item_slot", true), (cells[4].icon.spriteName, cells[4].bgIcon.spriteName, cells[4].statusIcon.activeSelf));
        Assert.False(cells[1].icon.enabled);
        Assert.Equal(2, staticManager.mage.slotCur);

        cells[4].SendMessage("OnPress", true);
        Assert.Equal("[000000]Fire crystal\n\nResource", UITooltip.text);
        Assert.True(cells[4].borderIcon.activeSelf);
        cells[4].SendMessage("OnPress", false);
        Assert.False(UITooltip.isVisible);
        Assert.False(cells[4].borderIcon.activeSelf);
        Assert.Equal(new[] { 12 }, Sent("UpdateStatusItem", "instance"));
        Assert.Equal(ItemStatus.Normal, cells[4].status);

        GameServer.SendExtension("UpdatePlayer", Obj("inventory", Arr(Inv(14, 2, 8))));
        Frames(2);
        cells = Cells();
        Assert.Equal(12, cells.Length);
        Assert.Equal("Fireball_mini", cells[8].icon.spriteName);
        Assert.False(cells[0].icon.enabled);
        Assert.Equal(1, staticManager.mage.slotCur);
    }

    [Fact]
    public void InboxRowsTakeItemsOrOfferSlots()
    {
        int kill = staticManager.GetUnixTime() + 3725;
        Login(10, 5, Inv(11, 2, 0), Inv(13, 3, -1, 0, kill));
        MainMenuGUILogic.instance.OpenNotification();
        Frames(2);
        Assert.True(Mm.NotifWindow.activeInHierarchy);
        ItemNotifHelper row = Assert.Single(Mm.NotifWindow.GetComponentsInChildren<ItemNotifHelper>());
        Assert.Matches(@"^1:0[12]:\d\d$", row.destroyTime.text);   // the wall clock runs on during the login
        Assert.Equal("fire_res", row.item.icon.spriteName);
        row.TryAddToInventory();
        Assert.Equal(new[] { 13 }, Sent("TryAddItem", "instance"));

        staticManager.mage.slotCur = 10;
        row.TryAddToInventory();
        Assert.True(Mm.BuySlotsPopUp.activeInHierarchy);
        Assert.Equal("Unlock 3 slots for 130", Mm.buySlotLabel.text);
        Assert.Single(Sent("TryAddItem", "instance"));
        Mm.TryBuyNewSlots();
        Mm.ClotheBuySlotsPopUp();
        Assert.Equal(new[] { 13 }, Sent("TryBuySlot", "itemId"));
        Assert.False(Mm.BuySlotsPopUp.activeSelf);
    }
}
