// Effect components: driven by frames, animation events (SendMessage), keys and the toolbar; read back from
// the materials, particle systems, sounds, animators and transforms the engine stand-in keeps.
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests build bare objects here rather than loading a scene. Host.Frame(dt) advances one frame of
/// dt seconds, which the texture test uses to step exact amounts.
/// </summary>
public class EffectTests : GameTest
{
    /// <summary>
    /// Adds the listed component types in the order given.
    /// </summary>
    static GameObject Go(string name = "fx", params System.Type[] with)
    {
        GameObject go = new GameObject(name);
        foreach (System.Type t in with) go.AddComponent(t);
        return go;
    }

    /// <summary>
    /// Scenes.Fill is applied to each component made here. The tests then read fields they never
    /// assign themselves, such as emitters, gameObjects, hudText and bookFX.
    /// </summary>
    static T Add<T>(GameObject go = null) where T : Component => Scenes.Fill((go ?? Go()).AddComponent<T>());

    /// <summary>
    /// Named clips make audio call logs read like "Play:a".
    /// </summary>
    static AudioClip Clip(string n) => new AudioClip { name = n };

    [Fact]
    public void TexturesStepTheirTilesScrollAndTakeTheirColour()
    {
        Renderer tiled = Go("tiled", typeof(Renderer)).GetComponent<Renderer>();
        // AnimateTiledTexture is looked up by name in the game's assembly and added by its type.
        tiled.gameObject.AddComponent(typeof(ServerListner).Assembly.GetType("AnimateTiledTexture"));
        Renderer uv = Go("uv", typeof(Renderer)).GetComponent<Renderer>();
        uv.material.SetTextureOffset("_MainTex", new Vector2(0.25f, 0));
        uv.gameObject.AddComponent<AnimatedUVs_v2>();
        MaterialColorSet set = Add<MaterialColorSet>();
        set.propertyColorName = "_TintColor";
        set.color = Color.red;

        Host.Frame(0.1f);
        // A scale of 0.5 by 0.5 is a 2-by-2 grid of tiles. The offset steps one tile per 0.1 s
        // frame through (0.5,0), (0,0.5), (0.5,0.5), (0,0) and back to (0.5,0), a cycle four
        // frames long.
        Assert.Equal(new Vector2(0.5f, 0.5f), tiled.sharedMaterial.GetTextureScale("_MainTex"));
        // MaterialColorSet writes its colour to the property named in propertyColorName on the
        // first frame.
        Assert.Equal(Color.red, set.rend.material.GetColor("_TintColor"));
        foreach (Vector2 v in new Vector2[] { new(0.5f, 0), new(0, 0.5f), new(0.5f, 0.5f), new(0, 0), new(0.5f, 0) })
        {
            Assert.Equal(v, tiled.sharedMaterial.GetTextureOffset("_MainTex"));
            Host.Frame(0.1f);
        }

        // uv: 0.25 + 6 frames x 0.1; then hidden for 0.5 s, shown again; back to 0.25 after 2 units
        Assert.Equal(0.85f, uv.material.GetTextureOffset("_MainTex").x, 3);
        uv.enabled = false;
        Host.Frame(0.5f);
        // While the renderer is disabled the offset does not move. The next enabled 0.5 s frame
        // moves it a whole unit to 1.85, and two more frames wrap it to 0.75.
        Assert.Equal(0.85f, uv.material.GetTextureOffset("_MainTex").x, 3);
        uv.enabled = true;
        Host.Frame(0.5f);
        Assert.Equal(1.85f, uv.material.GetTextureOffset("_MainTex").x, 3);
        Host.Frame(0.5f);
        Host.Frame(0.5f);
        Assert.Equal(0.75f, uv.material.GetTextureOffset("_MainTex").x, 3);
    }

    [Fact]
    public void ParticleSystemsAreDrivenByEventsVisibilityAndDestroyedWhenDone()
    {
        ParticleManager pm = Add<ParticleManager>();
        // AllParticlesController acts on every emitter. SingleParticleController acts on the
        // emitter whose index ends the command, so StartEmition_1 starts only emitter 1 and
        // StopEmition_0 stops only emitter 0.
        pm.SendMessage("AllParticlesController", "StopSystem");
        Assert.All(pm.emitters, e => Assert.True(e.isStopped && !e.enableEmission));
        pm.SendMessage("SingleParticleController", "StartEmition_1");
        Assert.Equal(new[] { false, true }, pm.emitters.Take(2).Select(e => e.isPlaying && e.enableEmission));
        pm.SendMessage("AllParticlesController", "PlaySystem");
        Assert.All(pm.emitters, e => Assert.True(e.isPlaying && e.enableEmission));
        pm.SendMessage("SingleParticleController", "StopEmition_0");
        Assert.Equal(new[] { false, true }, pm.emitters.Take(2).Select(e => e.isPlaying && e.enableEmission));

        // auto destruction waits for every child system; with none it goes at once
        GameObject burst = Go("burst");
        ParticleSystem ps = Add<ParticleSystem>(Scenes.Child("a", burst.transform));
        Scenes.Child("b", burst.transform).AddComponent<ParticleSystem>();
        ps.Play();
        // The object with a playing child survives two frames, while the one with no systems is
        // already gone. Once the child stops, one frame removes it.
        burst.AddComponent<ParticleAutoDestruction>();
        GameObject empty = Go("empty", typeof(ParticleAutoDestruction));
        Frames(2);
        Assert.True(burst != null && empty == null);
        ps.Stop();
        Host.Frame();
        Assert.True(burst == null);

        // the stopper pauses an unseen playing system and resumes only what it paused
        ParticleSystem seen = Go("seen", typeof(ParticleSystem), typeof(Renderer), typeof(particleStoper)).GetComponent<ParticleSystem>();
        Renderer r = seen.GetComponent<Renderer>();
        // A visible system that was never played stays stopped.
        r.isVisible = true;
        Host.Frame();
        Assert.True(seen.isStopped);
        seen.Play();
        r.isVisible = false;
        Host.Frame();
        Assert.True(seen.isPaused);
        r.isVisible = true;
        Host.Frame();
        Assert.True(seen.isPlaying);
    }

    [Fact]
    public void SpaceShootsTheNextPrefabAndTheToolbarSwitchesEffects()
    {
        // The prefabs live under an inactive parent, so they stay idle until they are cloned.
        GameObject held = Go("prefabs");
        held.SetActive(false);
        GameObject[] fx = { Scenes.Child("loop", held.transform), Scenes.Child("burst", held.transform) };
        foreach (GameObject f in fx) Scenes.Child("ps", f.transform).AddComponent<ParticleSystem>();
        fx[0].AddComponent<ParticleSystem>();
        fx[1].AddComponent<ParticleAutoDestruction>();

        ParticlesShoot shoot = Go("gun").AddComponent<ParticlesShoot>();
        shoot.particles = new[] { "a", "b" }.Select(n => Scenes.Child(n, held.transform)).ToArray();
        foreach (GameObject p in shoot.particles) p.AddComponent<ParticleSystem>();
        // Each space press clones the next prefab in turn and plays it, wrapping at the end: three
        // presses give a, b, a. The last GUI label then names b, the prefab the next press will
        // shoot.
        for (int i = 0; i < 3; i++)
        {
            Input.SetKeyDown("space");
            Host.Frame();
        }
        ParticleSystem[] shots = Object.FindObjectsOfType<ParticleSystem>().Where(p => p.name.EndsWith("(Clone)")).ToArray();
        Assert.Equal(new[] { "a(Clone)", "b(Clone)", "a(Clone)" }, shots.Select(p => p.name));
        Assert.All(shots, p => Assert.True(p.isPlaying));
        Assert.StartsWith("b", GUI.Labels.Last());

        Demo demo = Go("demo").AddComponent<Demo>();
        // On its first frame the demo clones effect 0 (loop), and toolbar choice 1 destroys that
        // loop and clones burst. Choosing 0 again clones a new loop but leaves the playing burst,
        // which carries ParticleAutoDestruction, in place.
        demo.effects = fx;
        Host.Frame();
        GameObject loop = GameObject.Find("loop(Clone)");
        GUILayout.SetToolbarClick(1);
        Host.Frame();
        Assert.True(loop == null);
        GameObject burst = GameObject.Find("burst(Clone)");
        burst.GetComponentInChildren<ParticleSystem>().Play();
        GUILayout.SetToolbarClick(0);
        Frames(2);
        Assert.True(burst != null && GameObject.Find("loop(Clone)") != null);
    }

    [Fact]
    public void RotateTurnsByDegreesPerSecondAndObjectsSwitchByEvents()
    {
        rotate rot = Go("spin").AddComponent<rotate>();
        rot.speedX = rot.speedY = 0;
        // Speeds are in degrees per second, so 45 on z for 1 s gives 45 degrees.
        rot.speedZ = 45;
        Run(1f);
        Assert.Equal(45f, rot.transform.eulerAngles.z, 2);

        GameObjectManager gom = Add<GameObjectManager>();
        // Off deactivates all six objects. onGO_2 and offGO_2 toggle only index 2, the number
        // after the underscore.
        gom.Off();
        Assert.DoesNotContain(gom.gameObjects, g => g.activeSelf);
        gom.SendMessage("GameObjectController", "onGO_2");
        Assert.Equal(new[] { 2 }, Enumerable.Range(0, 6).Where(i => gom.gameObjects[i].activeSelf));
        gom.SendMessage("GameObjectController", "offGO_2");
        Assert.False(gom.gameObjects[2].activeSelf);
    }

    [Fact]
    public void SoundsPlayRandomClips()
    {
        PlayRandomSound once = Add<PlayRandomSound>();
        once.audioClips = new[] { Clip("a"), Clip("b") };
        once.maxDelayTime = 1f;
        // With maxDelayTime 1, no clip has played by 0.9 s, and exactly one PlayOneShot of either
        // clip has played by 2.9 s.
        Run(0.9f);
        Assert.Empty(once.audioSource.Calls);
        Run(2f);
        Assert.Contains(once.audioSource.Calls.Single(), new[] { "PlayOneShot:a", "PlayOneShot:b" });

        SoundRandomer sr = Go("sr", typeof(AudioSource)).AddComponent<SoundRandomer>();
        sr.audios = new[] { new clipList { clips = new[] { Clip("a"), Clip("b") } }, new clipList { clips = new[] { Clip("c"), Clip("d") } } };
        Host.Frame();
        AudioSource src = sr.GetComponent<AudioSource>();
        // PlayerFirst(1) plays the first clip of list 1, "c", and Stop stops the source.
        sr.SendMessage("PlayerFirst", 1);
        sr.SendMessage("Stop");
        Assert.Equal(new[] { "Play:c", "Stop" }, src.Calls);
        // Forty random plays from list 0 must produce both of its clips and nothing from list 1.
        for (int i = 0; i < 40; i++) sr.PlayRandom(0);
        Assert.Equal(new[] { "Play:a", "Play:b" }, src.Calls.Skip(2).Distinct().OrderBy(c => c));
    }

    [Fact]
    public void MagesResetTheirAnimationsAndCiviliansIdle()
    {
        MageAvatar mage = Go("mage", typeof(Animator)).AddComponent<MageAvatar>();
        // Attack and Hit are set by these calls, and both read 0 again by 1.02 s.
        mage.CastSpell();
        mage.Hit(2);
        Assert.Equal(2, mage.anim.GetInteger("Hit"));
        Run(1.02f);
        Assert.Equal(0, mage.anim.GetInteger("Attack") + mage.anim.GetInteger("Hit"));

        MageAvatar civ = Go("civ", typeof(Animator)).AddComponent<MageAvatar>();
        civ.civilian = true;
        // Counts the Idle sets on the civilian's animator: one after the first frame, two by 4.9 s
        // and at least three by 12.1 s.
        System.Func<int> idles = () => civ.anim.Calls.Count(c => c.StartsWith("SetInteger:Idle"));
        Host.Frame();
        Assert.Equal(1, idles());
        Run(4.9f);
        Assert.Equal(2, idles());   // the play and its reset
        Run(7.2f);
        Assert.True(idles() >= 3);
    }

    [Fact]
    public void HudShowsDamageAndReplaysItsTweensFromTheStart()
    {
        GameObject go = Go("hud");
        go.transform.position = new Vector3(1, 2, 0);
        HudComponent hud = Add<HudComponent>(go);
        TweenScale tw = go.AddComponent<TweenScale>();
        hud.tweeners = new UITweener[] { tw };
        hud.negativColor = new Color32(255, 0, 0, 255);
        // A positive value shows the object with the number in negativColor.
        hud.ShowNegativ(15);
        Assert.True(go.activeSelf);
        Assert.Equal(("15", (Color)hud.negativColor), (hud.hudText.text, hud.hudText.color));
        tw.tweenFactor = 0.5f;
        tw.enabled = false;
        go.transform.position = Vector3.zero;
        // A negative value hides the object and keeps the old text. The object returns to (1,2,0),
        // its position before the first show, and each tweener is re-enabled at factor 0.
        hud.ShowNegativ(-3);
        Assert.Equal((false, "15", new Vector3(1, 2, 0), true, 0f), (go.activeSelf, hud.hudText.text, go.transform.position, tw.enabled, tw.tweenFactor));
    }

    [Fact]
    public void TheBookKeepsItsStatesWrapsPagesAndPlaysTheSchoolsFx()
    {
        BookAnimatorManager book = Add<BookAnimatorManager>(Go("book", typeof(BoxCollider)));
        // Each event sets curState. The collider is enabled only in state 0, that is, after
        // CloseBook or CloseInventory.
        foreach (var (ev, state, open) in new[] { ("OpenBook", 1, false), ("CloseBook", 0, true), ("OpenInventory", 4, false),
            ("CloseInventory", 0, true), ("OpenBookPage", 2, false), ("CloseBookPage", 1, false) })
        {
            book.SendMessage(ev);
            Assert.Equal((state, open), (book.curState, book.collide.enabled));
        }
        // The results depend on both the argument and the animator's spellbook value. NextState(1)
        // gives 2 before that value is set here and 1 once it is 3, and PrevState(2) gives 1 at 3
        // and 3 at 2.
        Assert.Equal((2, 3), (book.NextState(1), book.PrevState(1)));
        book.anim.SetInteger("spellbook", 3);
        Assert.Equal((1, 1), (book.NextState(1), book.PrevState(2)));
        book.anim.SetInteger("spellbook", 2);
        Assert.Equal((1, 3), (book.NextState(2), book.PrevState(2)));

        // Each school plays its own upgrade clip on bookFX.
        foreach (var (s, clip) in new[] { (School.fire, "fire_upgrade_fx"), (School.frost, "ice_upgrade_fx"), (School.arcane, "arcane_upgrade_fx") })
        {
            book.PlayFX(s);
            Assert.Equal("Play:" + clip, book.bookFX.Calls.Last());
        }
    }

    [Fact]
    public void TheBookSheetsRenderTextureIsSizedByTheScreenAndRemovesItsObject()
    {
        RenderTextureTest Make()
        {
            GameObject go = Go("rt");
            // The object stays inactive while the component is added, so the test's 1-by-1 texture
            // is already in place when the component wakes on activation.
            go.SetActive(false);
            RenderTextureTest rt = go.AddComponent<RenderTextureTest>();
            rt.rendTex = new RenderTexture(1, 1, 24);
            go.SetActive(true);
            return rt;
        }
        Screen.SetSize(2560, 1440);
        RenderTextureTest t = Make();
        // At 2560 by 1440 the texture becomes 2932 by 2048. Halving the screen halves both sides,
        // giving 1466 by 1024.
        Assert.Equal((2932, 2048), (t.rendTex.width, t.rendTex.height));
        Screen.SetSize(1280, 720);
        Assert.Equal((1466, 1024), ((t = Make()).rendTex.width, t.rendTex.height));
        // One frame later the component's object is gone.
        Host.Frame();
        Assert.True(t == null);
    }
}
