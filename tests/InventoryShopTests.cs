// Inventory, inbox, shop and GM tools: the bag and inbox built from the player's items, the buy-slots
// popup, the shop's tabs, pages and purchases (coins, the billing and ads stand-ins), the GM panel.
using System.Collections.Generic;
using System.Linq;
using Sfs2X;
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

/// <summary>
/// Logs in with chosen bag sizes, rubies and inventory, then drives the bag, inbox, shop, slot
/// purchase, GM panel and ads, checking widgets and the requests sent to the server.
/// </summary>
public class InventoryShopTests : GameTest
{
    /// <summary>
    /// The tooltip text is static and is cleared for each test, so a tooltip assertion cannot pass
    /// on text left by an earlier test.
    /// </summary>
    public InventoryShopTests() { UITooltip.text = null; }

    static MainMenuManager Mm => MainMenuManager.inst;
    // The values of one parameter in each request of that command sent so far.
    static int[] Sent(string cmd, string key) => GameServer.Extensions(cmd).Select(e => e.Params.GetInt(key)).ToArray();

    /// <summary>
    /// Slot -1 keeps an item out of the bag. Such items show up as inbox rows instead.
    /// </summary>
    static SFSObject Inv(int id, int entry, int slot, int status = 0, int timeToKill = 0) =>
        Obj("id", id, "entry", entry, "slot", slot, "status", status, "timeToKill", timeToKill);

    /// <summary>
    /// Only entry, name, icon, inventory type and mode vary. Description, type, quality and tier
    /// are derived or fixed.
    /// </summary>
    static SFSObject Tpl(int entry, string name, int invType, string icon, string mode) =>
        Obj("entry", entry, "name", name, "description", name + " text", "icon", icon, "type", 1, "inventoryType", invType,
            "quality", 1, "tier", 1, "mode", mode);

    // The player with a bag of slotMax slots, the game's item table and the given inventory.
    static void Login(int slotMax, int rubies, params ISFSObject[] inventory)
    {
        SFSObject d = PlayerData();
        d.GetSFSObject("mage").PutInt("slotMax", slotMax);
        d.GetSFSObject("res").PutInt("player_Res_Hard", rubies);
        // The item table is replaced by four templates, entries 2 to 5, with inventory types 1, 0,
        // 2 and 3.
        d.PutSFSArray("itemList", Arr(Tpl(2, "Fireball recipe", 1, "Fireball", "1"), Tpl(3, "Fire crystal", 0, "fire_res", "fire"),
            Tpl(4, "Ruby pack", 2, "ruby", "ruby_pack"), Tpl(5, "Free rubies", 3, "ads", "")));
        d.PutSFSArray("inventory", Arr(inventory));
        LoginPlayer(data: d);
    }

    /// <summary>
    /// Inactive children are included, so locked and hidden cells count too.
    /// </summary>
    static ItemComponent[] Cells() => Mm.InventoryComp.GetComponentsInChildren<ItemComponent>(true);

    [Fact]
    public void BagShowsItemsInCellsAndTooltips()
    {
        // A ten-slot bag holding items in slots 0, 4 and 9, with item 12 carrying status 1. Item
        // 13 (slot −1, expiring in 600 s) stays in the inbox.
        Login(10, 5, Inv(11, 2, 0), Inv(12, 3, 4, 1), Inv(13, 3, -1, 0, staticManager.GetUnixTime() + 600), Inv(15, 2, 9));
        Click("playerSpawner");
        Frames(2);
        Assert.True(Mm.InventoryGo.activeInHierarchy);
        ItemComponent[] cells = Cells();
        // Ten open slots plus five locked ones make fifteen cells. Cells 10 to 14 are asserted
        // locked.
        Assert.Equal(15, cells.Length);
        // Three columns 128 apart (−103, 25, 153) and five rows from y −74 down to −586. The
        // buy-slots button sits on the last row's height.
        Assert.Equal(new[] { -103f, 25f, 153f, -103f }, cells.Take(4).Select(c => c.transform.localPosition.x));
        Assert.Equal(new[] { -74f, -202f, -330f, -458f, -586f }, cells.Where((c, i) => i % 3 == 0).Select(c => c.transform.localPosition.y));
        Assert.All(cells.Skip(10), c => Assert.Equal("item_slot_locked", c.bgIcon.spriteName));
        btnNewSlotsInv btn = Mm.InventoryComp.GetComponentInChildren<btnNewSlotsInv>();
        Assert.Equal(new Vector3(0, -586, 0), btn.transform.localPosition);
        Assert.Equal("Unlock 3 slots for 130", btn.text.text);
        Assert.Equal(("Fireball_mini", "spell_icon_frame"), (cells[0].icon.spriteName, cells[0].bgIcon.spriteName));
        Assert.Equal(("fire_res", "item_slot", true), (cells[4].icon.spriteName, cells[4].bgIcon.spriteName, cells[4].statusIcon.activeSelf));
        Assert.False(cells[1].icon.enabled);
        Assert.Equal(("Fireball_mini", "spell_icon_frame"), (cells[9].icon.spriteName, cells[9].bgIcon.spriteName));
        // Only the three items in bag slots count toward slotCur; the slot −1 item does not.
        Assert.Equal(3, staticManager.mage.slotCur);
        Mm.InventoryComp.ClearItem(0);
        Assert.False(cells[0].icon.enabled);
        Assert.Equal("Fireball recipe", cells[9].item.name);

        // Pressing the status-1 item shows its tooltip and border. Releasing hides both and sends
        // one UpdateStatusItem for instance 12, after which the cell reads Normal.
        cells[4].SendMessage("OnPress", true);
        Assert.Equal("[000000]Fire crystal\n\nResource", UITooltip.text);
        Assert.True(cells[4].borderIcon.activeSelf);
        cells[4].SendMessage("OnPress", false);
        Assert.False(UITooltip.isVisible || cells[4].borderIcon.activeSelf);
        Assert.Equal(new[] { 12 }, Sent("UpdateStatusItem", "instance"));
        Assert.Equal(ItemStatus.Normal, cells[4].status);

        // An update carrying only an inventory replaces the bag: the single item lands in slot 8,
        // cell 0 empties and slotCur drops to 1. slotMax is unchanged, so there are still fifteen
        // cells.
        GameServer.SendExtension("UpdatePlayer", Obj("inventory", Arr(Inv(14, 2, 8))));
        Frames(2);
        cells = Cells();
        Assert.Equal(15, cells.Length);
        Assert.Equal("Fireball_mini", cells[8].icon.spriteName);
        Assert.False(cells[0].icon.enabled);
        Assert.Equal(1, staticManager.mage.slotCur);
    }

    [Fact]
    public void InboxRowsTakeItemsOrOfferSlots()
    {
        // 3725 s is 1:02:05. The row shows 1:02 or 1:01 depending on how long the login took.
        int kill = staticManager.GetUnixTime() + 3725;
        Login(10, 5, Inv(11, 2, 0), Inv(13, 3, -1, 0, kill));
        MainMenuGUILogic.instance.OpenNotification();
        Frames(2);
        Assert.True(Mm.NotifWindow.activeInHierarchy);
        // Only the slot −1 item has a row.
        ItemNotifHelper row = Assert.Single(Mm.NotifWindow.GetComponentsInChildren<ItemNotifHelper>());
        Assert.Matches(@"^1:0[12]:\d\d$", row.destroyTime.text);   // the wall clock runs on during the login
        Assert.Equal("fire_res", row.item.icon.spriteName);
        // The bag has nine free slots, so taking the row sends TryAddItem with its instance.
        row.TryAddToInventory();
        Assert.Equal(new[] { 13 }, Sent("TryAddItem", "instance"));
    }

    // The shop's list as the server sends it, out of id order: three resources, a recipe, a store
    // item, an ads item and an item missing from the item list.
    static SFSObject ShopList() => Obj("items", Arr(Obj("id", 6, "itemId", 5, "count", 3, "price", "h:0"),
        Obj("id", 4, "itemId", 3, "count", 50, "price", "fr:10"), Obj("id", 1, "itemId", 3, "count", 20, "price", "fi:100"),
        Obj("id", 2, "itemId", 2, "count", 1, "price", "h:15"), Obj("id", 5, "itemId", 4, "count", 100, "price", "h:0"),
        Obj("id", 3, "itemId", 3, "count", 10, "price", "ar:5"), Obj("id", 7, "itemId", 99, "count", 1, "price", "h:1")));

    static ShopManager Shop => ShopManager.inst;
    static ShopItemTemp[] Shown() => Shop.content.GetComponentsInChildren<ShopItemTemp>();
    static string[] Pages() => Shop.pagesGrid.GetComponentsInChildren<shopPageHelper>().Select(p => p.icon.spriteName).ToArray();

    // Opens the shop from the room and answers its list request.
    static void OpenShop()
    {
        // Two frames let the shop send its list request before the reply. Ten frames let the list
        // be laid out.
        MainMenuGUILogic.instance.OpenShop();
        Frames(2);
        GameServer.SendExtension("ShopBD", ShopList());
        Frames(10);
    }

    [Fact]
    public void ShopLoadsItsListIntoTabsAndPages()
    {
        Login(10, 5);
        MainMenuGUILogic.instance.OpenShop();
        Frames(2);
        Assert.True(Shop.gameObject.activeInHierarchy);
        Assert.True(Shop.loading.activeSelf);
        Assert.Single(GameServer.Extensions("ShopBD"));
        GameServer.SendExtension("ShopBD", ShopList());
        Frames(10);
        Assert.False(Shop.loading.activeSelf);
        Assert.Equal("shop_active_tab", Shop.resourceSpriteBtn.spriteName);
        // The three resource entries take two pages: two on the first, one on the second.
        Assert.Equal(new[] { "Page_active", "Page_inactive" }, Pages());
        ShopItemTemp[] shown = Shown();
        Assert.Equal(new[] { "Fire crystal", "Fire crystal" }, shown.Select(t => t.label.text));
        // The first card is the "fi:100" entry (id 1): fire school icon, price 100.
        Assert.Equal(new[] { "fire_res", "100", "FireSchool_big", "100", "BUY " },
            new[] { shown[0].iconRes.spriteName, shown[0].topText.text, shown[0].btn_icon.spriteName, shown[0].btn_value.text, shown[0].btn_lbl.text });
        Assert.Equal("50", shown[1].topText.text);

        // Dragging from x 800 to 300 moves to the next page, and the page markers swap.
        Swipe(800, 300, 700);
        Assert.Equal(new[] { "250" }, Shown().Select(t => t.topText.text));
        Assert.Equal(new[] { "Page_inactive", "Page_active" }, Pages());
        Shop.pagesGrid.GetComponentsInChildren<shopPageHelper>()[0].OnClick();
        Assert.Equal(new[] { "100", "50" }, Shown().Select(t => t.topText.text));

        // The recipe tab takes its name, icon, school text and description from the spell list,
        // not the item template.
        Shop.OpenSpellsTab();
        Frames(10);
        Assert.Equal(new[] { "Page_active" }, Pages());
        ShopItemTemp rec = Assert.Single(Shown());
        Assert.Equal(new[] { "Fireball", "Fireball", "Fire", "Fire damage" }, new[] { rec.label.text, rec.iconSpell.spriteName, rec.topText.text, rec.description.text });

        Shop.OpenDonateTab();
        Frames(10);
        Assert.Equal("shop_active_tab", Shop.donateSpriteBtn.spriteName);
        shown = Shown();
        // Entries 5 and 6 fill this tab. The entry for item 99 appears on none of the three tabs
        // checked here.
        Assert.Equal(new[] { "Ruby pack", "Free rubies" }, shown.Select(t => t.label.text));
        // With no product list from billing, the store card shows "not activate" instead of a
        // price.
        Assert.Equal(("not activate", "100"), (shown[0].btn_value.text, shown[0].topText.text));
        Assert.Equal(("Watch 0 count", ""), (shown[1].btn_centr_value.text, shown[1].btn_lbl.text));
    }

    // A swipe over the shop: press at one x, release at another.

    [Fact]
    public void ShopBuysWithCoinsTheStoreAndAds()
    {
        Login(10, 5);
        OpenShop();
        Shown()[0].Click();
        Assert.Equal(new[] { 1 }, Sent("ShopBuy", "id"));
        // The success window waits for the server's reply, not the click.
        Assert.False(Mm.shopSuccess.gameObject.activeSelf);
        GameServer.SendExtension("ShopBuy", new SFSObject());
        Frames(2);
        Assert.True(Mm.shopSuccess.gameObject.activeSelf);

        Shop.OpenDonateTab();
        ShopItemTemp store = Shown()[0], ads = Shown()[1];
        store.Click();
        // The first click, with no purchase queued, sends nothing to the server.
        Assert.Empty(GameServer.Extensions("CheckMyBill"));
        string receipt = "{\"orderId\":\"o-1\",\"productId\":\"ruby_pack\",\"purchaseToken\":\"tok-9\"}";
        IAP.SetNextPurchaseForTests(true, receipt);
        store.Click();
        ISFSObject bill = GameServer.LastExtension("CheckMyBill").Params;
        // The bill carries the product id as mode, the raw receipt, shop id 5 and the token read
        // from that receipt, with empty signature and payload.
        Assert.Equal(("ruby_pack", receipt, 5, "tok-9", "", ""), (bill.GetUtfString("mode"), bill.GetUtfString("originalJson"), bill.GetInt("id"),
            bill.GetUtfString("purchaseToken"), bill.GetUtfString("signature"), bill.GetUtfString("payload")));

        Advertisement.SetReadyForTests(true);
        ads.Click();
        Assert.Empty(GameServer.Extensions("AdsWatched"));
        // AdsWatched is sent only once the ad reports a finished result, not when it is shown.
        Advertisement.FinishForTests(ShowResult.Finished);
        Assert.Single(GameServer.Extensions("AdsWatched"));
    }

    [Fact]
    public void StorePriceShowsOnceTheStoreListsTheProduct()
    {
        Login(10, 5);
        OpenShop();
        // Products arrive after the first opening. The second opening shows "USD 0.99" without a
        // new list request: ShopBD was requested once across both openings.
        IAP.SetProductsForTests(new List<IAPProduct> { new IAPProduct { productId = "ruby_pack", price = "0.99", currencyCode = "USD" } });
        staticManager.gui.state = UIState.mageroom;
        Frames(2);
        OpenShop();
        Shop.OpenDonateTab();
        Frames(2);
        Assert.Equal("USD 0.99", Shown()[0].btn_value.text);
        Assert.Single(GameServer.Extensions("ShopBD"));
    }

    [Fact]
    public void QuickShopOpensFromAnyScreen()
    {
        Login(10, 5);
        Click("playerSpawner");
        Assert.Equal(UIState.inventory, staticManager.gui.state);
        MainMenuGUILogic.instance.OpenShopRubyQuick();
        // The quick ruby shop requests the list on its way from the inventory. The test waits for
        // that request before replying, then lands on the donate tab.
        Until(() => GameServer.LastExtension("ShopBD") != null);
        GameServer.SendExtension("ShopBD", ShopList());
        Run(0.5f);
        Assert.Equal(UIState.shop, staticManager.gui.state);
        Assert.Equal("shop_active_tab", Shop.donateSpriteBtn.spriteName);
        Assert.Equal(new[] { "Ruby pack", "Free rubies" }, Shown().Select(t => t.label.text));

        staticManager.gui.state = UIState.spellbook_main;
        Frames(2);
        // From the spellbook, the general quick shop opens on the resources tab with no new reply
        // needed.
        MainMenuGUILogic.instance.OpenShopQuick();
        Run(0.5f);
        Assert.Equal(UIState.shop, staticManager.gui.state);
        Assert.Equal("shop_active_tab", Shop.resourceSpriteBtn.spriteName);

    }

    [Fact]
    public void GmToolsSendAndHide()
    {
        Login(10, 5);
        GMTools gm = Mm.GMTool.GetComponent<GMTools>();
        gm.AddHard();
        Assert.Single(GameServer.Extensions("GM_addHard"));
        gm.item_id.value = "12";
        gm.item_value.value = "3";
        gm.AddItem();
        Assert.Equal((12, 3), (Sent("GM_addItem", "id")[0], Sent("GM_addItem", "count")[0]));
        gm.Exit();
        // Exit moves the panel off to (−500, −1000, 0) instead of deactivating it.
        Assert.Equal(new Vector3(-500, -1000, 0), Mm.GMTool.transform.position);
    }

    [Theory]
    [InlineData(129, true)]
    [InlineData(130, false)]
    public void SlotsButtonBuysWhenTheRubiesCoverThePrice(int rubies, bool opensShop)
    {
        // The button offers 3 slots for 130. With 129 rubies it opens the shop; with 130 it sends
        // TryBuySlot with itemId 0.
        Login(10, rubies);
        Click("playerSpawner");
        Frames(2);
        Mm.InventoryComp.GetComponentInChildren<btnNewSlotsInv>().click();
        Run(0.5f);
        Assert.Equal(opensShop ? UIState.shop : UIState.inventory, staticManager.gui.state);
        Assert.Equal(opensShop ? new int[0] : new[] { 0 }, Sent("TryBuySlot", "itemId"));
    }

    [Fact]
    public void FullBagOffersSlotsUntilTheServerGrowsIt()
    {
        // Three slots, all filled, leave no room for the inbox item 13.
        Login(3, 5, Inv(11, 2, 0), Inv(12, 3, 1), Inv(14, 3, 2), Inv(13, 3, -1));
        Assert.Equal(3, staticManager.mage.slotCur);
        Mm.NotifWindow.GetComponentInChildren<ItemNotifHelper>(true).TryAddToInventory();
        Assert.True(Mm.BuySlotsPopUp.activeInHierarchy);
        Assert.Equal("Unlock 3 slots for 60", Mm.buySlotLabel.text);
        Assert.Empty(GameServer.Extensions("TryAddItem"));
        // Buying from this popup sends TryBuySlot with the waiting item's instance, 13, instead of
        // 0.
        Mm.TryBuyNewSlots();
        Mm.ClotheBuySlotsPopUp();
        Assert.Equal(new[] { 13 }, Sent("TryBuySlot", "itemId"));
        Assert.False(Mm.BuySlotsPopUp.activeSelf);

        SFSObject mage = PlayerData().GetSFSObject("mage") as SFSObject;
        mage.PutInt("slotMax", 6);
        // Growing slotMax to 6 gives nine cells. The same inbox row then adds its item instead of
        // offering slots.
        GameServer.SendExtension("UpdatePlayer", Obj("mage", mage, "inventory", Arr(Inv(11, 2, 0), Inv(12, 3, 1), Inv(14, 3, 2), Inv(13, 3, -1))));
        Frames(2);
        Assert.Equal(9, Cells().Length);
        ItemNotifHelper row = Assert.Single(Mm.NotifWindow.GetComponentsInChildren<ItemNotifHelper>(true));
        row.TryAddToInventory();
        Assert.Equal(new[] { 13 }, Sent("TryAddItem", "instance"));
    }

    [Fact]
    public void LockedAndEmptyCellsShowNoTooltipAndSendNothing()
    {
        Login(3, 5, Inv(11, 2, 0));
        Click("playerSpawner");
        Frames(1);
        ItemComponent[] cells = Cells();
        // Cell 0 holds a recipe, cell 1 is empty and cell 3 is locked (index 3 ≥ slotMax 3). The
        // item's status is 0, so pressing it sends no status update.
        cells[0].SendMessage("OnPress", true);
        Assert.Equal("[000000]Fireball recipe\n\nRecipe", UITooltip.text);
        foreach (ItemComponent c in new[] { cells[1], cells[3] })
        {
            c.SendMessage("OnPress", true);
            Assert.False(UITooltip.isVisible || c.borderIcon.activeSelf);
        }
        Assert.Empty(GameServer.Extensions("UpdateStatusItem"));
    }

    [Fact]
    public void SwipesStayWithinTheTab()
    {
        Login(10, 5);
        OpenShop();
        // A swipe toward the previous page on page 0, and a second swipe past the last page, both
        // leave the page where it was.
        Swipe(300, 800, 700);
        Assert.Equal(0, Shop.curPage);
        Swipe(800, 300, 700);
        Swipe(800, 300, 700);
        Assert.Equal(1, Shop.curPage);
        Assert.Equal(new[] { "250" }, Shown().Select(t => t.topText.text));
        Shop.OpenSpellsTab();
        // The recipe tab has one page, so a swipe keeps its single card.
        Swipe(800, 300, 700);
        Assert.Equal("Fireball", Assert.Single(Shown()).label.text);
    }

    [Theory]
    [InlineData(false, ShowResult.Finished)]
    [InlineData(true, ShowResult.Skipped)]
    public void AdsTellTheServerOnlyWhenWatchedToTheEnd(bool ready, ShowResult result)
    {
        Login(10, 5);
        OpenShop();
        Shop.OpenDonateTab();
        Advertisement.SetReadyForTests(ready);
        Shown()[1].Click();
        // Whether the ad was not ready or was skipped, no AdsWatched is sent.
        Advertisement.FinishForTests(result);
        Assert.Empty(GameServer.Extensions("AdsWatched"));
    }
}
