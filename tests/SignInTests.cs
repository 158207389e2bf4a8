// Sign-in and character creation: guest registration, saved, e-mail and Facebook logins, refusals,
// lost connections, log out, in-game registration and the new character.
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using LogServer;
using Sfs2X;
using Sfs2X.Requests;
using UnityEngine;
using Xunit;

public class SignInTests : GameTest
{
    static string Md5(string s) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(s))).ToLower();
    static LoginRequest LastLogin() => GameServer.Requests.OfType<LoginRequest>().LastOrDefault();
    static MainMenuGUILogic Gui => MainMenuGUILogic.instance;
    static MainMenuManager Menu => MainMenuManager.inst;
    static string ErrorText() => GameObject.Find("ErrorWindow")?.GetComponent<errorWindow>().text.text;
    static bool InRoom() => Until(() => staticManager.gui.state == UIState.mageroom);

    static void Saved(string login, string pass, int lvl)
    {
        PlayerPrefs.SetString("login", login);
        PlayerPrefs.SetString("pass", pass);
        PlayerPrefs.SetInt("loginLvl", lvl);
    }

    // The first start with the register fields typed before the screen's first frame; the guest
    // registration is refused, so the player stays at the login screen with no login level.
    static void RefusedFirstStart(string email, string pass)
    {
        Application.SetGenuineForTests(true);
        GameServer.RefuseNextLogin("2");
        Application.LoadLevel(0);
        Until(() => Application.loadedLevelName == Scenes.Room);
        Gui.rega_email.value = email;
        Gui.rega_pass.value = pass;
        Until(() => ErrorText() != null);
        Frames(2);
    }

    [Fact]
    public void FirstStartRegistersAGuestAndEntersTheMageRoom()
    {
        UdpLogServer.Shared.Clear();
        StartGame();
        Assert.True(InRoom());

        LoginRequest r = LastLogin();
        string pass = PlayerPrefs.GetString("pass");
        Assert.Matches("^[a-z]{20}$", r.UserName);
        Assert.Matches("^[A-Z]{20}$", pass);
        Assert.Equal(Md5(pass), r.Password);
        Assert.Equal(staticManager.serverName, r.ZoneName);
        Assert.True(r.Params.GetBool("isReg"));
        Assert.Equal(staticManager.clientVersion, r.Params.GetUtfString("version"));
        Assert.Equal("en", r.Params.GetUtfString("lang"));
        Assert.Equal(0, r.Params.GetInt("loginLvl"));
        Assert.Equal("android", r.Params.GetUtfString("platform"));
        Assert.Equal(Md5(pass), r.Params.GetUtfString("hash"));
        Assert.Equal(r.UserName, PlayerPrefs.GetString("login"));
        Assert.Equal(0, PlayerPrefs.GetInt("loginLvl"));

        Assert.True(ServerListner.isLogined);
        Assert.True(IAP.Initialized);
        Assert.NotNull(UdpLogServer.Shared.WaitFor(m => m.Contains("\"uid\":\"" + r.UserName + "\""), 3000));
        Assert.Equal(1, PlayerPrefs.GetInt("start"));
        Assert.Equal(staticManager.clientVersion, PlayerPrefs.GetString("version"));
        Assert.Equal(86400, Notifications.DeviceNotifications.Scheduled[1].DelaySeconds);
        // The login listeners are gone: a refused login now reaches nobody.
        GameServer.RefuseNextLogin("1");
        RegaHelper.Login();
        Frames(3);
        Assert.Null(ErrorText());
        Assert.NotNull(ServerListner.srv);
    }

    [Theory]
    [InlineData(1, "a@b.cd", "secret", "Android")]
    [InlineData(0, "qwertyuiopasdfghjklz", "QWERTYUIOPASDFGHJKLZ", "Android")]
    [InlineData(2, "fb-x@y.z", "4242", "Android")]
    public void SavedLoginLogsInAtStart(int lvl, string login, string pass, string platform)
    {
        FB.SignInForTests("4242", "{\"email\":\"x@y.z\"}");
        Saved(login, pass, lvl);
        StartGame();
        Assert.True(InRoom());

        LoginRequest r = Assert.Single(GameServer.Requests.OfType<LoginRequest>());
        Assert.Equal(login, Gui.login.value);
        Assert.Equal(login, r.UserName);
        Assert.Equal(Md5(pass), r.Password);
        Assert.False(r.Params.GetBool("isReg"));
        Assert.Equal(lvl, r.Params.GetInt("loginLvl"));
        Assert.Equal(platform, r.Params.GetUtfString("platform"));
    }
}
