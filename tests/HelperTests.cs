// Helper components, localization and the log example: driven by frames, buttons and the game's state,
// read back from the widgets and objects they set.
using System;
using System.Collections.Generic;
using System.Linq;
using LogServer;
using UnityEngine;
using Xunit;

/// <summary>
/// Builds helper components alone, outside any scene, then checks what they wrote to their widgets
/// and objects after a frame or a direct call.
/// </summary>
public class HelperTests : GameTest
{
    // Built inactive and linked before its Awake/OnEnable, as a scene object is.
    static T Add<T>() where T : Component
    {
        // The object is inactive while the component is added, so Awake and OnEnable do not run
        // before Scenes.Fill links its fields. Activating it afterwards runs them with the
        // references already set.
        GameObject go = new GameObject("ui");
        go.SetActive(false);
        T c = Scenes.Fill(go.AddComponent<T>());
        go.SetActive(true);
        return c;
    }

    [Fact]
    public void LayoutHelpersFitTheScreenAndTheMap()
    {
        // The screen size is set before the components are built so they read 1920×1080.
        Screen.SetSize(1920, 1080);
        MainBgScaler bg = Add<MainBgScaler>();
        MapScaleManager map = Add<MapScaleManager>();
        // The border width is set after Awake but before the frame, so the map scaler's update
        // reads this value.
        map.border.width = 1132;
        uigridposition grid = Add<uigridposition>();
        grid.pos = new Vector3(3, 4, 0);
        // One frame runs the start and update of all three components.
        Host.Frame();
        Assert.Equal((1920, 1080), (bg.sprite.width, bg.sprite.height));
        Assert.Equal((new Vector3(2, 2, 1), 1880f), (map.map.localScale, map.anchor.pixelOffset.y));
        // The scroll widget records its calls. Exactly one call, "Scroll:0.1", is expected.
        Assert.Equal("Scroll:0.1", map.scroll.Calls.Single());
        Assert.Equal(new Vector3(3, 4, 0), grid.transform.localPosition);
    }

    [Fact]
    public void ButtonsAndWindowsSwitchObjectsAndCallBack()
    {
        GUIMenuButton btn = Add<GUIMenuButton>();
        // The Activate objects are switched off first, so the click is what turns them on.
        foreach (GameObject g in btn.Activate) g.SetActive(false);
        btn.SendMessage("OnClick");
        Assert.True(btn.Activate.All(g => g.activeSelf) && btn.Deactivate.All(g => !g.activeSelf));
        window w = Add<window>();
        w.Close();
        Assert.False(w.gameObject.activeSelf);
        w.Open();
        Assert.True(w.gameObject.activeSelf);

        var calls = new List<string>();
        PopUpWindow ok = Add<PopUpWindow>(), ask = Add<PopUpWindow>();
        // The first popup gets only a yes callback and a button text. The second gets only a no
        // callback, so only the second shows its no button.
        ok.Init("Sure?", () => calls.Add("yes"), null, "OK");
        ask.Init("Sell?", null, () => calls.Add("no"));
        Assert.Equal(("Sure?", "OK", false, true), (ok.text.text, ok.onBtnText.text, ok.noBtn.activeSelf, ask.noBtn.activeSelf));
        ok.OnOk();
        ask.OnNo();
        // Unity destroys objects at the end of the frame. After that frame, Unity's overloaded ==
        // makes both destroyed popups compare equal to null.
        Host.Frame();
        Assert.Equal(new[] { "yes", "no" }, calls);
        Assert.True(ok == null && ask == null);

        uiPopupListHelper pl = Add<uiPopupListHelper>();
        pl.list.value = "Русский";
        pl.UpdateText();
        Assert.Equal("Русский", pl.label.text);
    }

    [Fact]
    public void LoadingShowsItsProgressThenTheObbSizesAndTheLogoScene()
    {
        LoadingBar bar = Add<LoadingBar>();
        staticManager.gui.LoadLevelValue = 0.999f;
        StartLoader sl = Add<StartLoader>();
        staticManager.gui.state = UIState.loading;
        Host.Frame();
        // 0.999 shows as "99%", so the percentage is cut off, not rounded.
        Assert.Equal((0.999f, "99%"), (bar.slider.value, bar.persent.text));
        StartLoader.SetValue(0.5f);
        Assert.True(sl.slider.value == 0.5f && sl.slider.gameObject.activeSelf);
        // A negative value hides the slider rather than setting it.
        StartLoader.SetValue(-1);
        Assert.False(sl.slider.gameObject.activeSelf);
        staticManager.gui.state = UIState.login;
        // Outside the loading state the call leaves the slider as it was.
        StartLoader.SetValue(0.7f);
        Assert.NotEqual(0.7f, sl.slider.value);

        staticManager.mainV_data = "12";
        staticManager.mainV_obb = "80";
        // Adding the component reads the two size strings into "12 mb / 80 mb" and loads the
        // Loading scene.
        DownloadObbExample obb = Add<DownloadObbExample>();
        Assert.Equal("12 mb / 80 mb", obb.size.text);
        Assert.Equal(Scenes.Loading, Application.loadedLevelName);
    }

    [Fact]
    public void EventChannelsCallTheirSubscribersInOrderUntilRemoved()
    {
        var got = new List<string>();
        Action<int> a = v => got.Add("a" + v), b = v => got.Add("b" + v);
        var p = EventAggregator.UpdatePlayer;
        var s = EventAggregator.UpdateSound;
        // Each channel gets the same sequence, and the two channels are independent. The second
        // channel starts with no subscribers, so its output repeats the first's: a1 b1 on the
        // first publish, b2 once a is removed, nothing once both are gone.
        foreach (var (sub, pub, del) in new (Action<Action<int>>, Action<int>, Action<Action<int>>)[] { (p.Subscribe, p.Publish, p.Del), (s.Subscribe, s.Publish, s.Del) })
        {
            sub(a);
            sub(b);
            pub(1);
            del(a);
            pub(2);
            del(b);
            pub(3);
        }
        Assert.Equal(new[] { "a1", "b1", "b2", "a1", "b1", "b2" }, got);
    }

    [Fact]
    public void TextsFollowTheClientLanguage()
    {
        GameObject label = new GameObject("label");
        label.AddComponent<UILabel>();
        localComponent lc = label.AddComponent<localComponent>();
        lc.cmd = "battleBtn";
        // The first frame replaces the label's text with the English text for the key.
        Host.Frame();
        Assert.Equal("TO BATTLE!", lc.GetComponent<UILabel>().text);
        Assert.Equal("null text", Localizations.Text("no such key"));
        // Codes include -1 and 666, which lie outside the others. Index 4 in the array is code 3.
        int[] codes = { -1, 0, 1, 2, 3, 112, 113, 114, 666 };
        string[] en = codes.Select(c => ErrorEvent.GetErrorTxt(c, lang.en)).ToArray(), ru = codes.Select(c => ErrorEvent.GetErrorTxt(c, lang.ru)).ToArray();
        Assert.Equal(("Connection lost", "Соединение потеряно"), (en[4], ru[4]));
        // The English text may hold no Cyrillic letter and the Russian text no Latin letter,
        // checked for every code.
        Assert.All(codes.Select((c, i) => en[i] + "|" + ru[i]), t => Assert.Matches("^[^А-я]+\\|[^A-z]+$", t));
        // Code 5 yields an empty text in both languages.
        Assert.Equal("", ErrorEvent.GetErrorTxt(5, lang.en) + ErrorEvent.GetErrorTxt(5, lang.ru));
    }

    [Fact]
    public void WindowsShowTheMageAndErrors()
    {
        StartGame();
        staticManager.mage = new Mage { lvl = 4, exp = 150, exp_min = 100, exp_max = 300, name = "Merlin", defaultHp = 120 };
        mageLvl ml = Add<mageLvl>();
        // The slider is (exp − exp_min) / (exp_max − exp_min) = (150 − 100) / (300 − 100) = 0.25.
        Assert.Equal(("level: 4", 0.25f, "Merlin", "HP: 120"), (ml.lvl.text, ml.slider.value, ml.mageName.text, ml.hp.text));

        // With 5 reconnection seconds left no error window appears. At 1 second the next frame
        // raises the window with code 3.
        ServerListner.srv.SetReconnectionSeconds(5);
        GameObject lost = (GameObject)UnityEngine.Object.Instantiate(ResourceManager.Load("LostConnectionWindow"));
        Host.Frame();
        Assert.Null(GameObject.Find("ErrorWindow"));
        ServerListner.srv.SetReconnectionSeconds(1);
        Host.Frame();
        UnityEngine.Object.Destroy(lost);
        errorWindow err = GameObject.Find("ErrorWindow").GetComponent<errorWindow>();
        Assert.Equal("ErrorCode #3\n\nConnection lost", err.text.text);
        err.CloseClick();
        Host.Frame();
        Assert.True(err == null && lost == null);
    }

    [Fact]
    public void TheLogExampleSendsATestEventEachSecond()
    {
        UdpLogServer server = UdpLogServer.Shared;
        server.Clear();
        new GameObject("log").AddComponent<UnityTestLogExample>();
        // Three one-second ticks fit in 3.01 seconds; the extra hundredth keeps the third tick
        // inside the run.
        Run(3.01f);
        Func<string, bool> mine = m => m.Contains("\"pid\":\"1111\"") && m.Contains("\"tp\":\"Test\"");
        // UDP messages arrive on another thread, so this waits up to 30 × 100 ms for three
        // matching messages before counting them.
        for (int i = 0; i < 30 && server.Messages.Count(mine) < 3; i++) System.Threading.Thread.Sleep(100);
        Assert.NotNull(server.WaitFor(m => m.Contains("\"pid\":\"1111\"") && m.Contains("\"c\":\"Init\""), 100));
        Assert.Equal(3, server.Messages.Count(mine));
        Assert.All(server.Messages.Where(mine), m => Assert.Matches("\"uid\":\"mycustomtester\"", m));
        Assert.All(server.Messages.Where(mine), m => Assert.Matches("\"c\":\"Zero Event\".*\"v\":\"[A-Z]{10}\"", m));
    }
}
