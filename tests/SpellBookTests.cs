// The spell book: the deck list, an open deck with its slots and spell pages, crafting a spell into a
// slot by drag and drop, spell upgrades with their recipes, the spell-ready window and player updates.
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Sfs2X;
using Sfs2X.Entities.Data;
using UnityEngine;
using Xunit;

public class SpellBookTests : GameTest
{
    static spellBookManager Book => MainMenuManager.inst.book;

    // Spell n is of school 1 + (n-1) % 3 (spell 1 fire); "1-3" is the next level of spell 1.
    static SFSObject Spell(int id, int lvl, string name, int need = 1) => Obj("id", id, "lvl", lvl, "name", name, "iconName", "Icon" + id,
        "description", "Hits {0}", "min_power", id, "school", 1 + (id - 1) % 3, "cost_grade", "fi:" + 10 * lvl, "needItemsCount", need);

    static SFSObject Deck(int id, string name, int cooldown, params int[] spells)
    {
        SFSArray slots = new SFSArray();
        for (int i = 0; i < 10; i++) slots.AddSFSObject(Obj("slotId", i, "spellId", i < spells.Length ? spells[i] : 3, "status", 1));
        return Obj("deckId", id, "deckName", name, "status", 1, "cooldown", cooldown, "spells", slots);
    }

    static SFSArray Decks(int slot0 = 1, int cooldown = 0, bool third = false)
    {
        SFSArray a = Arr(Deck(0, "Deck 1", 0, slot0, -1, 99), Deck(1, "Deck 2", cooldown == 0 ? staticManager.GetUnixTime() + 150 : cooldown));
        if (third) a.AddSFSObject(Deck(2, "Deck 3", 0));
        return a;
    }

    static SFSArray Progress(int lvl1 = 2)
    {
        SFSArray a = Arr(Obj("SpellID", 1, "SpellLvl", lvl1), Obj("SpellID", 2, "SpellLvl", 5));
        for (int id = 3; id <= 8; id++) a.AddSFSObject(Obj("SpellID", id, "SpellLvl", id < 8 ? 1 : 0));
        return a;
    }

    // Spells 1 (level 2 of 5, next needs 4 recipes), 2 (max level), 3-7 (level 1), 8 (not learned);
    // decks 0 (owned), 1 (on cooldown), 2-4 missing; `recipes` recipes of spell 1; 100 rubies.
    static SFSObject BookPlayer(int recipes = 1)
    {
        SFSObject d = PlayerData();
        SFSArray spells = Arr(Spell(1, 2, "Fireball II"), Spell(1, 3, "Fireball III", 4), Spell(2, 5, "Frost V"));
        for (int id = 1; id <= 8; id++) spells.AddSFSObject(Spell(id, 1, "Spell " + id));
        d.PutSFSArray("spellList", spells);
        d.GetSFSObject("player").PutSFSArray("spellProgress", Progress());
        d.PutSFSArray("decks", Decks());
        d.PutSFSArray("default_price_deck", Arr(Obj("id", 2, "price", "fi:500")));
        d.PutSFSArray("default_price_slot", Arr(Obj("id", 1, "price", "h:15")));
        d.PutSFSArray("itemList", Arr(Obj("entry", 50, "name", "Recipe", "inventoryType", 1, "mode", "1")));
        SFSArray inv = new SFSArray();
        for (int i = 1; i <= recipes; i++) inv.AddSFSObject(Obj("id", i, "entry", 50));
        d.PutSFSArray("inventory", inv);
        d.GetSFSObject("res").PutInt("player_Res_Hard", 100);
        return d;
    }

    // Logs in, taps the book, then the bookmark, and waits for the page to be built.
    static void OpenBook(string bookmark, SFSObject player = null)
    {
        LoginPlayer(data: player ?? BookPlayer());
        Click("book");
        Frames(2);
        Click(bookmark);
        Run(0.6f);
    }

    static SpellDeckHelper[] Tiles() => Book.bookTable.GetComponentsInChildren<SpellDeckHelper>().OrderBy(t => t.deckID).ToArray();

    static List<SpellHelper> Cards(bool all = false) => Book.bookTable.GetComponentsInChildren<SpellHelper>(all).ToList();

    static SpellHelper Card(int id) => Cards(true).First(c => c._spell.id == id);

    static void OpenDeck0()
    {
        OpenBook("bookmark1");
        Tiles()[0].OnClick();
        Frames(2);
    }

    static void Swipe(float fromX, float toX)
    {
        UICamera.hoveredObject = UICamera.fallThrough;
        Input.mousePosition = new Vector3(fromX, 100, 0);
        Input.SetMouseButton(0, true);
        Host.Frame();
        Input.mousePosition = new Vector3(toX, 100, 0);
        Input.SetMouseButton(0, false);
        Frames(2);
    }

    static void Back() { MainMenuManager.inst.backBtn.GetComponent<changeStateBtnBack>().EventClick(); Frames(2); }

    static void Server(params object[] kv) { GameServer.SendExtension("UpdatePlayer", Obj(kv)); Frames(3); }

    [Fact]
    public void DeckListShowsEachDeckAndItsClickActs()
    {
        LoginPlayer(data: BookPlayer());
        Click("book");
        Frames(2);
        Click("bookmark1");
        Run(0.4f);
        Assert.Empty(Tiles());
        Run(0.2f);
        SpellDeckHelper[] t = Tiles();
        Assert.Equal(5, t.Length);
        Assert.Equal(("Deck 1", 1f, false), (t[0].deckName.text, t[0].mainSprite.alpha, t[0].btn.activeSelf));
        Assert.Equal(("", 0.5f, true, "Ruby_big", "3"), (t[1].deckName.text, t[1].mainSprite.alpha, t[1].cdGo.activeSelf, t[1].money_icon.spriteName, t[1].money_value.text));
        Assert.StartsWith("02:", t[1].cd_timer.text);
        Assert.Equal(("Buy", true, "FireSchool_big", "500"), (t[2].btn_name.text, t[2].btn.activeSelf, t[2].money_icon.spriteName, t[2].money_value.text));
        foreach (SpellDeckHelper locked in new[] { t[3], t[4] })
            Assert.Equal(("", 0.5f, false), (locked.deckName.text, locked.mainSprite.alpha, locked.btn.activeSelf));

        t[3].OnClick();
        Assert.Null(GameServer.LastExtension("TryBuyDeck"));
        t[2].OnClick();
        Assert.Equal(2, GameServer.LastExtension("TryBuyDeck").Params.GetInt("id"));
        t[1].OnClick();
        Assert.True(MainMenuManager.inst.speedUpWindow.speedUpGo.activeSelf);
        Assert.Equal("Deck 2 \nspeed up", MainMenuManager.inst.speedUpWindow.speedUp_name.text);
        t[0].OnClick();
        Assert.Equal(UIState.spellbook_decks_attack_in, staticManager.gui.state);
        Assert.Equal("Deck 1", Book.deckName.text);
    }

    [Fact]
    public void CooldownTileTurnsNormalWhenTheCooldownEnds()
    {
        OpenBook("bookmark1");
        int end = staticManager.GetUnixTime() + 2;
        Server("decks", Decks(cooldown: end));
        SpellDeckHelper tile = Tiles()[1];
        Assert.True(tile.cdGo.activeSelf);
        while (staticManager.GetUnixTime() <= end) Thread.Sleep(50);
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
        Assert.Equal(3, GameServer.LastExtension("TryBuyDeck").Params.GetInt("id"));
        btn.deckId = 0;
        btn.OnClick();
        Frames(1);
        Assert.Equal((UIState.spellbook_decks_attack_in, 0), (staticManager.gui.state, staticManager.gui.spellDeckOpenId));
        Assert.Single(GameServer.Extensions("TryBuyDeck"));
        Assert.True(MainMenuManager.inst.backBtn.activeSelf);
    }

    [Fact]
    public void OpenDeckShowsSlotsAndPagesOfLearnedSpells()
    {
        OpenDeck0();
        DeckSlot[] s = Book.slots;
        Assert.Equal(("Icon1_mini", true), (s[0].icon.spriteName, s[0].icon.gameObject.activeSelf));
        Assert.Equal((true, "Ruby_big", "15"), (s[1].priceGo.activeSelf, s[1].price_icon.spriteName, s[1].price_value.text));
        Assert.Equal((false, false), (s[2].icon.gameObject.activeSelf, s[2].priceGo.activeSelf));
        Assert.Equal("Icon3_mini", s[9].icon.spriteName);
        Assert.Equal(("Deck 1", true), (Book.deckName.text, Book.DeckGo.activeSelf));
        Assert.Equal(7, Cards(true).Count);   // spell 8 is not learned
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, Cards().Select(c => c._spell.id));
        Assert.Equal("1/2", Book.pageCountUI.text);

        Swipe(800, 300);
        Assert.Equal(("2/2", 7), (Book.pageCountUI.text, Cards().Single()._spell.id));
        Swipe(800, 300);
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
        card.OnDragStart();
        GameObject clone = UICamera.currentTouch.dragged;
        Assert.NotSame(card.gameObject, clone);
        UICamera.hoveredObject = Book.slots[4].gameObject;
        clone.GetComponent<DragDropCard>().OnDragEnd();
        Frames(1);
        ISFSObject p = GameServer.LastExtension("TryCraftSpell").Params;
        Assert.Equal((0, 4, 1), (p.GetInt("deckId"), p.GetInt("slotId"), p.GetInt("spellId")));
        Assert.Equal(Color.gray, Book.slots[4].icon.color);
        Assert.True(clone == null);

        Server("decks", Decks(), "deckId", 0);
        Assert.NotEqual(Color.gray, Book.slots[4].icon.color);

        card.OnDragStart();
        clone = UICamera.currentTouch.dragged;
        UICamera.hoveredObject = Book.deckName.gameObject;
        clone.GetComponent<DragDropCard>().OnDragEnd();
        Frames(1);
        Assert.True(clone == null && card != null);
        Assert.Single(GameServer.Extensions("TryCraftSpell"));

        Book.slots[1].OnClick();
        p = GameServer.LastExtension("TryCraftSpell").Params;
        Assert.Equal((0, 1, 0), (p.GetInt("deckId"), p.GetInt("slotId"), p.GetInt("spellId")));
    }

    [Fact]
    public void SlotTooltipWaitsASecondAfterTheSlotIsSet()
    {
        OpenDeck0();
        SpellHelper tip = Book.slots[0].tooltip;
        Book.slots[0].OnHover(true);
        Assert.False(tip.tooltip.activeSelf);
        Run(1.1f);
        Book.slots[0].OnHover(true);
        Assert.Equal((true, "Hits 1"), (tip.tooltip.activeSelf, tip.description_txt.text));
        Book.slots[0].OnHover(false);
        Assert.False(tip.tooltip.activeSelf);
        Book.slots[2].tooltip.tooltip.SetActive(false);
        Book.slots[2].OnHover(true);   // an unknown spell has no tooltip
        Assert.False(Book.slots[2].tooltip.tooltip.activeSelf);
    }
}
