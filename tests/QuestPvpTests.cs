// Quests, PvP and the leaderboard: the quest map and its dialog and window, the battle screen, the PvP
// choice, the leaderboard and the league prizes, driven from the room's door and the menu's handlers.
using System.Text.RegularExpressions;
using Sfs2X;
using Sfs2X.Entities.Data;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test logs in through Login, which ends on the battle screen after the door click, and then
/// drives the map, dialog, quest, PvP and leaderboard screens.
/// </summary>
public class QuestPvpTests : GameTest
{
    /// <summary>
    /// 7230 s is 2:00:30. The timer shown on the leaderboard counts down from it.
    /// </summary>
    static int end;   // the league week's end, set at login to 2:00:30 ahead

    /// <summary>
    /// Rewards depend on the zone: zone 4 gives 40 first-time xp and 4 repeat xp, and its bot is
    /// "Ogre 4" at spell level 4.
    /// </summary>
    static SFSObject Quest(int zone, string dialog, int reqLvl, string res, string loopRes, ISFSArray items, ISFSArray loopItems = null) =>
        Obj("zone", zone, "dialog", dialog, "req_lvl", reqLvl, "reward_xp", 10 * zone, "reward_res", res, "isLoop", false,
            "loop_reward_xp", zone, "loop_reward_res", loopRes, "reward_items_data", items, "loop_reward_items_data", loopItems ?? Arr(),
            "bot", Obj("name_en", "Ogre " + zone, "name_ru", "Огр " + zone, "icon", "ogre" + zone, "gender", 1, "spellLvl", zone));

    static SFSObject Item1() => Obj("itemId", 1);

    /// <summary>
    /// Prize strings use a prefix and an amount. In the asserts "fi" shows FireSchool_big, "fr"
    /// IceSchool_big, "h" Ruby_big and "ar" ArcaneSchool_big.
    /// </summary>
    static SFSObject League() => Obj("id", 2, "name", "Silver", "nextName", "Gold", "nextHonor", 500, "timeRemaining", end,
        "res_g", "h:30", "res_s", "fr:200", "res_b", "fi:100");

    /// <summary>
    /// Place 1 gives level 9, honor 100, power 51 and gender 0, which a PvP card shows as "girl".
    /// </summary>
    static SFSObject User(int place, int prev, string name) =>
        Obj("curPlace", place, "prevPlace", prev, "lvl", 10 - place, "name", name, "honor", 100 * place, "power", 50 + place, "gender", place - 1);

    // A mage at level 3 who cleared zones 1 and 2, with or without a league (his own entry: 4th, was 6th).
    // With mageAgain the server then sends the mage (its league too) without "leagueUser".
    void Login(string dialog3 = "Hello@@World@Go", bool league = true, bool mageAgain = false)
    {
        end = staticManager.GetUnixTime() + 7230;
        SFSObject d = PlayerData();
        // A progress of 2 marks zones 1 and 2 as cleared and zone 3 as current.
        d.GetSFSObject("mage").PutInt("questProgress", 2);
        if (league)
        {
            d.GetSFSObject("mage").PutSFSObject("league", League());
            d.PutSFSObject("leagueUser", User(4, 6, "Merlin"));
        }
        // Quest 3 has four first-time items. Quest 4 needs level 5, above the mage's level 3. A
        // dialog of "0" opens the quest window with no dialog.
        d.PutSFSArray("questList", Arr(Quest(1, "0", 1, "fi:1", "fi:1", Arr(), Arr(Item1())), Quest(2, "0", 1, "fi:20", "fr:5", Arr(Item1())),
            Quest(3, dialog3, 2, "fi:10", "fr:3", Arr(Item1(), Item1(), Item1(), Item1())), Quest(4, "", 5, "ar:40", "ar:4", Arr())));
        LoginPlayer(data: d);
        if (mageAgain)
        {
            // Sends the mage again on its own, so the battle screen must keep the place taken from
            // leagueUser at login.
            GameServer.SendExtension("UpdatePlayer", Obj("mage", d.GetSFSObject("mage")));
            Frames(2);
        }
        // The door opens the battle screen with the quest map.
        Click("door_frame");
        Frames(3);
    }

    static T Find<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();
    static MapButton Point(int i) => Find<MapButton>("point" + i);
    static PveLogic Pve => Object.FindObjectOfType<PveLogic>();
    static PveDialog Dialog => MainMenuManager.inst.pveDialog;
    static MainMenuGUILogic Gui => MainMenuGUILogic.instance;

    [Fact]
    public void QuestMapMarksPointsByProgress()
    {
        Login();
        Run(0.1f);
        // Cleared points, the current point and the locked one each get their own sprite. The
        // current one is also wider, 85 against 35.
        string[] sprites = { "map_point", "map_point", "map_point_current", "map_point_locked" };
        for (int i = 1; i <= 4; i++)
        {
            MapButton p = Point(i);
            Assert.Equal(sprites[i - 1], p.spr.spriteName);
            Assert.Equal(i == 3 ? 85 : 35, p.spr.width);
            // Paths up to the current point are white, the rest grey.
            Assert.Equal(i < 3 ? Color.white : Color.gray, p.way.color);
            Assert.Equal(i.ToString(), p.transform.Find("number").GetComponent<UILabel>().text);
        }
        Assert.Equal(3, Object.FindObjectOfType<BattleUI>().map.currentIndex);
    }

    [Fact]
    public void CurrentPointTalksPageByPageThenOpensTheQuest()
    {
        Login();
        Point(3).OnClick();
        Assert.True(Dialog.gameObject.activeSelf);
        Assert.Equal("Hello", Dialog.text.text);
        Dialog.NextText();
        Assert.Equal("World", Dialog.text.text);
        Dialog.NextText();   // within a second of the last page: ignored
        Assert.Equal("World", Dialog.text.text);
        // Waiting over a second lets the next click turn the page.
        Run(1.1f);
        Dialog.NextText();
        Assert.Equal("Go", Dialog.text.text);
        // The quest window opens only after the last page is clicked through.
        Assert.False(MainMenuManager.inst.pveLogic.activeSelf);
        Run(1.1f);
        Dialog.NextText();
        Assert.False(Dialog.gameObject.activeSelf);
        Assert.True(MainMenuManager.inst.pveLogic.activeSelf);
        Assert.Equal("zone 3", Pve.window_name.text);
    }

    [Fact]
    public void QuestWindowShowsTheZoneAndSendsTryQuest()
    {
        Login("0");   // no dialog: the window opens at once
        Point(3).OnClick();
        Frames(2);
        Assert.False(Dialog.gameObject.activeSelf);
        PveLogic w = Pve;
        Assert.Equal(("Ogre 3", "ogre3", "3"), (w.window_enemy_name.text, w.window_enemy_icon.spriteName, w.window_enemy_spellLvl.text));
        // The first-time reward "fi:10" shows as the fire icon with 10.
        Assert.Equal(("FireSchool_big", "10"), (w.window_reward_res.spriteName, w.window_reward_res_count.text));
        // A first-time reward with items shows the item frame instead of the xp frame.
        Assert.True(w.frame_item.activeSelf);
        Assert.False(w.frame_xp.activeSelf);
        for (int i = 0; i < w.frame_item_comp.Length; i++)
            Assert.Equal(i < 3, w.frame_item_comp[i].gameObject.activeSelf && w.frame_item_comp[i].item != null);
        Assert.True(w.toBttlGo.activeSelf);
        Assert.False(w.reqLvlGo.activeSelf);
        Assert.Equal(UIState.mageroom_battleUI_pve, staticManager.gui.state);

        w.ToBattle();
        Assert.Equal(3, GameServer.LastExtension("TryQuest").Params.GetInt("zone"));
        Back();
        Frames(2);
        Assert.Equal(UIState.mageroom_battleUI, staticManager.gui.state);
        Assert.False(MainMenuManager.inst.pveLogic.activeSelf);
        Assert.True(MainMenuManager.inst.battleEnterUI.activeSelf);

        Point(1).OnClick();   // its one repeat item: the other slots are hidden again
        for (int i = 0; i < w.frame_item_comp.Length; i++)
            Assert.Equal(i < 1, w.frame_item_comp[i].gameObject.activeSelf);
    }

    [Fact]
    public void ClearedZoneShowsTheRepeatRewardInTheClientLanguage()
    {
        Application.SetSystemLanguage(SystemLanguage.Russian);
        Login();
        Point(2).OnClick();   // not the current point: no dialog
        PveLogic w = Pve;
        Assert.False(Dialog.gameObject.activeSelf);
        Assert.Equal("Огр 2", w.window_enemy_name.text);
        // For a cleared zone the repeat reward applies: "fr:5" shows as the ice icon with 5.
        Assert.Equal(("IceSchool_big", "5"), (w.window_reward_res.spriteName, w.window_reward_res_count.text));
        Assert.False(w.frame_item.activeSelf);   // its first-time item is not given again
        Assert.True(w.frame_xp.activeSelf);
        // The repeat xp equals the zone number, 2 here.
        Assert.Equal("2", w.frame_xp_label.text);
    }

    [Fact]
    public void ZoneAboveTheMagesLevelHidesTheBattleButton()
    {
        Login();
        Point(4).OnClick();
        PveLogic w = Pve;
        Assert.False(w.toBttlGo.activeSelf);
        Assert.True(w.reqLvlGo.activeSelf);
        Assert.Equal("Need level 5", w.req_lvl_name.text);
        Assert.Equal(("ArcaneSchool_big", "40"), (w.window_reward_res.spriteName, w.window_reward_res_count.text));
        Assert.True(w.frame_xp.activeSelf);   // first time, no items: the xp
        // Zone 4 has no items, so its first-time xp of 10 × 4 = 40 shows.
        Assert.Equal("40", w.frame_xp_label.text);
    }

    [Fact]
    public void BattleScreenShowsTheMageAndJoinsBattles()
    {
        Login(mageAgain: true);
        BattleUI ui = Object.FindObjectOfType<BattleUI>();
        // Level 3, Merlin and 4th place come from the login data; Silver comes from the mage's
        // league.
        Assert.Equal(("3", "Merlin", "4 place at Silver"), (ui.mageLvl.text, ui.mageName.text, ui.leaguePlace.text));
        Assert.Equal(Localizations.Text("battleMotivateText1"), ui.motivateTxt1.text);
        Assert.Equal(Localizations.Text("battleMotivateText2"), ui.motivateTxt2.text);

        Gui.BattleButton();
        // The two battle buttons differ only in the rndBot flag they send.
        Assert.False(GameServer.LastExtension("JoinBattle").Params.GetBool("rndBot"));
        Gui.BattleButtonRandom();
        Assert.True(GameServer.LastExtension("JoinBattle").Params.GetBool("rndBot"));

        GameServer.SendExtension("NoDeck", new SFSObject());
        Frames(2);
        NotDeckWindow win = MainMenuManager.inst.notDeckWin;
        Assert.True(win.gameObject.activeSelf);
        Assert.Equal("You don't have any ready decks", win.windowName.text);
        win.OpenBook();
        // Opening the book closes the window and, after the wait, shows the attack decks.
        Run(1.5f);
        Assert.False(win.gameObject.activeSelf);
        Assert.Equal(UIState.spellbook_decks_attack, staticManager.gui.state);
    }

    [Fact]
    public void BattleScreenWithoutLeagueOrConnection()
    {
        Login(league: false);
        Assert.Equal("league not found", Object.FindObjectOfType<BattleUI>().leaguePlace.text);
        GameServer.DropConnection();
        // One frame lets the client see the dropped connection before the buttons are pressed.
        Host.Frame();
        Gui.BattleButton();
        Gui.BattleButtonRandom();
        Assert.Empty(GameServer.Extensions("JoinBattle"));
    }

    [Fact]
    public void PvpChoiceWaitsForThreeOpponentsAndStartsTheChosenFight()
    {
        Login();
        Gui.OpenPvpChoose();
        // Opening sends one GetPvpData request and shows the loading view until the reply comes.
        Frames(5);
        PvPChoose pvp = PvPChoose.inst;
        Assert.Single(GameServer.Extensions("GetPvpData"));
        Assert.True(pvp.loading.activeSelf);
        Assert.False(pvp.window.activeSelf);

        GameServer.SendExtension("GetPvpData", Obj("list", Arr(Obj("user", User(1, 1, "Ann"), "honor", 11, "res", "fi:100"),
            Obj("user", User(2, 2, "Bob"), "honor", 12, "res", "fr:200"), Obj("user", User(3, 3, "Cid"), "honor", 13, "res", "h:3"))));
        Frames(3);
        Assert.False(pvp.loading.activeSelf);
        Assert.True(pvp.window.activeSelf);
        string[] names = { "Ann", "Bob", "Cid" }, icons = { "FireSchool_big", "IceSchool_big", "Ruby_big" }, values = { "100", "200", "3" };
        for (int i = 0; i < 3; i++)
        {
            PvpUserCard c = pvp.cards[i];
            // From User(place): Ann at place 1 has level 9, power 51 and gender 0, shown as
            // "girl". The honor and coin come from the list entry, not the user.
            Assert.Equal((names[i], (9 - i) + "", i == 0 ? "girl" : "man", (51 + i) + "", "REWARD", (11 + i) + "", icons[i], values[i]),
                (c.userName.text, c.userLvl.text, c.portrate.spriteName, c.userPower.text, c.rewardName.text, c.honor.text, c.coin_icon.spriteName, c.coin_value.text));
        }
        pvp.Start_0();
        pvp.Start_1();
        pvp.Start_2();
        // Start_n sends its card's index.
        Assert.Equal(new[] { 0, 1, 2 }, GameServer.Extensions("TryStartPvp").ConvertAll(e => e.Params.GetInt("index")));
        Back();
        Assert.False(pvp.gameObject.activeSelf);
        Assert.Equal(UIState.mageroom_battleUI, staticManager.gui.state);
    }

    // Opens the leaderboard; the server answers with three users out of order and the league.
    static LeaderBoard OpenLeaderBoard(bool reply = true)
    {
        Gui.OpenLeaderBoard();
        Frames(3);
        if (reply)
            GameServer.SendExtension("GetLeaderBoard", Obj("users", Arr(User(3, 1, "Cid"), User(1, 3, "Ann"), User(2, 2, "Bob")),
                "league", League(), "leagueUser", User(4, 4, "Merlin")));
        Frames(3);
        return LeaderBoard.inst;
    }

    static string Row(Transform r)
    {
        PlayerLeagueInfo p = r.GetComponent<PlayerLeagueInfo>();
        // The arrow part is added only when the arrow is shown.
        string arrow = p.arrow.gameObject.activeSelf ? " " + p.arrow.spriteName + " " + p.prevPos.text : "";
        return r.name + ": " + p.curPos.text + " " + p.lvl.text + " " + p.username.text + " " + p.honor.text + arrow;
    }

    [Fact]
    public void LeaderBoardShowsTheRowsInPlaceOrderAndTheLeague()
    {
        Login();
        LeaderBoard lb = OpenLeaderBoard();
        Assert.Single(GameServer.Extensions("GetLeaderBoard"));
        Assert.True(lb.window.activeSelf);
        Assert.False(lb.loading.activeSelf);
        Assert.Equal(3, lb.content.childCount);
        // The number beside the arrow is the move size. Ann went from 3rd to 1st (up 2), Cid from
        // 1st to 3rd (down 2), and Bob stayed 2nd with no arrow.
        Assert.Equal("panel_1: 1 9 Ann 100 arrow_up 2", Row(lb.content.GetChild(0)));
        Assert.Equal("panel_2: 2 8 Bob 200", Row(lb.content.GetChild(1)));
        Assert.Equal("panel_3: 3 7 Cid 300 arrow_down 2", Row(lb.content.GetChild(2)));
        Assert.Equal("player: 4 3 Merlin 400", Row(lb.player.transform));
        Assert.Equal(("LEADERBOARDS", "Silver", "To achieve Gold you need 500 honor", "This week Gold prizes:"),
            (lb.windowName.text, lb.win_leagueName.text, lb.win_leagueHonor.text, lb.win_prizes.text));
        // The timer starts near 2:00:30 less the time spent since login, so its seconds may be in
        // the twenties or thirties.
        Assert.Matches(new Regex(@"^Time remaining: \n2:00:[23]\d$"), lb.timer.text);
        string time = lb.timer.text;
        Host.Run(1.1f);
        Assert.NotEqual(time, lb.timer.text);

        Back();
        Frames(2);
        // Back empties the rows and hides the board.
        Assert.Equal(0, lb.content.childCount);
        Assert.False(lb.gameObject.activeSelf);
        // Within five minutes the rows come back without asking the server again.
        OpenLeaderBoard(reply: false);
        Assert.Single(GameServer.Extensions("GetLeaderBoard"));
        Assert.Equal(3, lb.content.childCount);
        Assert.Equal("panel_1: 1 9 Ann 100 arrow_up 2", Row(lb.content.GetChild(0)));
        Back();
        // After 300 s in 1 s steps the cached rows have expired, so opening the board asks the
        // server again.
        Host.Run(300, 1f);
        OpenLeaderBoard(reply: false);
        Assert.Equal(2, GameServer.Extensions("GetLeaderBoard").Count);
    }

    [Fact]
    public void LeaderBoardWithoutLeagueShowsOnlyTheRows()
    {
        Login(league: false);
        Gui.OpenLeaderBoard();
        Frames(3);
        GameServer.SendExtension("GetLeaderBoard", Obj("users", Arr(User(1, 1, "Ann"))));
        Frames(3);
        LeaderBoard lb = LeaderBoard.inst;
        Assert.True(lb.window.activeSelf);
        Assert.Equal(1, lb.content.childCount);
        // Without a league entry the player row shows place and honor 0, with the mage's level and
        // name.
        Assert.Equal("player: 0 3 Merlin 0", Row(lb.player.transform));
        Assert.True(string.IsNullOrEmpty(lb.windowName.text) && string.IsNullOrEmpty(lb.timer.text));
    }

    [Fact]
    public void LeagueRewardShowsItsCoinWhilePressed()
    {
        Login();
        OpenLeaderBoard();
        // prize1 holds the silver prize "fr:200", shown while pressed as the ice icon with 200.
        LeagueRewardUI silver = Find<LeagueRewardUI>("prize1");
        silver.OnPress(true);
        Assert.True(silver.go.activeSelf);
        Assert.Equal(("IceSchool_big", "200"), (silver.coinIcon.spriteName, silver.coinValue.text));
        silver.OnPress(false);
        Assert.False(silver.go.activeSelf);
    }
}
