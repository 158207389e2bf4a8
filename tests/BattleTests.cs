// Battles: the online duel driven by the server's battle messages, and the offline duel against the bot.
using System.Linq;
using LogServer;
using Sfs2X;
using Sfs2X.Entities.Data;
using UnityEngine;
using Xunit;

public class BattleTests : GameTest
{
    static SFSObject Side(string name, int gender, int hp, int hpMax, int[] spells, int[] dots = null, int[] buffs = null, int[] debuffs = null, int shield = 0, int shieldDur = 0)
    {
        SFSObject o = Obj("name", name, "gender", gender, "HP_cur", hp, "HP_max", hpMax, "shieldID", shield, "shieldDuration", shieldDur);
        o.PutIntArray("spells", spells);
        o.PutIntArray("dotList", dots ?? new int[0]);
        o.PutIntArray("buffList", buffs ?? new int[0]);
        o.PutIntArray("deBuffList", debuffs ?? new int[0]);
        return o;
    }

    static SFSObject State(int matchState, int turn, SFSObject player = null, SFSObject enemy = null) => Obj(
        "player", player ?? Side("Merlin", 1, 80, 80, new[] { 1 }), "enemy", enemy ?? Side("Morgana", 0, 80, 80, new[] { 1, 1, 1 }),
        "scene", Obj("matchstate", matchState, "curturn", turn));

    // The player signs in, the server sends the battle state, then joins the player to the game room.
    static void EnterBattle(string room = "PvP_3", SFSObject state = null)
    {
        SFSObject data = PlayerData();
        ISFSArray list = data.GetSFSArray("spellList");
        foreach (var (id, icon, school, effect) in new[] { (10, "FireShield", 1, 7), (11, "BurningIce", 2, 2), (14, "InnerFire", 3, 5), (15, "MentalWeakness", 3, 6) })
            list.AddSFSObject(Obj("id", id, "lvl", 1, "name", icon, "iconName", icon, "description", "", "school", school, "effect_type", effect, "cost_grade", "fire:1"));
        LoginPlayer(data: data);
        GameServer.SendExtension("BattleState", state ?? State(2, 1));
        GameServer.JoinRoom(room, true);
        Assert.True(Until(() => Application.loadedLevelName == Scenes.Battle));
        Frames(3);
    }

    public override void Dispose() { foreach (string l in Host.Log) if (l.Contains("Exception")) System.Console.WriteLine("LOG " + l.Replace("\n", " ## ")); }

    [Theory]
    [InlineData("PvP_3")]
    [InlineData("SB_1")]
    [InlineData("QB_2")]
    public void JoiningTheGameRoomLoadsTheBattle(string room)
    {
        UdpLogServer logs = UdpLogServer.Shared;
        logs.Clear();
        EnterBattle(room, State(2, 1, Side("Merlin", 1, 80, 80, new[] { 1 }), Side("Morgana", 0, 80, 80, new[] { 1 })));
        string[] parts = room.Split('_');
        Assert.NotNull(logs.WaitFor(m => m.Contains("\"tp\":\"Room\"") && m.Contains("\"c\":\"" + parts[0] + "\"") && m.Contains("\"v\":\"" + parts[1] + "\""), 3000));
        BattleManager bm = BattleManager.inst;
        Transform p = bm.playerGo.transform.GetChild(0), e = bm.enemyGo.transform.GetChild(0);
        Assert.Equal(new[] { "male1(Clone)", "female1(Clone)" }, new[] { p.name, e.name });
        Assert.Same(e.GetComponent<BattlePlayerManager>(), p.GetComponent<BattlePlayerManager>().target);
        Assert.Same(p.GetComponent<BattlePlayerManager>(), e.GetComponent<BattlePlayerManager>().target);
        Assert.Equal(1, GameServer.LastExtension("ClientLoadLevel").Params.GetInt("level"));
        Assert.Equal(room, GameServer.LastExtension("ClientLoadLevel").Room.Name);
        Assert.DoesNotContain("SetInteger:Salutation,1", e.GetComponent<Animator>().Calls);
        Run(0.5f);
        Assert.Contains("SetInteger:Salutation,1", e.GetComponent<Animator>().Calls);
    }

    static BattleGUIManager Gui => BattleGUIManager.inst;
    static BattlePlayerManager Bpm(bool enemy) => (enemy ? BattleManager.inst.enemyGo : BattleManager.inst.playerGo).GetComponentInChildren<BattlePlayerManager>();
    static System.Collections.Generic.List<string> Anim(bool enemy) => Bpm(enemy).GetComponent<Animator>().Calls;
    static string[] Names(Transform t) => Enumerable.Range(0, t.childCount).Select(i => t.GetChild(i)).Where(c => c.gameObject.activeSelf).Select(c => c.name).ToArray();

    static void Cast(int caster, int spellId, int value = 0)
    {
        GameServer.SendExtension("SpellCast", Obj("caster", caster, "spellId", spellId, "lvl", 1, "value", value));
        Frames(2);
    }

    [Fact]
    public void DeckChoiceShowsTheDecksAndSendsTheChosenOne()
    {
        EnterBattle(state: State(0, 0));
        GameServer.SendExtension("ChooseDeck", Obj("decks", Arr(Obj("id", 4, "availibleSpells", 7), Obj("id", 2, "availibleSpells", 3))));
        Frames(2);
        Assert.True(Gui.bDecksGo.activeSelf);
        BattleDeck slot = Gui.bDecks[0];
        Assert.Equal("deck_on_paper_4", slot.deckSprite.spriteName);
        Assert.Equal("7 spells", slot.spells.text);
        Assert.True(Gui.bDecks[1].gameObject.activeSelf);
        Assert.False(Gui.bDecks[2].gameObject.activeSelf);
        slot.gameObject.SendMessage("OnClick");
        Assert.Equal(4, GameServer.LastExtension("TryChooseDeck").Params.GetInt("id"));
        Assert.Equal("PvP_3", GameServer.LastExtension("TryChooseDeck").Room.Name);
    }

    [Fact]
    public void HudShowsBothSidesAndCountsTheTurnDown()
    {
        EnterBattle(state: State(2, 1, Side("Merlin", 1, 40, 80, new[] { 1, 14 }, shield: 10, shieldDur: 3)));
        Assert.Equal(new[] { "Merlin", "Morgana", "40/80[00d0ff]+3[-]\u0003", "80/80", "3" },
            new[] { Gui.playerName.text, Gui.enemyName.text, Gui.playerHPtxt.text, Gui.enemyHPTxt.text, Gui.enemycardsCount.text });
        Assert.Equal(0.5f, Gui.playerHP.value);
        Assert.Equal("29", Gui.turnTimer.text);
        Assert.Equal("Your turn!", Gui.TurnTxt.text);
        Run(2);
        Assert.Equal("27", Gui.turnTimer.text);
        Assert.Equal("", Gui.TurnTxt.text);
        Run(16);
        Assert.Equal("11", Gui.turnTimer.text);
        Assert.NotEqual(Color.red, Gui.turnTimer.color);
        Run(1);
        Assert.Equal("10", Gui.turnTimer.text);
        Assert.Equal(Color.red, Gui.turnTimer.color);

        GameServer.SendExtension("BattleState", State(2, 2, Side("Merlin", 1, 40, 80, new[] { 1, 14 }, new[] { 11 }, new[] { 14 }, new[] { 15 }, 10, 3)));
        Frames(2);
        Assert.Equal("wait", Gui.turnTimer.text);
        Assert.Equal(2, Gui.playerDeck.transform.childCount);
        Assert.Equal(new[] { "InnerFire_tiny", "MentalWeakness_tiny", "BurningIce_tiny", "FireShield_tiny" },
            Gui.playerBuffList.GetComponentsInChildren<UISprite>().Select(x => x.spriteName).ToArray());
        GameServer.SendExtension("BattleState", State(2, 2, Side("Merlin", 1, 40, 80, new[] { 1, 14 }, buffs: new[] { 14 })));
        Frames(2);
        Assert.Equal(new[] { "InnerFire_tiny" }, Gui.playerBuffList.GetComponentsInChildren<UISprite>().Select(x => x.spriteName).ToArray());
    }

    [Fact]
    public void MatchBannerHidesTwoSecondsIntoTheStartAndTheWidgetsAtTheFinish()
    {
        EnterBattle(state: State(1, 1));
        Assert.True(Gui.matchTxt.enabled);
        Run(1.8f);
        Assert.True(Gui.matchTxt.enabled);
        Run(0.3f);
        Assert.False(Gui.matchTxt.enabled);
        Assert.All(Gui.battleui, w => Assert.True(w.activeSelf));
        GameServer.SendExtension("BattleState", State(3, 1));
        Frames(2);
        Assert.All(Gui.battleui, w => Assert.False(w.activeSelf));
    }

    [Fact]
    public void DraggingAMiniCardCastsItOnlyInThePlayersTurn()
    {
        EnterBattle(state: State(2, 1, Side("Merlin", 1, 80, 80, new[] { 1, 14 })));
        CardTemplate card = Gui.playerDeck.GetComponentsInChildren<CardTemplate>()[0];
        card.gameObject.SendMessage("OnPress", true);
        Assert.True(card.ToolTip.activeSelf);
        card.gameObject.SendMessage("OnPress", false);
        Assert.False(card.ToolTip.activeSelf);

        card.swipeComp.OnDragStart();
        card.swipeComp.OnDragEnd();
        Frames(1);
        Assert.Equal(card.Spell.id, GameServer.LastExtension("ActivateSpell").Params.GetInt("id"));
        Assert.Equal(targetEnum.none, staticManager.BattleScene.curTurn);
        Assert.Equal(1, Gui.playerDeck.transform.childCount);
        CardTemplate other = Gui.playerDeck.GetComponentsInChildren<CardTemplate>()[0];
        Frames(1);
        other.swipeComp.OnDragStart();
        other.swipeComp.OnDragEnd();
        Frames(1);
        Assert.Single(GameServer.Extensions("ActivateSpell"));
        Assert.Equal(1, Gui.playerDeck.transform.childCount);
    }

    [Fact]
    public void DamageSpellFliesAtTheTargetAndShowsOnItsHud()
    {
        EnterBattle();
        Cast(2, 1, 12);
        BattlePlayerManager enemy = Bpm(true), player = Bpm(false);
        Assert.Contains("SetInteger:Attack,1", Anim(true));
        Assert.Equal(new[] { "Fire_cast_hand(Clone)" }, Names(enemy.HandLeft));
        Assert.Equal(new[] { "Fire_cast_hand(Clone)" }, Names(enemy.HandRight));
        Assert.Contains("Fire_cast(Clone)", Names(enemy.transform));
        Assert.Equal("Fireball", EnemySpellToolTip.i.GetComponentInChildren<CardTemplate>().Spell.iconName);

        enemy.AnimEvent("Fire");
        GameObject bullet = GameObject.Find("Fireball_bullet(Clone)");
        Assert.NotNull(bullet);
        Run(0.5f);
        Assert.Null(GameServer.LastExtension("ActivateSpellEnd"));
        Assert.False(Gui.playerHud.gameObject.activeSelf && Gui.playerHud.hudText.text == "12");
        Run(0.6f);
        Assert.True(bullet == null);
        Assert.True(Gui.playerHud.gameObject.activeSelf);
        Assert.Equal("12", Gui.playerHud.hudText.text);
        Assert.Contains("SetInteger:Hit,1", Anim(false));
        Assert.NotNull(GameServer.LastExtension("ActivateSpellEnd"));
        Assert.Empty(player.dots);
    }

    [Fact]
    public void EffectsGoOnTheirSideAndOffWhenTheServerDropsThem()
    {
        EnterBattle();
        BattlePlayerManager enemy = Bpm(true), player = Bpm(false);
        Cast(1, 10);
        Assert.Equal("FireShield(Clone)", player.shieldSpellGo.name);
        Assert.Single(GameServer.Extensions("ActivateSpellEnd"));
        Cast(2, 14);
        Assert.Equal("InnerFire_dot(Clone)", player.buffs[14].name);
        Assert.Empty(enemy.buffs);
        foreach (int id in new[] { 11, 15 })
        {
            Cast(2, id, 4);
            enemy.AnimEvent("Fire");
            Run(1.1f);
        }
        Assert.Equal("BurningIce_dot(Clone)", player.dots[11].name);
        Assert.Equal("MentalWeakness_dot(Clone)", player.debuffs[15].name);

        GameServer.SendExtension("BattleState", State(2, 1, Side("Merlin", 1, 80, 80, new[] { 1 }, new[] { 11 }, new[] { 14 }, new int[0], 10, 0)));
        Run(1.1f);
        Assert.True(player.debuffs[15] == null);
        Assert.True(player.shieldSpellGo == null);
        Assert.NotNull(player.dots[11]);
        Assert.NotNull(player.buffs[14]);
    }

    [Fact]
    public void EnemyCastsStackInTheSpellColumnOldestOut()
    {
        EnterBattle();
        foreach (int id in new[] { 1, 14, 10, 15 }) Cast(2, id);
        string[] shown = EnemySpellToolTip.i.GetComponentsInChildren<CardTemplate>().Select(c => c.Spell.iconName).ToArray();
        Assert.InRange(shown.Length, 1, 3);
        Assert.DoesNotContain("Fireball", shown);
        Assert.Equal("MentalWeakness", shown.Last());
    }

    [Fact]
    public void CoinPlaysTheStartersClipThenFadesAndHides()
    {
        EnterBattle(state: State(0, 0));
        GameServer.SendExtension("BattleState", State(1, 2));
        Frames(2);
        CoinSys coin = Object.FindObjectOfType<CoinSys>();
        Assert.Equal(new[] { "Play:coin2" }, coin.a.Calls);
        Run(3.9f);
        Assert.True(coin.g.activeSelf);
        Run(0.2f);
        Assert.False(coin.g.activeSelf);
    }

    [Fact]
    public void BattleEndShowsTheRewardAndBackToMainReturnsToTheRoom()
    {
        EnterBattle();
        Cast(1, 10);
        GameServer.SendExtension("BattleEnd", Obj("loser", 2, "reward", Obj("res", "fi:50", "xp", 0, "honor", 5, "item", 1)));
        Frames(2);
        Assert.Contains("SetInteger:Loser,1", Anim(false));
        winWindow win = Gui.winPopup.GetComponent<winWindow>();
        Assert.True(win.gameObject.activeSelf);
        Assert.Equal("FireSchool_big", win.res_icon.spriteName);
        Assert.Equal("50", win.res_value.text);
        Assert.False(win.xp_go.activeSelf);
        Assert.Equal("5", win.honor_value.text);
        Assert.Equal("amulet_mini", win.item.icon.spriteName);
        Assert.True(win.item.gameObject.activeSelf);
        win.BackToMain();
        Assert.Equal(0, GameServer.LastExtension("BackToMageRoom").Params.GetInt("level"));
        Object.FindObjectOfType<BattleGUILogic>().gameObject.SendMessage("BackToMain");
        Assert.Equal(2, GameServer.Extensions("BackToMageRoom").Count);
        GameServer.JoinRoom("MageRoom", false);
        Assert.True(Until(() => Application.loadedLevelName == Scenes.Room));
    }

    [Theory]
    [InlineData(AttackSpell.Fireball)]
    [InlineData(AttackSpell.InnerFire)]
    public void BotDuelCastsItsAttackSpellEveryEightSeconds(AttackSpell attack)
    {
        Application.SetGenuineForTests(true);
        Scenes.BuildBotDuel();
        Object.FindObjectOfType<BotManager>().attackSpell = attack;
        Frames(1);
        Assert.Equal(MatchState.battle, staticManager.BattleScene.state);
        Assert.InRange(Gui.timer, 9.9f, 29f);
        Assert.Equal(new[] { "Hero", "Bot", "80/80" }, new[] { Gui.playerName.text, Gui.enemyName.text, Gui.enemyHPTxt.text });
        Assert.Equal("male1(Clone)", Bpm(false).name);
        Assert.Equal("female1(Clone)", Bpm(true).name);
        Run(7.9f);
        Assert.DoesNotContain("SetInteger:Attack,1", Anim(false));
        Run(0.2f);
        if (attack == AttackSpell.InnerFire)
        {
            Assert.Equal("InnerFire_dot(Clone)", Bpm(true).buffs[14].name);
            return;
        }
        Assert.Contains("SetInteger:Attack,1", Anim(false));
        Assert.Equal(new[] { "Fire_cast_hand(Clone)" }, Names(Bpm(false).HandLeft));
        int dmg = BattleManager.inst.lastPlayerStep.value;
        Assert.InRange(dmg, 10, 99);
        Bpm(false).AnimEvent("Fire");
        Run(1.1f);
        Assert.Equal(dmg + "", Gui.enemyHud.hudText.text);
        Run(8);
        Assert.Equal(2, Anim(false).Count(c => c == "SetInteger:Attack,1"));
    }
}
