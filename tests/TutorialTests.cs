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
}
