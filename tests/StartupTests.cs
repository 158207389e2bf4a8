// The start-up job: the first scene as the start runs it, behind the game's own error 666 check.
using LogServer;
using Sfs2X;
using UnityEngine;
using Xunit;

public class StartupTests : GameTest
{
    [Fact]
    public void FirstSceneLoadsTheRoomAndTheNotGenuineBuildStopsAtError666()
    {
        UdpLogServer logs = UdpLogServer.Shared;
        logs.Clear();
        // Scene 0 is the loading scene; five seconds of running reach the room. The build is not
        // marked genuine here, so error 666 opens and the server listener stays inactive.
        Application.LoadLevel(0);
        Assert.Equal(Scenes.Loading, Application.loadedLevelName);
        Host.Run(5);

        Assert.Equal(Scenes.Room, Application.loadedLevelName);
        GameObject win = GameObject.Find("ErrorWindow");
        Assert.NotNull(win);
        Assert.Equal("ErrorCode #666\n\n" + ErrorEvent.GetErrorTxt(666, lang.en), win.GetComponent<errorWindow>().text.text);
        Assert.False(ServerListner.instance.gameObject.activeSelf);
        Assert.NotNull(logs.WaitFor(m => m.Contains("Init"), 3000));
        // No saved login: the register screen, and no connection opened.
        Assert.Equal(UIState.register, staticManager.gui.state);
        Assert.Null(ServerListner.srv);
        Assert.Null(GameServer.Client);
        Assert.Empty(GameServer.Requests);
    }

    [Theory]
    [InlineData(SystemLanguage.English, "TO BATTLE!")]
    [InlineData(SystemLanguage.Russian, "В БОЙ!")]
    public void LanguageFollowsTheSystem(SystemLanguage system, string battleButton)
    {
        // The system language is set before start-up so that the localized battle-button text
        // follows it.
        Application.SetSystemLanguage(system);
        StartGame(false);
        Assert.Equal(battleButton, Localizations.Text("battleBtn"));
    }
}
