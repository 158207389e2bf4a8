// The tutorial: the server's steps reach TutorialManager through the game server stand-in, and the
// player's actions in the room, the book and the battle answer them.
using Sfs2X;
using Sfs2X.Entities.Data;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test logs a player in through GameTest, sends tutorial steps with Step(), acts in the room,
/// book or battle, and then checks the UI state and the last step the client reported through
/// Sent().
/// </summary>
public class TutorialTests : GameTest
{
    static MainMenuManager Mm => MainMenuManager.inst;
    static PveDialog Dialog => PveDialog.inst;

    /// <summary>
    /// Sends the server's TutorialStep message with the step number and its dialog text. It then
    /// waits two frames so that the client has handled the message before the caller asserts.
    /// </summary>
    static void Step(int step, string txt = "")
    {
        GameServer.SendExtension("TutorialStep", Obj("step", step, "txt", txt));
        Frames(2);
    }

    // The step last sent to the server with NextTutorialStep (0: none).
    static int Sent()
    {
        // Only the latest NextTutorialStep message counts, so Sent() == N checks the client's most
        // recent reply. If nothing has been sent since login, the result is 0.
        var r = GameServer.LastExtension("NextTutorialStep");
        return r == null ? 0 : r.Params.GetInt("step");
    }

    /// <summary>
    /// Reads the active flag of the room's tutorial marker at index i, which the steps switch on
    /// and off.
    /// </summary>
    static bool Marker(int i) => Mm.tutorial_helpers[i].activeSelf;

    // Taps through the dialog's pages, waiting out the one second in which taps are ignored.
    static void Tap()
    {
        // Waiting 1.1 s clears the one-second guard by a tenth of a second. Without this wait,
        // NextText would be ignored and the page would not change.
        Run(1.1f);
        Dialog.NextText();
        Frames(1);
    }

    static void Login()
    {
        SFSObject data = PlayerData();
        // '@' splits dialog pages, so quest 0's dialog at step 1 shows "A rat" first and then "in
        // the cellar".
        data.GetSFSArray("questList").GetSFSObject(0).PutUtfString("dialog", "A rat@in the cellar");
        LoginPlayer(data: data);
    }

    [Fact]
    public void ServerStepsOpenTheDialogsAndClosingThemMovesOn()
    {
        Login();
        Step(1);
        Assert.True(Dialog.gameObject.activeSelf);
        Assert.Equal("A rat", Dialog.text.text);
        Tap();
        Assert.Equal("in the cellar", Dialog.text.text);
        Tap();
        Assert.False(Dialog.gameObject.activeSelf);
        Assert.True(Dialog.logic.pvewindow.activeSelf);
        Assert.Equal(2, Sent());

        Step(17, "Your room");
        Assert.True(Marker(0));
        Step(18, "Your mage@is here");
        Assert.False(Marker(0));
        Assert.True(Marker(1));
        Assert.Equal(UIAnchor.Side.TopRight, Dialog.chatGo.side);
        Assert.Equal(0.12f, Dialog.mageUI.relativeOffset.x);
        Assert.Equal("Your mage", Dialog.text.text);
        // The first tap shows "is here" and the second closes the dialog. Closing it resets the
        // mage offset and reports step 19.
        Tap();
        Tap();
        Assert.Equal(0f, Dialog.mageUI.relativeOffset.x);
        Assert.Equal(19, Sent());
    }

    [Fact]
    public void RoomClicksActOnlyAtTheirSteps()
    {
        LoginWithBook(20);
        foreach (string c in new[] { "red_bulb", "blue_bulb", "purple_bulb", "playerSpawner", "door_frame", "book" })
            Click(c);
        Assert.Equal(UIState.mageroom, staticManager.gui.state);
        // At step 20 none of these clicks changes the UI state or sends a step.
        Assert.Equal(0, Sent());

        Step(24);
        Click("red_bulb");
        Assert.Equal(UIState.resource_grade, staticManager.gui.state);
        // While step 24 is on, ClickResGrade_Off does not leave the resource_grade state.
        MainMenuGUILogic.instance.ClickResGrade_Off();
        Frames(1);
        Assert.Equal(UIState.resource_grade, staticManager.gui.state);
        MainMenuGUILogic.instance.ClickResGrade();
        MainMenuGUILogic.instance.OpenShopQuick();
        Run(0.5f);
        Assert.Equal(UIState.mageroom, staticManager.gui.state);
        Assert.False(Mm.OptionBtn.activeSelf);
        Assert.False(NewRecieptWindow.inst.go.activeSelf);   // spells 11 and 1 are ready to upgrade

        Step(30);
        Click("book");
        Assert.Equal(UIState.spellbook_main, staticManager.gui.state);
        changeStateBtnBack back = Mm.backBtn.GetComponent<changeStateBtnBack>();
        // At step 30 the back button and both bookmarks leave the spellbook open. The back button
        // works again only after step 43, which reports 45.
        back.EventClick();
        Click("bookmark1");
        Click("bookmark2");
        Assert.Equal(UIState.spellbook_main, staticManager.gui.state);
        Step(43);
        back.EventClick();
        Frames(1);
        Assert.Equal(UIState.mageroom, staticManager.gui.state);
        Assert.Equal(45, Sent());

        Step(0);   // the tutorial is over: the door opens, and back in the room the ready spell shows
        // With the tutorial over, the door frame opens the battle UI.
        Click("door_frame");
        Frames(1);
        Assert.Equal(UIState.mageroom_battleUI, staticManager.gui.state);
        back.EventClick();
        Frames(1);
        Assert.True(NewRecieptWindow.inst.go.activeSelf);
    }

    [Fact]
    public void PlayerActionsMoveTheRoomStepsOn()
    {
        Login();
        Step(20);
        Click("CANDLE");
        Assert.Equal(21, Sent());
        Assert.False(Marker(3));
        // Clicking the candle also sends a ClickSource message, and its school value is the
        // integer form of School.fire.
        Assert.Equal(School.fire, (School)GameServer.LastExtension("ClickSource").Params.GetInt("school"));

        Step(24);
        Click("red_bulb");
        Assert.Equal(26, Sent());
        MainMenuGUILogic.instance.ClickResGrade();
        Step(27, "Speed it up");
        Tap();
        // Setting the fire storage upgrade time one second ahead makes the red bulb open the
        // speed-up window instead.
        staticManager.gui.fire_storage_upd_time = staticManager.GetUnixTime() + 1;
        Click("red_bulb");
        Assert.Equal(28, Sent());
        Assert.True(Mm.speedUpWindow.speedUpGo.activeSelf);
        Step(28);
        // After step 28 the client sends 29 by itself, and the speed-up window closes. Until polls
        // with a limit of 200.
        Assert.True(Until(() => Sent() == 29, 200));
        Assert.False(Mm.speedUpWindow.speedUpGo.activeSelf);

        Step(31);
        Click("book");
        Assert.Equal(32, Sent());
        Step(33);
        Run(1);
        Click("bookmark2");
        Assert.Equal(UIState.spellbook_decks_grade, staticManager.gui.state);
        Assert.Equal(34, Sent());
    }

    /// <summary>
    /// Every spell shares the same fields except its id, its level and the name built from the id.
    /// </summary>
    static SFSObject Spell(int id, int lvl) => Obj("id", id, "lvl", lvl, "name", "Spell" + id, "iconName", "Fireball", "description", "",
        "school", 1, "effect_type", 1, "rarity", 1, "cost_grade", "fire:10", "needItemsCount", 1);

    // Twelve spells (two book pages), recipes for spells 11 and 1, and deck 0 with a free and a locked slot.
    static void LoginWithBook(int step)
    {
        SFSObject d = PlayerData();
        // spellList holds level-2 entries for spells 11 and 1 ahead of level-1 entries for all
        // twelve spells, while spellProgress puts every spell at level 1.
        SFSArray progress = new SFSArray(), spells = Arr(Spell(11, 2), Spell(1, 2)), slots = new SFSArray();
        for (int id = 1; id <= 12; id++)
        {
            progress.AddSFSObject(Obj("SpellID", id, "SpellLvl", 1));
            spells.AddSFSObject(Spell(id, 1));
        }
        for (int i = 0; i < 10; i++)
            slots.AddSFSObject(Obj("slotId", i, "spellId", i == 0 ? 1 : i == 9 ? -1 : 0, "status", 1, "startCraftTime", 0));
        d.GetSFSObject("player").PutSFSArray("spellProgress", progress);
        d.PutSFSArray("spellList", spells);
        // The item mode strings "11" and "1" match the spell ids the recipes are meant for. The
        // inventory puts these items in slots 0 and 1.
        d.PutSFSArray("itemList", Arr(Obj("entry", 2, "name", "Rune", "description", "", "icon", "rune", "type", 1, "inventoryType", 1, "quality", 1, "tier", 1, "mode", "11"),
            Obj("entry", 3, "name", "Rune", "description", "", "icon", "rune", "type", 1, "inventoryType", 1, "quality", 1, "tier", 1, "mode", "1")));
        d.PutSFSArray("inventory", Arr(Obj("id", 2, "entry", 2, "slot", 0, "status", 1, "timeToKill", 0), Obj("id", 3, "entry", 3, "slot", 1, "status", 1, "timeToKill", 0)));
        d.PutSFSArray("decks", Arr(Obj("deckId", 0, "deckName", "Deck 1", "status", 1, "cooldown", 0, "spells", slots)));
        LoginPlayer(data: d);
        Step(step);
    }

    static spellBookManager Book => spellBookManager.inst;

    /// <summary>
    /// Returns the first card whose spell has this id, or null when no card has one.
    /// </summary>
    static SpellHelper Card(int id) => System.Array.Find(Object.FindObjectsOfType<SpellHelper>(), c => c._spell != null && c._spell.id == id);

    [Fact]
    public void BookStepsFollowPagesCardsAndUpgrades()
    {
        LoginWithBook(33);
        Click("book");
        Run(1);
        Click("bookmark2");
        Run(1);
        Step(35);
        Swipe(640, 340, 50);   // below the room's colliders
        // At step 35 the swipe turns the book to page 1 and reports 36.
        Assert.Equal(1, Book.currentPage);
        Assert.Equal(36, Sent());

        Step(36);
        // At step 36 this swipe leaves the book on page 1.
        Swipe(640, 940, 50);
        Assert.Equal(1, Book.currentPage);
        Card(11).btn_Click();
        Assert.Equal(37, Sent());
        Assert.True(Marker(14));
        Step(37);
        // Upgrading spell 11 reports step 38 and turns the book back to page 0.
        Book.gradeUI.Click();
        Assert.Equal(11, GameServer.LastExtension("TryGradeSpell").Params.GetInt("spellId"));
        Assert.Equal(38, Sent());
        Assert.Equal(0, Book.currentPage);

        Step(38, "Well done");
        Tap();
        Assert.Equal(39, Sent());
        Step(39);
        // Step 39 moves straight on to 40 without any player action.
        Assert.Equal(40, Sent());
        Step(40);
        Swipe(640, 340, 50);
        // At step 40 the swipe keeps page 0, where spell 1's card is.
        Assert.Equal(0, Book.currentPage);
        Card(1).btn_Click();
        Assert.Equal(41, Sent());
        Assert.False(Marker(14));
        Step(41);
        Book.gradeUI.Click();
        Assert.Equal(1, GameServer.LastExtension("TryGradeSpell").Params.GetInt("spellId"));
        Assert.Equal(42, Sent());
    }

    [Fact]
    public void DeckStepsFollowTheDeckAndItsSlots()
    {
        LoginWithBook(45);
        Click("book");
        Run(1);
        Click("bookmark1");
        Assert.Equal(46, Sent());
        Run(1.1f);
        Step(47);
        // Clicking deck 0 opens the deck's attack slots and reports step 48.
        System.Array.Find(Object.FindObjectsOfType<SpellDeckHelper>(), h => h.deckID == 0).OnClick();
        Assert.Equal(48, Sent());
        Assert.Equal(UIState.spellbook_decks_attack_in, staticManager.gui.state);

        Step(49);
        // Slot 9 is the one built with spell id -1.
        Book.slots[9].OnClick();
        Assert.Equal(50, Sent());
        Step(51);
        DragDropCard card = Card(1).GetComponent<DragDropCard>();
        // The drag starts on card 1 and ends with slot 1 under the pointer. The drag end is taken
        // from the touch's dragged object, so it reaches the same card. The result is a craft
        // request for spell 1.
        card.OnDragStart();
        UICamera.hoveredObject = Book.slots[1].gameObject;
        UICamera.currentTouch.dragged.GetComponent<DragDropCard>().OnDragEnd();
        Assert.Equal(1, GameServer.LastExtension("TryCraftSpell").Params.GetInt("spellId"));
        Assert.Equal(52, Sent());
    }

    [Theory]
    [InlineData(3, 2f)]
    [InlineData(9, 3f)]
    [InlineData(10, 3f)]
    [InlineData(12, 3f)]
    [InlineData(46, 1f)]
    public void DelayedStepsOpenTheDialogAfterTheirWait(int step, float delay)
    {
        Login();
        Step(step, "Later");
        Run(delay - 0.2f);
        Assert.False(Dialog.gameObject.activeSelf);
        Run(0.4f);
        Assert.True(Dialog.gameObject.activeSelf);
        Assert.Equal("Later", Dialog.text.text);
    }

    static SFSObject Side(string name)
    {
        // This builds a battle side with full health (100 of 100) and empty spell and effect
        // lists.
        SFSObject o = Obj("name", name, "gender", 1, "HP_max", 100, "HP_cur", 100, "shieldID", 0);
        foreach (string k in new[] { "spells", "dotList", "buffList", "deBuffList" }) o.PutIntArray(k, new int[0]);
        return o;
    }

    [Fact]
    public void BattleMarkersFollowTheStepsAndStep16WaitsForTheRoom()
    {
        Login();
        GameServer.SendExtension("BattleState", Obj("player", Side("Merlin"), "enemy", Side("Rat"), "scene", Obj("matchstate", 0, "curturn", 0)));
        GameServer.JoinRoom("QB_1", true);
        Assert.True(Until(() => Application.loadedLevelName == Scenes.Battle));
        // The battle offers a single deck, with id 1 and 5 available spells.
        GameServer.SendExtension("ChooseDeck", Obj("decks", Arr(Obj("id", 1, "availibleSpells", 5))));
        Frames(3);
        GameObject[] h = BattleGUIManager.inst.tutorialHelper;
        BattleDeck deck = BattleGUIManager.inst.bDecks[0];
        Step(4, "Choose@a deck");
        Assert.Equal("Choose", Dialog.text.text);
        Assert.True(h[0].activeSelf);
        // The deck's own marker stays hidden until the step-4 dialog closes and step 5 is
        // reported.
        Assert.False(deck.helper.activeSelf);
        Tap();
        Tap();
        Assert.Equal(5, Sent());
        Assert.True(deck.helper.activeSelf);
        Step(5, "Cards");
        Assert.False(h[0].activeSelf);
        Assert.True(h[1].activeSelf);
        Step(6, "Cast");
        Assert.False(h[1].activeSelf);
        Assert.True(h[2].activeSelf);
        Step(7, "Wait");
        Assert.False(h[2].activeSelf);
        // "Wait" has only one page, so one tap closes it. Only after that does marker 3 appear and
        // step 8 get reported.
        Tap();
        Assert.True(h[3].activeSelf);
        Assert.Equal(8, Sent());
        Step(8);
        Assert.False(h[3].activeSelf);
        Assert.Equal(9, Sent());
        Step(10, "Hover");
        // Waiting 3.1 s covers step 10's three-second delay before its dialog can be tapped.
        Run(3.1f);
        Tap();
        Assert.True(h[4].activeSelf);
        Step(11);
        Assert.False(h[4].activeSelf);
        Assert.Equal(12, Sent());

        Step(16, "Welcome home");
        // The step-16 dialog is held back while the battle scene is loaded, and it opens once the
        // room scene has loaded.
        Assert.False(Dialog.gameObject.activeSelf);
        GameServer.JoinRoom("MageRoom", false);
        Assert.True(Until(() => Application.loadedLevelName == Scenes.Room));
        Frames(3);
        Assert.True(Dialog.gameObject.activeSelf);
        Assert.Equal("Welcome home", Dialog.text.text);
    }

    [Fact]
    public void DialogSkipsEmptyPagesIgnoresEarlyTapsAndClosesOnEmptyText()
    {
        LoginPlayer();
        // The default quest has no dialog, so step 1 opens the quest window and reports step 2 at
        // once.
        Step(1);   // the quest has no dialog: its window opens at once
        Assert.False(Dialog.gameObject.activeSelf);
        Assert.True(Dialog.logic.pvewindow.activeSelf);
        Assert.Equal(2, Sent());

        Step(14, "One@@Two@");
        // This tap comes within the first second, so it is ignored and "One" stays. The empty page
        // between '@@' is skipped.
        Dialog.NextText();
        Assert.Equal("One", Dialog.text.text);
        Tap();
        Assert.Equal("Two", Dialog.text.text);
        // The trailing empty page is skipped, so this tap closes the dialog and reports step 15.
        Tap();
        Assert.False(Dialog.gameObject.activeSelf);
        Assert.Equal(15, Sent());
        // A step with empty text opens no dialog and reports the next step straight away.
        Step(19, "");
        Assert.False(Dialog.gameObject.activeSelf);
        Assert.Equal(20, Sent());
    }
}
