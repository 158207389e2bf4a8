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
    /// <summary>
    /// Hashes the UTF-8 bytes with MD5 and returns 32 lowercase hex characters, which is the form
    /// the client sends as a password and as the "hash" parameter.
    /// </summary>
    static string Md5(string s) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(s))).ToLower();
    /// <summary>
    /// Returns null when no LoginRequest has been recorded, so the tests call it only after a login
    /// has been sent.
    /// </summary>
    static LoginRequest LastLogin() => GameServer.Requests.OfType<LoginRequest>().LastOrDefault();
    static MainMenuGUILogic Gui => MainMenuGUILogic.instance;
    static MainMenuManager Menu => MainMenuManager.inst;
    /// <summary>
    /// Gives null while no object named "ErrorWindow" exists, so `Until(() =&gt; ErrorText() !=
    /// null)` waits for the error window to open.
    /// </summary>
    static string ErrorText() => GameObject.Find("ErrorWindow")?.GetComponent<errorWindow>().text.text;
    /// <summary>
    /// Passes on the result of Until, so an assertion on it fails if the GUI never reaches the mage
    /// room.
    /// </summary>
    static bool InRoom() => Until(() => staticManager.gui.state == UIState.mageroom);

    /// <summary>
    /// Writes the three PlayerPrefs keys that start-up reads to log in without registering; in
    /// these tests level 0 is a guest, 1 an e-mail login and 2 a Facebook login.
    /// </summary>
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
        // Marks the build genuine so start-up goes past the check that StartupTests shows ending
        // at error 666.
        Application.SetGenuineForTests(true);
        // Refuses the automatic guest registration, so the login screen stays up and the register
        // fields typed below are still in use.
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
        // Empties the shared log first, so the WaitFor below can only match a message from this
        // start.
        UdpLogServer.Shared.Clear();
        StartGame();
        Assert.True(InRoom());

        // The guest registration is the most recent login. It carries a generated 20-letter
        // lowercase name and a 20-letter uppercase password; the password is kept in prefs but
        // sent only as its MD5, both as Password and as "hash".
        LoginRequest r = LastLogin();
        string pass = PlayerPrefs.GetString("pass");
        Assert.Matches("^[a-z]{20}$", r.UserName);
        Assert.Matches("^[A-Z]{20}$", pass);
        Assert.Equal(Md5(pass), r.Password);
        Assert.Equal(staticManager.serverName, r.ZoneName);
        Assert.True(r.Params.GetBool("isReg"));
        Assert.Equal(staticManager.clientVersion, r.Params.GetUtfString("version"));
        Assert.Equal("en", r.Params.GetUtfString("lang"));
        // Level 0 marks the guest registration, and the same 0 is saved in prefs.
        Assert.Equal(0, r.Params.GetInt("loginLvl"));
        Assert.Equal("android", r.Params.GetUtfString("platform"));
        Assert.Equal(Md5(pass), r.Params.GetUtfString("hash"));
        Assert.Equal(r.UserName, PlayerPrefs.GetString("login"));
        Assert.Equal(0, PlayerPrefs.GetInt("loginLvl"));

        Assert.True(ServerListner.isLogined);
        Assert.True(IAP.Initialized);
        // The analytics log must carry the new user name as its "uid" field.
        Assert.NotNull(UdpLogServer.Shared.WaitFor(m => m.Contains("\"uid\":\"" + r.UserName + "\""), 3000));
        Assert.Equal(1, PlayerPrefs.GetInt("start"));
        Assert.Equal(staticManager.clientVersion, PlayerPrefs.GetString("version"));
        // The second scheduled notification fires one day later: 24 × 3600 = 86400 seconds.
        Assert.Equal(86400, Notifications.DeviceNotifications.Scheduled[1].DelaySeconds);
        // The login listeners are gone: a refused login now reaches nobody.
        GameServer.RefuseNextLogin("1");
        RegaHelper.Login();
        Frames(3);
        // After three frames there is still no error window and the server object is kept, which
        // differs from the refused start-up login in the test below.
        Assert.Null(ErrorText());
        Assert.NotNull(ServerListner.srv);
    }

    [Theory]
    [InlineData(1, "a@b.cd", "secret")]
    [InlineData(0, "qwertyuiopasdfghjklz", "QWERTYUIOPASDFGHJKLZ")]
    [InlineData(2, "fb-x@y.z", "4242")]
    public void SavedLoginLogsInAtStart(int lvl, string login, string pass)
    {
        FB.SignInForTests("4242", "{\"email\":\"x@y.z\"}");
        Saved(login, pass, lvl);
        StartGame();
        Assert.True(InRoom());

        // A saved login sends exactly one LoginRequest and no registration.
        LoginRequest r = Assert.Single(GameServer.Requests.OfType<LoginRequest>());
        Assert.Equal(login, Gui.login.value);
        Assert.Equal(login, r.UserName);
        Assert.Equal(Md5(pass), r.Password);
        Assert.False(r.Params.GetBool("isReg"));
        Assert.Equal(lvl, r.Params.GetInt("loginLvl"));
        Assert.Equal("Android", r.Params.GetUtfString("platform"));
    }

    [Fact]
    public void RefusedLoginShowsError1AndClosesTheConnection()
    {
        Saved("a@b.cd", "secret", 1);
        // Refusal code "1" becomes error #1, "Bad login or password input".
        GameServer.RefuseNextLogin("1");
        StartGame();
        Until(() => ErrorText() != null);
        Frames(2);

        Assert.Equal("ErrorCode #1\n\nBad login or password input", ErrorText());
        Assert.Equal(UIState.login, staticManager.gui.state);
        Assert.True(Menu.loginSys.activeSelf);
        // Both the client's server object and the fake server's client are gone, and the login
        // level is reset to the same -1 that log out writes.
        Assert.Null(ServerListner.srv);
        Assert.Null(GameServer.Client);
        Assert.Equal(-1, RegaHelper._lvl);
    }

    [Fact]
    public void EmailLoginNeedsFourLetterPassword()
    {
        RefusedFirstStart("", "");
        // Counting requests here means that any request sent later would change the count.
        int sent = GameServer.Requests.Count;
        Gui.login.value = "A@B.CD";
        Gui.pass.value = "123";
        RegaHelper.inst.LoginNpcBtn();
        Frames(3);
        Assert.Equal(sent, GameServer.Requests.Count);

        Gui.pass.value = "1234";
        RegaHelper.inst.LoginNpcBtn();
        Assert.True(InRoom());
        LoginRequest r = LastLogin();
        Assert.Equal("a@b.cd", r.UserName);
        Assert.Equal(Md5("1234"), r.Password);
        Assert.False(r.Params.GetBool("isReg"));
    }

    [Theory]
    [InlineData("abc", "pw", 114, "Specify the actual registration information")]
    [InlineData("New@Mail.com", "pw", 0, null)]
    public void EmailRegistrationChecksTheRegisterFields(string email, string pass, int error, string text)
    {
        RefusedFirstStart(email, pass);
        // Removes the refusal's window so that ErrorText sees only a window opened by LoginNpc;
        // Unity destroys it only at the end of the frame, which is why one frame passes.
        UnityEngine.Object.Destroy(GameObject.Find("ErrorWindow"));
        Frames(1);
        int sent = GameServer.Requests.Count;
        RegaHelper.inst.LoginNpc();
        Frames(3);
        if (text != null)
        {
            Assert.Equal("ErrorCode #" + error + "\n\n" + text, ErrorText());
            Assert.Equal(sent, GameServer.Requests.Count);
            return;
        }
        Assert.True(InRoom());
        LoginRequest r = LastLogin();
        Assert.Equal("new@mail.com", r.UserName);
        Assert.Equal(Md5(pass), r.Password);
        Assert.True(r.Params.GetBool("isReg"));
        Assert.Equal(1, r.Params.GetInt("loginLvl"));
    }

    [Fact]
    public void LoginAfterAnEarlierLoginChecksTheEmail()
    {
        StartGame();
        Assert.True(InRoom());
        int sent = GameServer.Requests.Count;
        // After the guest has already logged in, a bad register e-mail gives error 113 rather than
        // 114, and it still sends nothing.
        Gui.rega_email.value = "abc";
        RegaHelper.inst.LoginNpc();
        Frames(2);
        Assert.Equal("ErrorCode #113\n\nCheck you login information", ErrorText());
        Assert.Equal(sent, GameServer.Requests.Count);
    }

    [Fact]
    public void LostConnectionReloadsTheRoomLoggedOut()
    {
        LoginPlayer();
        // Keeps the current menu manager so the test can check later that the room was reloaded.
        MainMenuManager before = Menu;
        GameServer.DropConnection();
        Frames(1);

        // One frame after the drop the client is logged out, with no mage and no server object.
        Assert.Equal(UIState.login, staticManager.gui.state);
        Assert.Null(staticManager.mage);
        Assert.False(ServerListner.isLogined);
        Assert.Null(ServerListner.srv);
        Frames(1);
        // By the next frame the old manager is destroyed, which Unity's overloaded == reports as
        // null, and a fresh manager exists.
        Assert.True(before == null);
        Assert.NotNull(Menu);
    }

    [Fact]
    public void ConnectingOverTenSecondsShowsErrorMinus1()
    {
        // The server never answers, so the client stays in the loading state until its own
        // timeout.
        GameServer.NotAnswering = true;
        Saved("a@b.cd", "secret", 1);
        StartGame();
        Assert.Equal(UIState.loading, staticManager.gui.state);
        // Nine seconds pass without an error, and the window opens shortly after, so the
        // connection timeout lies after nine seconds.
        Run(9);
        Assert.Null(ErrorText());
        Assert.True(Until(() => ErrorText() != null, 100));
        Assert.Equal("ErrorCode #-1\n\nCan't connect to game server", ErrorText());
        Assert.Equal(UIState.login, staticManager.gui.state);
    }

    [Fact]
    public void LogOutForgetsTheSavedLogin()
    {
        LoginPlayer();
        // Log out clears the saved login and password to empty and sets the level to -1. It keeps
        // the server object but leaves it disconnected, whereas a refused login drops the object.
        Gui.LogOut();
        Frames(2);
        Assert.Equal("", PlayerPrefs.GetString("login"));
        Assert.Equal("", PlayerPrefs.GetString("pass"));
        Assert.Equal(-1, PlayerPrefs.GetInt("loginLvl"));
        Assert.False(ServerListner.srv.IsConnected);
        Assert.Null(GameServer.Client);
        Assert.Equal(UIState.login, staticManager.gui.state);
    }

    [Fact]
    public void FacebookFirstLoginRegistersTheNewPlayerOnce()
    {
        RefusedFirstStart("", "");
        int sent = GameServer.Requests.Count;
        // With no Facebook account signed in, the login reports "User cancelled login" and sends
        // nothing.
        RegaHelper.inst.LoginFB();
        Frames(3);
        Assert.Contains("User cancelled login", Host.Log);
        Assert.Equal(sent, GameServer.Requests.Count);

        FB.SignInForTests("4242", "{\"email\":\"x@y.z\"}");
        // Skipping the logins made so far lets Single prove that the Facebook login sends exactly
        // one registration, as "fb-" plus the e-mail with the MD5 of the Facebook id, at level 2.
        int logins = GameServer.Requests.OfType<LoginRequest>().Count();
        RegaHelper.inst.LoginFB();
        Assert.True(InRoom());
        LoginRequest r = Assert.Single(GameServer.Requests.OfType<LoginRequest>().Skip(logins));
        Assert.Equal("fb-x@y.z", r.UserName);
        Assert.Equal(Md5("4242"), r.Password);
        Assert.Equal(2, r.Params.GetInt("loginLvl"));
        Assert.True(r.Params.GetBool("isReg"));
    }

    [Fact]
    public void InGameRegistrationMakesTheGuestAPlayer()
    {
        StartGame();
        Assert.True(InRoom());
        Menu.OpenInGameRegWindow();
        Frames(1);
        Assert.True(Menu.inGameRega.activeInHierarchy);
        Assert.True(Menu.inGameBtn.activeSelf);
        RegaHelper rh = RegaHelper.inst;
        // A password with no in-game e-mail sends no TryInGameReg.
        rh.ingame_pass.value = "pw";
        rh.RegaInGameNpcBtn();
        Assert.Null(GameServer.LastExtension("TryInGameReg"));

        FB.SignInForTests("4242", "{\"email\":\"x@y.z\"}");   // with Facebook: the guest's session stays
        int logins = GameServer.Requests.OfType<LoginRequest>().Count();
        rh.RegaInGameFbBtn();
        Frames(2);
        var fb = GameServer.LastExtension("TryInGameReg").Params;
        // The Facebook request carries the Facebook id itself as "hash", while the e-mail path
        // below sends an MD5.
        Assert.Equal((2, "fb-x@y.z", "4242"), (fb.GetInt("loginLvl"), fb.GetUtfString("login"), fb.GetUtfString("hash")));
        // No LoginRequest was added, so the guest's session was not replaced.
        Assert.Equal(logins, GameServer.Requests.OfType<LoginRequest>().Count());

        rh.ingame_email.value = "New@Mail.com";
        rh.RegaInGameNpcBtn();
        var reg = GameServer.LastExtension("TryInGameReg").Params;
        Assert.Equal(1, reg.GetInt("loginLvl"));
        Assert.Equal("new@mail.com", reg.GetUtfString("login"));
        Assert.Equal(Md5("pw"), reg.GetUtfString("hash"));
        // The plain password is never sent under "pass".
        Assert.False(reg.ContainsKey("pass"));

        // An empty TryInGameReg reply completes the registration: the room stays open, the in-game
        // button hides, and the e-mail login is saved at level 1.
        GameServer.SendExtension("TryInGameReg", Obj());
        Frames(2);
        Assert.Equal(UIState.mageroom, staticManager.gui.state);
        Assert.False(Menu.inGameBtn.activeSelf);
        Assert.Equal("new@mail.com", PlayerPrefs.GetString("login"));
        Assert.Equal(1, PlayerPrefs.GetInt("loginLvl"));
    }

    [Fact]
    public void NoCharacterOpensCharacterCreation()
    {
        Saved("a@b.cd", "secret", 1);
        StartGame();
        Assert.True(InRoom());
        // The server's "NoChar" switches the GUI to character creation.
        GameServer.SendExtension("NoChar", Obj());
        Frames(2);
        Assert.Equal(UIState.createChar, staticManager.gui.state);
        Assert.True(Menu.CreateCharWindow.activeSelf);

        // The two-letter name "Al" is refused, so no CreateChar is sent.
        Gui.rega_charname.value = "Al";
        Gui.CreateCharBtn();
        Assert.Null(GameServer.LastExtension("CreateChar"));

        Gui.rega_gender.ToWoman();
        Assert.True(Gui.rega_gender.woman.activeSelf);
        // ToMan shows the man marker and hides the woman marker, and the request below then sends
        // gender 1.
        Gui.rega_gender.ToMan();
        Assert.True(Gui.rega_gender.man.activeSelf);
        Assert.False(Gui.rega_gender.woman.activeSelf);
        Gui.rega_charname.value = "Merlin";
        Gui.CreateCharBtn();
        var p = GameServer.LastExtension("CreateChar").Params;
        Assert.Equal("Merlin", p.GetUtfString("charName"));
        Assert.Equal(1, p.GetInt("gender"));
        // Sending the character switches to loading with the slider at 0.75, and the loading
        // sprite becomes active one frame later.
        Assert.Equal(UIState.loading, staticManager.gui.state);
        Assert.Equal(0.75f, StartLoader.inst.slider.value);
        Frames(1);
        Assert.True(Menu.loadingSprite.activeSelf);
    }

    [Theory]
    [InlineData(1, "Salotti")]   // the first names of the male and the female list
    [InlineData(0, "Stinner")]
    public void RandomNameComesFromTheChosenGender(int gender, string first)
    {
        StartGame();
        // Gender 1 selects the male list and any other value the female list.
        if (gender == 1) Gui.rega_gender.ToMan(); else Gui.rega_gender.ToWoman();
        UnityEngine.Random.InitState(146);   // the first draw is index 0
        Gui.RandomCharName();
        // Reseeds from the clock so that later tests do not inherit the fixed sequence.
        UnityEngine.Random.InitState(Environment.TickCount);
        Assert.Equal(first, Gui.rega_charname.value);
    }

    [Theory]
    [InlineData("abc", "", "CharName", false, false, false)]
    [InlineData("a@b.cd", "p", "Al", true, true, false)]
    [InlineData("a@b.cd", "p", "Merlin", true, true, true)]
    public void RegisterIndicatorsTurnGreenOnValidFields(string email, string pass, string name, bool e, bool p, bool n)
    {
        Application.SetGenuineForTests(true);
        Application.LoadLevel(0);
        Until(() => Application.loadedLevelName == Scenes.Room);
        Gui.rega_email.value = email;
        Gui.rega_pass.value = pass;
        Gui.rega_charname.value = name;
        Frames(2);
        Assert.Equal(UIState.register, staticManager.gui.state);
        bool[] valid = { e, p, n };
        for (int i = 0; i < 3; i++)
            Assert.Equal(valid[i] ? Color.green : Color.red, GameObject.Find("indicator" + i).GetComponent<twinStopHelper>().sprite.color);
    }
}
