// The spell book: deck list, open deck, crafting into slots, spell upgrades, spell-ready window, updates.
using System.Collections.Generic;
using System.Linq;
using Sfs2X;
using Sfs2X.Entities.Data;
using UnityEngine;
using Xunit;

public class SpellBookTests : GameTest
{
    /// <summary>
    /// Shortcut to the spell book of the current menu manager.
    /// </summary>
    static spellBookManager Book => MainMenuManager.inst.book;

    // Spell n is of school 1 + (n-1) % 3 (spell 1 fire); "1-3" is the next level of spell 1.
    static SFSObject Spell(int id, int lvl, string name, int need = 1) => Obj("id", id, "lvl", lvl, "name", name, "iconName", "Icon" + id,
        "description", "Hits {0}", "min_power", id, "school", 1 + (id - 1) % 3, "cost_grade", "fi:" + 10 * lvl, "needItemsCount", need);

    /// <summary>
    /// Fills ten slots: the given spells go into the first slots in order, and every other slot
    /// gets spell 3. For example, Deck(0, …, 1, -1, 99) gives slot 0 spell 1, slot 1 -1, slot 2 99
    /// and slots 3–9 spell 3.
    /// </summary>
    static SFSObject Deck(int id, string name, int cooldown, params int[] spells)
    {
        SFSArray slots = new SFSArray();
        for (int i = 0; i < 10; i++) slots.AddSFSObject(Obj("slotId", i, "spellId", i < spells.Length ? spells[i] : 3, "status", 1));
        return Obj("deckId", id, "deckName", name, "status", 1, "cooldown", cooldown, "spells", slots);
    }

    static SFSArray Decks(int slot0 = 1, int cooldown = 0, bool third = false)
    {
        // Deck 1's cooldown defaults to 150 seconds from now, which is shown as a timer starting
        // "02:".
        SFSArray a = Arr(Deck(0, "Deck 1", 0, slot0, -1, 99), Deck(1, "Deck 2", cooldown == 0 ? staticManager.GetUnixTime() + 150 : cooldown));
        if (third) a.AddSFSObject(Deck(2, "Deck 3", 0));
        return a;
    }

    static SFSArray Progress(int lvl1 = 2)
    {
        SFSArray a = Arr(Obj("SpellID", 1, "SpellLvl", lvl1), Obj("SpellID", 2, "SpellLvl", 5));
        // Spells 3–7 are at level 1 and spell 8 at level 0, which keeps spell 8 out of the learned
        // cards.
        for (int id = 3; id <= 8; id++) a.AddSFSObject(Obj("SpellID", id, "SpellLvl", id < 8 ? 1 : 0));
        return a;
    }

    // Spells 1 (level 2 of 5, next needs 4 recipes), 2 (max level), 3-7 (level 1), 8 (not learned);
    // decks 0 (owned), 1 (on cooldown), 2-4 missing; `recipes` recipes of spell 1; 100 rubies.
    static SFSObject BookPlayer(int recipes = 1)
    {
        SFSObject d = PlayerData();
        // Holds the next levels of spells 1 and 2 beside level 1 of spells 1–8. "Fireball III"
        // needs 4 recipes, so one recipe shows as "1/4".
        SFSArray spells = Arr(Spell(1, 2, "Fireball II"), Spell(1, 3, "Fireball III", 4), Spell(2, 5, "Frost V"));
        for (int id = 1; id <= 8; id++) spells.AddSFSObject(Spell(id, 1, "Spell " + id));
        d.PutSFSArray("spellList", spells);
        d.GetSFSObject("player").PutSFSArray("spellProgress", Progress());
        d.PutSFSArray("decks", Decks());
        // A price prefix picks the icon: deck 2's "fi:500" shows FireSchool_big with 500, and slot
        // 1's "h:15" shows Ruby_big with 15.
        d.PutSFSArray("default_price_deck", Arr(Obj("id", 2, "price", "fi:500")));
        d.PutSFSArray("default_price_slot", Arr(Obj("id", 1, "price", "h:15")));
        d.PutSFSArray("itemList", Arr(Obj("entry", 50, "name", "Recipe", "icon", "recipe", "inventoryType", 1, "mode", "1")));
        SFSArray inv = new SFSArray();
        // Each recipe is a separate inventory entry of item 50, with ids 1 up to `recipes`.
        for (int i = 1; i <= recipes; i++) inv.AddSFSObject(Obj("id", i, "entry", 50));
        d.PutSFSArray("inventory", inv);
        d.GetSFSObject("res").PutInt("player_Res_Hard", 100);
        return d;
    }

    // Logs in, taps the book, then the bookmark, and waits for the page.
    static void OpenBook(string bookmark, SFSObject player = null)
    {
        LoginPlayer(data: player ?? BookPlayer());
        Mark(bookmark);
    }

    /// <summary>
    /// Waits 0.6 seconds by default for the page to appear; the deck-list test waits 0.4 seconds
    /// first to see the page still empty.
    /// </summary>
    static void Mark(string bookmark, float wait = 0.6f)
    {
        Click("book");
        Frames(2);
        Click(bookmark);
        Run(wait);
    }

    /// <summary>
    /// Sorted by deck id, so element i is deck i.
    /// </summary>
    static SpellDeckHelper[] Tiles() => Book.bookTable.GetComponentsInChildren<SpellDeckHelper>().OrderBy(t => t.deckID).ToArray();

    /// <summary>
    /// With all set, cards on hidden pages are included too.
    /// </summary>
    static List<SpellHelper> Cards(bool all = false) => Book.bookTable.GetComponentsInChildren<SpellHelper>(all).ToList();

    /// <summary>
    /// Throws if no card with that spell id exists.
    /// </summary>
    static SpellHelper Card(int id) => Cards(true).First(c => c._spell.id == id);

    static void OpenDeck0()
    {
        OpenBook("bookmark1");
        Tiles()[0].OnClick();
        Frames(2);
    }



    /// <summary>
    /// Pushes an UpdatePlayer with the given key/value pairs and gives the book three frames to
    /// redraw.
    /// </summary>
    static void Server(params object[] kv) { GameServer.SendExtension("UpdatePlayer", Obj(kv)); Frames(3); }

    [Fact]
    public void DeckListShowsEachDeckAndItsClickActs()
    {
        LoginPlayer(data: BookPlayer());
        Mark("bookmark1", 0.4f);
        // At 0.4 seconds the tiles are not yet built; 0.2 seconds later all five are there.
        Assert.Empty(Tiles());
        Run(0.2f);
        SpellDeckHelper[] t = Tiles();
        Assert.Equal((5, "Deck 1", 1f, false), (t.Length, t[0].deckName.text, t[0].mainSprite.alpha, t[0].btn.activeSelf));
        // The cooldown tile hides its name at half alpha and offers a speed-up for 3 rubies.
        Assert.Equal(("", 0.5f, true, "Ruby_big", "3"), (t[1].deckName.text, t[1].mainSprite.alpha, t[1].cdGo.activeSelf, t[1].money_icon.spriteName, t[1].money_value.text));
        Assert.StartsWith("02:", t[1].cd_timer.text);
        Assert.Equal(("Buy", true, "FireSchool_big", "500"), (t[2].btn_name.text, t[2].btn.activeSelf, t[2].money_icon.spriteName, t[2].money_value.text));
        foreach (SpellDeckHelper locked in new[] { t[3], t[4] })
            Assert.Equal(("", 0.5f, false), (locked.deckName.text, locked.mainSprite.alpha, locked.btn.activeSelf));

        // Locked decks 3 and 4 send nothing; the missing deck 2 is bought by id.
        t[3].OnClick();
        Assert.Null(GameServer.LastExtension("TryBuyDeck"));
        t[2].OnClick();
        Assert.Equal(2, GameServer.LastExtension("TryBuyDeck").Params.GetInt("id"));
        t[1].OnClick();
        SpeedUpWindow su = MainMenuManager.inst.speedUpWindow;
        Assert.Equal((true, "Deck 2 \nspeed up"), (su.speedUpGo.activeSelf, su.speedUp_name.text));
        t[0].OnClick();
        Assert.Equal((UIState.spellbook_decks_attack_in, "Deck 1"), (staticManager.gui.state, Book.deckName.text));
    }

    [Fact]
    public void CooldownTileTurnsNormalWhenTheCooldownEnds()
    {
        OpenBook("bookmark1");
        // The cooldown ends 2 seconds from now, so after 2.1 seconds and one frame the tile shows
        // its name at full alpha, with no cooldown or button.
        int end = staticManager.GetUnixTime() + 2;
        Server("decks", Decks(cooldown: end));
        SpellDeckHelper tile = Tiles()[1];
        Assert.True(tile.cdGo.activeSelf);
        Run(2.1f);
        Frames(1);
        Assert.Equal(("Deck 2", 1f, false, false), (tile.deckName.text, tile.mainSprite.alpha, tile.cdGo.activeSelf, tile.btn.activeSelf));
    }

    [Fact]
    public void DeckButtonOpensAnOwnedDeckAndBuysAMissingOne()
    {
        LoginPlayer(data: BookPlayer());
        DeckOnClick btn = new GameObject("deckBtn").AddComponent<DeckOnClick>();
        btn.deckId = 3;
        Frames(1);
        btn.OnClick();
        // An unowned deck id sends a buy; an owned one opens the deck, and Single proves that
        // opening it sent no second buy.
        Assert.Equal(3, GameServer.LastExtension("TryBuyDeck").Params.GetInt("id"));
        btn.deckId = 0;
        btn.OnClick();
        Frames(1);
        Assert.Equal((UIState.spellbook_decks_attack_in, 0, true), (staticManager.gui.state, staticManager.gui.spellDeckOpenId, MainMenuManager.inst.backBtn.activeSelf));
        Assert.Single(GameServer.Extensions("TryBuyDeck"));
    }

    [Fact]
    public void OpenDeckShowsSlotsAndPagesOfLearnedSpells()
    {
        OpenDeck0();
        DeckSlot[] s = Book.slots;
        Assert.Equal(("Icon1_mini", true), (s[0].icon.spriteName, s[0].icon.gameObject.activeSelf));
        // Slot 1 (spell -1) shows its ruby price; slot 2 (spell 99) shows neither an icon nor a
        // price.
        Assert.Equal((true, "Ruby_big", "15"), (s[1].priceGo.activeSelf, s[1].price_icon.spriteName, s[1].price_value.text));
        Assert.Equal((false, false), (s[2].icon.gameObject.activeSelf, s[2].priceGo.activeSelf));
        Assert.Equal(("Deck 1", true), (Book.deckName.text, Book.DeckGo.activeSelf));
        Assert.Equal(7, Cards(true).Count);   // spell 8 is not learned
        // Seven learned spells at six per page give two pages, with spell 7 alone on the second.
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, Cards().Select(c => c._spell.id));
        Assert.Equal("1/2", Book.pageCountUI.text);

        // A swipe from 800 to 300 turns forward and one from 300 to 800 turns back.
        Swipe(800, 300);
        Assert.Equal(("2/2", 7), (Book.pageCountUI.text, Cards().Single()._spell.id));
        Swipe(800, 300);   // never past the ends
        Assert.Equal("2/2", Book.pageCountUI.text);
        Swipe(300, 800);
        Swipe(300, 800);
        Assert.Equal(("1/2", 6), (Book.pageCountUI.text, Cards().Count));

        Back();
        Assert.Equal((UIState.spellbook_decks_attack, 5), (staticManager.gui.state, Tiles().Length));
        Back();
        Assert.Equal((UIState.spellbook_main, 0), (staticManager.gui.state, Tiles().Length));
    }

    [Fact]
    public void DroppingACardOnASlotCraftsTheSpellThere()
    {
        OpenDeck0();
        DragDropCard card = Card(1).GetComponent<DragDropCard>();
        // Dragging starts on a clone, and the original card stays in the page.
        card.OnDragStart();
        GameObject clone = UICamera.currentTouch.dragged;
        Assert.NotSame(card.gameObject, clone);
        UICamera.hoveredObject = Book.slots[4].gameObject;
        clone.GetComponent<DragDropCard>().OnDragEnd();
        Frames(1);
        ISFSObject p = GameServer.LastExtension("TryCraftSpell").Params;
        Assert.Equal((0, 4, 1), (p.GetInt("deckId"), p.GetInt("slotId"), p.GetInt("spellId")));
        // After the drop on slot 4 a craft of spell 1 is sent, the slot icon turns grey until the
        // server's deck update, and the clone is destroyed.
        Assert.True(Book.slots[4].icon.color == Color.gray && clone == null);

        Server("decks", Decks(), "deckId", 0);
        Assert.NotEqual(Color.gray, Book.slots[4].icon.color);

        card.OnDragStart();
        clone = UICamera.currentTouch.dragged;
        // A drop on anything other than a slot, or on nothing, only destroys the clone and sends
        // no craft.
        UICamera.hoveredObject = Book.deckName.gameObject;
        clone.GetComponent<DragDropCard>().OnDragEnd();
        Frames(1);
        Assert.True(clone == null && card != null);
        Assert.Single(GameServer.Extensions("TryCraftSpell"));
        card.OnDragStart();
        clone = UICamera.currentTouch.dragged;
        UICamera.hoveredObject = null;
        clone.GetComponent<DragDropCard>().OnDragEnd();
        Frames(1);
        Assert.True(clone == null);

        // Clicking the priced slot 1 sends a craft for that slot with spell id 0.
        Book.slots[1].OnClick();
        p = GameServer.LastExtension("TryCraftSpell").Params;
        Assert.Equal((0, 1, 0), (p.GetInt("deckId"), p.GetInt("slotId"), p.GetInt("spellId")));
    }

    [Fact]
    public void SlotTooltipWaitsASecondAfterTheSlotIsSet()
    {
        OpenDeck0();
        SpellHelper tip = Book.slots[0].tooltip;
        // A hover straight after the slot is set shows no tooltip; after 1.1 seconds it shows
        // "Hits {0}" filled with min_power 1.
        Book.slots[0].OnHover(true);
        Assert.False(tip.tooltip.activeSelf);
        Run(1.1f);
        Book.slots[0].OnHover(true);
        Assert.Equal((true, "Hits 1"), (tip.tooltip.activeSelf, tip.description_txt.text));
        Book.slots[2].OnHover(true);   // an unknown spell has no tooltip
        Assert.False(Book.slots[2].tooltip.tooltip.activeSelf);
    }

    // The shop's recipe for spell 1, 20 rubies each, as the server lists it when the book opens.
    static void ShopReply()
    {
        // Opening the book must already have asked for the shop list; the reply offers shop item
        // 7, the recipe item 50, at 20 rubies.
        Assert.NotNull(GameServer.LastExtension("ShopBD"));
        GameServer.SendExtension("ShopBD", Obj("items", Arr(Obj("id", 7, "itemId", 50, "count", 1, "price", "h:20"))));
        Frames(3);
    }

    [Fact]
    public void UpgradeBarShowsTheNextLevelOfTheTappedSpellAndCardsDoNotDrag()
    {
        OpenBook("bookmark2");
        upgradeBarUI bar = Book.gradeUI;
        // The upgrade view shows all eight cards, including the unlearned spell 8, on two pages.
        Assert.Equal((8, "1/2", "Tap a spell\nto begin upgrading"), (Cards(true).Count, Book.pageCountUI.text, bar.info.text));
        Card(1).btn_Click();
        // Spell 1 is at level 2, so the bar shows level 3's "Fireball III" needing four recipes
        // with one owned, at cost "fi:30" (10 × 3).
        Assert.Equal(("Level 2\nto level 3", "Fireball III", "Hits 1", "1/4"), (bar.level.text, bar.spell_title.text, bar.spell_desc.text, bar.spell_need_count.text));
        Assert.Equal((true, "FireSchool_big", "30", true), (bar.coin_icon.gameObject.activeSelf, bar.coin_icon.spriteName, bar.coin_value.text, bar.spellInfoGo.activeSelf));
        Swipe(800, 300);
        Card(8).btn_Click();
        // Spell 8 at level 0 shows "Learn new spell" with its level-1 name; spell 2 at level 5 has
        // no level-6 entry and shows the maximum.
        Assert.Equal(("Learn new spell", "Spell 8", false), (bar.level.text, bar.spell_title.text, bar.coin_icon.gameObject.activeSelf));
        Card(2).btn_Click();
        Assert.Equal(("You have max spell level", false), (bar.info.text, bar.spellInfoGo.activeSelf));
        // Clearing the drag target means the assertion sees only what OnDragStart does.
        UICamera.currentTouch.dragged = null;
        Card(1).GetComponent<DragDropCard>().OnDragStart();   // no dragging cards in this view
        Assert.Null(UICamera.currentTouch.dragged);
    }

    [Fact]
    public void UpgradeClickGradesOrBuysTheMissingRecipes()
    {
        OpenBook("bookmark2");
        ShopReply();
        Card(1).btn_Click();
        // With one recipe of four, grading sends nothing and offers the 3 missing recipes at 3 ×
        // 20 = 60 rubies.
        Book.gradeUI.Click();
        Assert.Null(GameServer.LastExtension("TryGradeSpell"));
        MoreRecWindow win = MoreRecWindow.inst;
        Assert.Equal((true, "60", "x3", "Icon1_mini"), (win.go.activeSelf, win.btnValue.text, win.valueLable.text, win.recieptIcon.spriteName));
        win.Buy();
        // The purchase names shop id 7, the count 3 and spell 1, and the window closes.
        ISFSObject p = GameServer.LastExtension("ShopBuyRecGradeSpell").Params;
        Assert.Equal((7, 3, 1), (p.GetInt("id"), p.GetInt("count"), p.GetInt("spellId")));
        Assert.False(win.go.activeSelf);

        // With four recipes in the inventory, the same click grades spell 1.
        Server("inventory", BookPlayer(recipes: 4).GetSFSArray("inventory"));
        Book.gradeUI.Click();
        Assert.Equal(1, GameServer.LastExtension("TryGradeSpell").Params.GetInt("spellId"));
    }

    [Fact]
    public void RecipeBuyWithTooFewRubiesOpensTheRubyShop()
    {
        SFSObject player = BookPlayer();
        // 59 rubies is one short of the 60 needed, so the purchase sends nothing and opens the
        // ruby shop after half a second.
        player.GetSFSObject("res").PutInt("player_Res_Hard", 59);
        OpenBook("bookmark2", player);
        ShopReply();
        Card(1).btn_Click();
        Book.gradeUI.Click();
        MoreRecWindow.inst.Buy();
        Run(0.5f);
        Assert.Null(GameServer.LastExtension("ShopBuyRecGradeSpell"));
        Assert.Equal((UIState.shop, false), (staticManager.gui.state, MoreRecWindow.inst.go.activeSelf));
    }

    [Fact]
    public void SpellReadyWindowShowsOnceOnEnteringTheRoom()
    {
        // Four recipes are enough for "Fireball III", so the ready window opens on the return from
        // the book to the room.
        LoginPlayer(data: BookPlayer(recipes: 4));
        NewRecieptWindow win = NewRecieptWindow.inst;
        Click("book");
        Frames(2);
        Back();
        Assert.Equal((true, "Spell\nFireball III\nready to upgrade"), (win.go.activeSelf, win.text.text));
        win.OpenBook();
        Frames(2);
        Assert.Equal((UIState.spellbook_main, false), (staticManager.gui.state, win.go.activeSelf));
        // Going back to the room once more does not show the window again.
        Back();
        Assert.Equal((UIState.mageroom, false), (staticManager.gui.state, win.go.activeSelf));
    }

    [Fact]
    public void PlayerUpdateRedrawsOnlyTheOpenView()
    {
        LoginPlayer(data: BookPlayer());
        Server("decks", Decks(slot0: 4));
        // With no book page open, the update builds no cards.
        Assert.Empty(Cards(true));
        Mark("bookmark1");
        Tiles()[0].OnClick();
        Frames(2);
        SpellHelper card = Cards()[0];
        Server("decks", Decks(slot0: 5), "deckId", 0);
        // A deck update for the open deck redraws its slots but keeps the existing card objects.
        Assert.True(Book.slots[0].icon.spriteName == "Icon5_mini" && card != null);   // the pages stay

        Back();
        // A deck update while the deck list is shown rebuilds the tiles, which adds Deck 3.
        Server("decks", Decks(third: true), "deckId", 2);
        Assert.Equal("Deck 3", Tiles()[2].deckName.text);

        Back();
        Click("bookmark2");
        Run(0.6f);
        card = Card(1);
        Server("player", Obj("spellProgress", Progress(lvl1: 3)));
        // A progress update in the upgrade view destroys the old cards and builds new ones at
        // level 3, playing the fire effect because spell 1 is of the fire school.
        Assert.True(card == null);
        Assert.Equal("3", Card(1).lvl_txt.text);
        Assert.Equal("fire_upgrade_fx", MainMenuManager.inst.bookAnim.bookFX.lastPlayed);
    }

    [Fact]
    public void CardZoomRaisesTheCardAndCloseRestoresIt()
    {
        OpenDeck0();
        SpellHelper card = Cards()[0];
        card.btn_Click();
        Run(1.1f);
        Assert.Equal((true, 1f, 1f, false), (card.bigClose.activeSelf, card.scaler.tweenFactor, card.positionar.tweenFactor, card.spellCollider.enabled));
        // Zoomed, the first four widgets sit 40 depths higher than at rest (49, 50, 51, 51 against
        // 9, 10, 11, 11), and the collider is off.
        Assert.Equal(new[] { 49, 50, 51, 51 }, card.widgets.Take(4).Select(w => w.depth));
        card.Close();
        Run(0.4f);
        // After 0.4 seconds the close button is hidden but the depth is still raised; 0.7 seconds
        // later the tweens are back at 0 and the depths restored.
        Assert.Equal((false, 50), (card.bigClose.activeSelf, card.widgets[1].depth));
        Run(0.7f);
        Assert.Equal((0f, true), (card.positionar.tweenFactor, card.spellCollider.enabled));
        Assert.Equal(new[] { 9, 10, 11, 11 }, card.widgets.Take(4).Select(w => w.depth));
    }
}
