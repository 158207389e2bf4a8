// The tutorial: the server's steps reach TutorialManager through the game server stand-in, and the
// player's actions in the room, the book and the battle answer them.
using Sfs2X;
using Sfs2X.Entities.Data;
using UnityEngine;
using Xunit;

public class TutorialTests : GameTest
{
    static MainMenuManager Mm => MainMenuManager.inst;
    static PveDialog Dialog => PveDialog.inst;

    static void Step(int step, string txt = "")
    {
        GameServer.SendExtension("TutorialStep", Obj("step", step, "txt", txt));
        Frames(2);
    }

    // The step last sent to the server with NextTutorialStep (0: none).
    static int Sent()
    {
        var r = GameServer.LastExtension("NextTutorialStep");
        return r == null ? 0 : r.Params.GetInt("step");
    }

    static bool Marker(int i) => Mm.tutorial_helpers[i].activeSelf;

    // Taps through the dialog's pages, waiting out the one second in which taps are ignored.
    static void Tap()
    {
        Run(1.1f);
        Dialog.NextText();
        Frames(1);
    }

    static void Login()
    {
        SFSObject data = PlayerData();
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
        Tap();
        Tap();
        Assert.Equal(0f, Dialog.mageUI.relativeOffset.x);
        Assert.Equal(19, Sent());
    }

    [Fact]
    public void RoomClicksActOnlyAtTheirSteps()
    {
        Login();
        Step(20);
        foreach (string c in new[] { "red_bulb", "blue_bulb", "purple_bulb", "playerSpawner", "door_frame", "book" })
            Click(c);
        Assert.Equal(UIState.mageroom, staticManager.gui.state);
        Assert.Equal(0, Sent());

        Step(24);
        Click("red_bulb");
        Assert.Equal(UIState.resource_grade, staticManager.gui.state);
        MainMenuGUILogic.instance.ClickResGrade_Off();
        Frames(1);
        Assert.Equal(UIState.resource_grade, staticManager.gui.state);
        MainMenuGUILogic.instance.ClickResGrade();
        MainMenuGUILogic.instance.OpenShopQuick();
        Run(0.5f);
        Assert.Equal(UIState.mageroom, staticManager.gui.state);
        Assert.False(Mm.OptionBtn.activeSelf);

        Step(30);
        Click("book");
        Assert.Equal(UIState.spellbook_main, staticManager.gui.state);
        changeStateBtnBack back = Mm.backBtn.GetComponent<changeStateBtnBack>();
        back.EventClick();
        Click("bookmark1");
        Click("bookmark2");
        Assert.Equal(UIState.spellbook_main, staticManager.gui.state);
        Step(43);
        back.EventClick();
        Frames(1);
        Assert.Equal(UIState.mageroom, staticManager.gui.state);
        Assert.Equal(45, Sent());
    }

    [Fact]
    public void PlayerActionsMoveTheRoomStepsOn()
    {
        Login();
        Step(20);
        Click("CANDLE");
        Assert.Equal(21, Sent());
        Assert.False(Marker(3));
        Assert.Equal(School.fire, (School)GameServer.LastExtension("ClickSource").Params.GetInt("school"));

        Step(24);
        Click("red_bulb");
        Assert.Equal(26, Sent());
        MainMenuGUILogic.instance.ClickResGrade();
        Step(27, "Speed it up");
        Tap();
        staticManager.gui.fire_storage_upd_time = staticManager.GetUnixTime() + 1;
        Click("red_bulb");
        Assert.Equal(28, Sent());
        Assert.True(Mm.speedUpWindow.speedUpGo.activeSelf);
        Step(28);
        Assert.True(Until(() => { System.Threading.Thread.Sleep(20); return Sent() == 29; }, 200));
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
}
