// Battles: the online duel driven by the server's battle messages, and the offline duel against the bot.
using System.Collections.Generic;
using System.Linq;
using LogServer;
using Sfs2X;
using Sfs2X.Entities.Data;
using UnityEngine;
using Xunit;

/// <summary>
/// Every test signs in through the fake game server and feeds the battle the messages the server
/// would send (BattleState, SpellCast, BattleEnd and the like). It moves time on with Frames or
/// with Run, which takes seconds, and then reads the GUI, the avatars' animator call logs and the
/// messages the client sent back.
/// </summary>
public class BattleTests : GameTest
{
    /// <summary>
    /// One combatant as the BattleState message carries it. HP_max is always 80, so hp 40 gives the
    /// half-full HP slider and the "40/80" text checked in the HUD test. A null effect list is
    /// written as an empty array rather than left out.
    /// </summary>
    static SFSObject Side(string name, int gender, int hp, int[] spells, int[] dots = null, int[] buffs = null, int[] debuffs = null, int shield = 0, int shieldDur = 0)
    {
        SFSObject o = Obj("name", name, "gender", gender, "HP_cur", hp, "HP_max", 80, "shieldID", shield, "shieldDuration", shieldDur);
        o.PutIntArray("spells", spells);
        o.PutIntArray("dotList", dots ?? new int[0]);
        o.PutIntArray("buffList", buffs ?? new int[0]);
        o.PutIntArray("deBuffList", debuffs ?? new int[0]);
        return o;
    }

    /// <summary>
    /// In these tests matchstate 0 is the deck choice, 1 the start, 2 the fight and 3 the finish,
    /// and curturn 1 is the player's turn and 2 the enemy's. The default enemy holds three spells,
    /// which is the "3" shown as the enemy card count.
    /// </summary>
    static SFSObject State(int matchState, int turn, SFSObject player = null) => Obj("player", player ?? Side("Merlin", 1, 80, new[] { 1 }),
        "enemy", Side("Morgana", 0, 80, new[] { 1, 1, 1 }), "scene", Obj("matchstate", matchState, "curturn", turn));

    // Sign-in (spells: a shield, a dot, a buff, a debuff), the server's battle state, the game room join.
    static void EnterBattle(SFSObject state = null, string room = "PvP_3")
    {
        // Each tuple is id, icon, school and effect type. The icon also serves as the spell's
        // name, and the effect objects the tests later find are named after it, for example
        // InnerFire_dot(Clone) and FireShield(Clone).
        SFSObject data = PlayerData();
        foreach (var (id, icon, school, effect) in new[] { (10, "FireShield", 1, 7), (11, "BurningIce", 2, 2), (14, "InnerFire", 3, 5), (15, "MentalWeakness", 3, 6) })
            data.GetSFSArray("spellList").AddSFSObject(Obj("id", id, "lvl", 1, "name", icon, "iconName", icon, "description", "", "school", school, "effect_type", effect));
        LoginPlayer(data: data);
        // No further state is sent after entering, so whatever a test reads right after
        // EnterBattle comes from this message.
        GameServer.SendExtension("BattleState", state ?? State(2, 1));
        GameServer.JoinRoom(room, true);
        // Waits until the battle scene has loaded; the three extra frames let it set itself up
        // before the test reads anything.
        Assert.True(Until(() => Application.loadedLevelName == Scenes.Battle));
        Frames(3);
    }

    static BattleGUIManager Gui => BattleGUIManager.inst;
    /// <summary>
    /// Each side's avatar sits under BattleManager's playerGo or enemyGo. Anim gives that avatar's
    /// animator call log, whose entries look like "SetInteger:Attack,1".
    /// </summary>
    static BattlePlayerManager Bpm(bool enemy) => (enemy ? BattleManager.inst.enemyGo : BattleManager.inst.playerGo).GetComponentInChildren<BattlePlayerManager>();
    static List<string> Anim(bool enemy) => Bpm(enemy).GetComponent<Animator>().Calls;
    /// <summary>
    /// Child names in child order, used to see which effect prefabs were attached to a hand or a
    /// body.
    /// </summary>
    static string[] Names(Transform t) => Enumerable.Range(0, t.childCount).Select(i => t.GetChild(i).name).ToArray();
    static string[] Icons(UIGrid g) => g.GetComponentsInChildren<UISprite>().Select(x => x.spriteName).ToArray();
    static CardTemplate[] Hand => Gui.playerDeck.GetComponentsInChildren<CardTemplate>();

    /// <summary>
    /// Caster 2 is the enemy and 1 the player: in the damage test Cast(2, 1, 12) makes the enemy
    /// attack and the player's HUD show 12. The value is the number the hit side's HUD shows.
    /// </summary>
    static void Cast(int caster, int spellId, int value = 0)
    {
        GameServer.SendExtension("SpellCast", Obj("caster", caster, "spellId", spellId, "lvl", 1, "value", value));
        Frames(2);
    }

    // The caster's clip event "Fire", then the bullet's flight.
    static void Fire(bool enemy)
    {
        // In the damage test the bullet is still flying 0.5 s after Fire and is gone by 1.1 s, so
        // 1.1 s covers the flight and the landing.
        Bpm(enemy).AnimEvent("Fire");
        Run(1.1f);
    }

    [Theory]
    [InlineData("PvP_3")]
    [InlineData("SB_1")]
    [InlineData("QB_2")]
    public void JoiningTheGameRoomLoadsTheBattle(string room)
    {
        UdpLogServer logs = UdpLogServer.Shared;
        logs.Clear();
        EnterBattle(null, room);
        string[] parts = room.Split('_');
        // The room name is logged split at the underscore, so "SB_1" must appear as c "SB" and v
        // "1" in a Room entry within 3000 ms.
        Assert.NotNull(logs.WaitFor(m => m.Contains("\"tp\":\"Room\",\"c\":\"" + parts[0] + "\",\"v\":\"" + parts[1] + "\""), 3000));
        BattlePlayerManager p = Bpm(false), e = Bpm(true);
        // Gender 1 (Merlin) gives the male1 avatar and gender 0 (Morgana) the female1 avatar, and
        // each avatar targets the other.
        Assert.Equal(new[] { "male1(Clone)", "female1(Clone)" }, new[] { p.name, e.name });
        Assert.Same(e, p.target);
        Assert.Same(p, e.target);
        Assert.Equal(1, GameServer.LastExtension("ClientLoadLevel").Params.GetInt("level"));
        Assert.Equal(room, GameServer.LastExtension("ClientLoadLevel").Room.Name);
        // The enemy's greeting is not set on entry but is set within half a second.
        Assert.DoesNotContain("SetInteger:Salutation,1", Anim(true));
        Run(0.5f);
        Assert.Contains("SetInteger:Salutation,1", Anim(true));
    }

    [Fact]
    public void DeckChoiceShowsTheDecksAndSendsTheChosenOne()
    {
        EnterBattle(State(0, 0));
        Assert.False(Gui.bDecksGo.activeSelf);
        // The grid holds five deck slots. ChooseDeck fills them from the first, so two decks show
        // slots 0 and 1 and leave slot 2 hidden.
        Assert.Equal(5, Gui.BDGrid.transform.childCount);
        GameServer.SendExtension("ChooseDeck", Obj("decks", Arr(Obj("id", 4, "availibleSpells", 7), Obj("id", 2, "availibleSpells", 3))));
        Frames(2);
        Assert.True(Gui.bDecksGo.activeSelf);
        BattleDeck slot = Gui.bDecks[0];
        // Deck id 4 picks the sprite deck_on_paper_4, and availibleSpells 7 becomes "7 spells".
        Assert.Equal(new[] { "deck_on_paper_4", "7 spells" }, new[] { slot.deckSprite.spriteName, slot.spells.text });
        Assert.Equal(new[] { true, false }, new[] { Gui.bDecks[1].gameObject.activeSelf, Gui.bDecks[2].gameObject.activeSelf });
        slot.gameObject.SendMessage("OnClick");
        Assert.Equal(4, GameServer.LastExtension("TryChooseDeck").Params.GetInt("id"));
        Assert.Equal("PvP_3", GameServer.LastExtension("TryChooseDeck").Room.Name);
        // Moving on to matchstate 1 closes the deck choice.
        GameServer.SendExtension("BattleState", State(1, 1));
        Frames(2);
        Assert.False(slot.gameObject.activeInHierarchy);
    }

    [Fact]
    public void HudShowsBothSidesAndCountsTheTurnDown()
    {
        EnterBattle(State(2, 1, Side("Merlin", 1, 40, new[] { 1, 14 }, shield: 10, shieldDur: 3)));
        // The shield's duration, 3, follows the HP inside a coloured tag. The turn timer starts at
        // 29 on the player's turn.
        Assert.Equal(new[] { "Merlin", "Morgana", "40/80[00d0ff]+3[-]\u0003", "80/80", "3", "29", "Your turn!" }, new[] { Gui.playerName.text,
            Gui.enemyName.text, Gui.playerHPtxt.text, Gui.enemyHPTxt.text, Gui.enemycardsCount.text, Gui.turnTimer.text, Gui.TurnTxt.text });
        Assert.Equal(0.5f, Gui.playerHP.value);
        Run(2);
        Assert.Equal(new[] { "27", "" }, new[] { Gui.turnTimer.text, Gui.TurnTxt.text });
        Run(16);
        Assert.Equal("11", Gui.turnTimer.text);
        Assert.NotEqual(Color.red, Gui.turnTimer.color);
        // The timer drops one per second and turns red at 10, not before: after 2 + 16 = 18 s it
        // reads 11 in its normal colour, and after 19 s it reads 10 in red.
        Run(1);
        Assert.Equal("10", Gui.turnTimer.text);
        Assert.Equal(Color.red, Gui.turnTimer.color);

        GameServer.SendExtension("BattleState", State(2, 2, Side("Merlin", 1, 40, new[] { 1, 14 }, new[] { 11 }, new[] { 14 }, new[] { 15 }, 10, 3)));
        Frames(2);
        // On the enemy's turn the timer reads "wait" instead of a number.
        Assert.Equal("wait", Gui.turnTimer.text);
        Assert.Equal(2, Hand.Length);
        // The icons run buffs, debuffs, dots, then the shield, each named as the spell's icon plus
        // _tiny.
        Assert.Equal(new[] { "InnerFire_tiny", "MentalWeakness_tiny", "BurningIce_tiny", "FireShield_tiny" }, Icons(Gui.playerBuffList));
        // Effects left out of a new state leave the list, while the hand keeps its two cards
        // across states.
        GameServer.SendExtension("BattleState", State(2, 2, Side("Merlin", 1, 40, new[] { 1, 14 }, buffs: new[] { 14 })));
        Frames(2);
        Assert.Equal(new[] { "InnerFire_tiny" }, Icons(Gui.playerBuffList));
        Assert.Equal(2, Hand.Length);
    }

    [Fact]
    public void HandIsBuiltWhenTheDeckFirstArrives()
    {
        // With no spells the hand is empty. The first state that carries spells builds the hand in
        // the order of the spell ids, and id 1, which EnterBattle does not add, shows as Fireball.
        EnterBattle(State(0, 0, Side("Merlin", 1, 80, new int[0])));
        Assert.Empty(Hand);
        GameServer.SendExtension("BattleState", State(1, 1, Side("Merlin", 1, 80, new[] { 1, 14, 15 })));
        Frames(2);
        Assert.Equal(new[] { "Fireball", "InnerFire", "MentalWeakness" }, Hand.Select(c => c.Spell.iconName).ToArray());
    }

    [Fact]
    public void MatchBannerHidesTwoSecondsIntoTheStartAndTheWidgetsAtTheFinish()
    {
        EnterBattle(State(1, 1));
        Assert.True(Gui.matchTxt.enabled);
        // The banner is still on at 1.8 s and off by 2.1 s.
        Run(1.8f);
        Assert.True(Gui.matchTxt.enabled);
        Run(0.3f);
        Assert.False(Gui.matchTxt.enabled);
        Assert.All(Gui.battleui, w => Assert.True(w.activeSelf));
        // Matchstate 3 deactivates every battleui widget.
        GameServer.SendExtension("BattleState", State(3, 1));
        Frames(2);
        Assert.All(Gui.battleui, w => Assert.False(w.activeSelf));
    }

    [Fact]
    public void DraggingAMiniCardCastsItOnlyInThePlayersTurnWithOneFinger()
    {
        EnterBattle(State(2, 1, Side("Merlin", 1, 80, new[] { 1, 14 })));
        CardTemplate card = Hand[0];
        GameObject press = card.transform.Find("press").gameObject;   // NGUI presses the card's press part
        // Pressing shows the card's tooltip and releasing hides it, without casting anything.
        press.SendMessage("OnPress", true);
        Assert.True(card.ToolTip.activeSelf);
        press.SendMessage("OnPress", false);
        Assert.False(card.ToolTip.activeSelf);
        // A drag with two touches sends nothing; once the count is set back to zero, the same drag
        // casts.
        Input.SetTouchCount(2);
        card.swipeComp.OnDragStart();
        card.swipeComp.OnDragEnd();
        Assert.Null(GameServer.LastExtension("ActivateSpell"));
        Input.SetTouchCount(0);

        card.swipeComp.OnDragStart();
        card.swipeComp.OnDragEnd();
        Frames(2);
        // The cast sends ActivateSpell with the card's spell id and sets the turn to none. The one
        // card left in hand can then no longer be cast, so only one ActivateSpell goes out.
        Assert.Equal(1, GameServer.LastExtension("ActivateSpell").Params.GetInt("id"));
        Assert.Equal(targetEnum.none, staticManager.BattleScene.curTurn);
        CardTemplate other = Hand.Single();
        other.swipeComp.OnDragStart();
        other.swipeComp.OnDragEnd();
        Assert.Single(GameServer.Extensions("ActivateSpell"));
    }

    [Fact]
    public void DamageSpellFliesAtTheTargetAndShowsOnItsHud()
    {
        EnterBattle();
        Cast(2, 1, 12);
        BattlePlayerManager enemy = Bpm(true), player = Bpm(false);
        // The enemy's cast starts its attack animation, puts a Fire_cast_hand effect in each hand
        // and puts a Fire_cast effect on its body.
        Assert.Contains("SetInteger:Attack,1", Anim(true));
        Assert.Equal(new[] { "Fire_cast_hand(Clone)", "Fire_cast_hand(Clone)" }, Names(enemy.HandLeft).Concat(Names(enemy.HandRight)));
        Assert.Contains("Fire_cast(Clone)", Names(enemy.transform));

        enemy.AnimEvent("Fire");
        GameObject bullet = GameObject.Find("Fireball_bullet(Clone)");
        Assert.NotNull(bullet);
        Run(0.5f);
        // ActivateSpellEnd goes out only when the bullet lands, between 0.5 s and 1.1 s after
        // Fire. At that point the target's HUD shows the value and its Hit animation runs.
        Assert.Null(GameServer.LastExtension("ActivateSpellEnd"));
        Run(0.6f);
        Assert.True(bullet == null);
        Assert.True(Gui.playerHud.gameObject.activeSelf && Gui.playerHud.hudText.text == "12");
        Assert.Contains("SetInteger:Hit,1", Anim(false));
        Assert.NotNull(GameServer.LastExtension("ActivateSpellEnd"));
        // A plain damage spell leaves no dot on its target.
        Assert.Empty(player.dots);
    }

    [Fact]
    public void EffectsGoOnTheirSideAndOffWhenTheServerDropsThem()
    {
        EnterBattle();
        BattlePlayerManager enemy = Bpm(true), player = Bpm(false);
        // The player's shield attaches at once, and ActivateSpellEnd is already sent without any
        // Fire event.
        Cast(1, 10);
        Assert.Equal("FireShield(Clone)", player.shieldSpellGo.name);
        Assert.Single(GameServer.Extensions("ActivateSpellEnd"));
        // An enemy InnerFire lands in the player's buffs and not the enemy's. Casting it again
        // replaces the object under id 14, and the first object is destroyed during the later
        // frames.
        Cast(2, 14);
        GameObject first = player.buffs[14];
        Cast(2, 14);
        Assert.Equal("InnerFire_dot(Clone)", player.buffs[14].name);
        Assert.Empty(enemy.buffs);
        Cast(2, 11, 4);
        // Each "Dot" event on the enemy replaces its dot object for id 11 with a new one. After
        // Fire the dot sits on the player, and the HUD shows the cast's value, 4.
        enemy.AnimEvent("Dot");
        GameObject dot = enemy.dots[11];
        enemy.AnimEvent("Dot");
        Frames(1);
        Assert.True(dot == null && enemy.dots[11] != null);
        Fire(true);
        Cast(2, 15);
        Fire(true);
        Assert.True(first == null);
        Assert.Equal("BurningIce_dot(Clone)", player.dots[11].name);
        Assert.Equal("MentalWeakness_dot(Clone)", player.debuffs[15].name);
        Assert.Equal("4", Gui.playerHud.hudText.text);

        // The shield id is still 10 but its duration is 0, and the debuff list is empty. After 1.1
        // s the shield and the debuff are gone, while the listed dot and buff stay.
        GameServer.SendExtension("BattleState", State(2, 1, Side("Merlin", 1, 80, new[] { 1 }, new[] { 11 }, new[] { 14 }, null, 10, 0)));
        Run(1.1f);
        Assert.True(player.debuffs[15] == null && player.shieldSpellGo == null);
        Assert.True(player.dots[11] != null && player.buffs[14] != null);
    }

    [Fact]
    public void EnemyCastsStackInTheSpellColumnOldestOut()
    {
        EnterBattle();
        // Four enemy casts are followed by one player cast. The column keeps the last three enemy
        // spells, oldest first, so InnerFire drops out and the player's BurningIce never appears.
        foreach (int id in new[] { 14, 10, 15, 1 }) Cast(2, id);
        Cast(1, 11);
        string[] shown = EnemySpellToolTip.i.GetComponentsInChildren<CardTemplate>().Select(c => c.Spell.iconName).ToArray();
        Assert.Equal(new[] { "FireShield", "MentalWeakness", "Fireball" }, shown);
    }

    [Fact]
    public void CoinPlaysTheStartersClipOnceThenFadesAndHides()
    {
        EnterBattle(State(0, 0));
        // Curturn 2, the enemy starting, selects the clip coin2, and the repeated state does not
        // play it a second time.
        GameServer.SendExtension("BattleState", State(1, 2));
        GameServer.SendExtension("BattleState", State(1, 2));
        Frames(2);
        CoinSys coin = Object.FindObjectOfType<CoinSys>();
        Assert.Equal(new[] { "Play:coin2" }, coin.a.Calls);
        // The coin is still shown at 3.9 s and hidden by 4.1 s.
        Run(3.9f);
        Assert.True(coin.g.activeSelf);
        Run(0.2f);
        Assert.False(coin.g.activeSelf);
    }

    [Fact]
    public void VictoryShowsTheRewardAndBackToMainReturnsToTheRoom()
    {
        EnterBattle();
        Cast(2, 14);
        // Loser 2 is the enemy. Res "fi:50" gives the fire school icon and 50, honor 5 and item 1
        // (amulet) are shown, and xp 0 hides the xp row.
        GameServer.SendExtension("BattleEnd", Obj("loser", 2, "reward", Obj("res", "fi:50", "xp", 0, "honor", 5, "item", 1)));
        Run(1.1f);
        Assert.Contains("SetInteger:Loser,1", Anim(true));
        // The end of the battle clears the player's InnerFire buff.
        Assert.True(Bpm(false).buffs[14] == null);
        winWindow win = Gui.winPopup.GetComponent<winWindow>();
        Assert.True(win.gameObject.activeSelf);
        Assert.Equal(new[] { "FireSchool_big", "50", "5", "amulet" }, new[] { win.res_icon.spriteName, win.res_value.text, win.honor_value.text, win.item.icon.spriteName });
        Assert.Equal(new[] { false, true, true }, new[] { win.xp_go.activeSelf, win.honor_go.activeSelf, win.item.gameObject.activeSelf });
        // Both the popup's button and BattleGUILogic's BackToMain send BackToMageRoom with level
        // 0. The room scene loads only after the server's join of MageRoom.
        win.BackToMain();
        Assert.Equal(0, GameServer.LastExtension("BackToMageRoom").Params.GetInt("level"));
        Object.FindObjectOfType<BattleGUILogic>().gameObject.SendMessage("BackToMain");
        Assert.Equal(0, GameServer.Extensions("BackToMageRoom")[1].Params.GetInt("level"));
        GameServer.JoinRoom("MageRoom", false);
        Assert.True(Until(() => Application.loadedLevelName == Scenes.Room));
    }

    [Fact]
    public void DefeatMakesThePlayerKneelAndShowsOnlyWhatWasWon()
    {
        EnterBattle();
        // Loser 1 is the player. "ar:7" gives the arcane icon and 7, and xp 20 shows its row. With
        // no honor key the honor row is hidden, and item 99 hides the item.
        GameServer.SendExtension("BattleEnd", Obj("loser", 1, "reward", Obj("res", "ar:7", "xp", 20, "item", 99)));
        Frames(2);
        Assert.Contains("SetInteger:Loser,1", Anim(false));
        Assert.DoesNotContain("SetInteger:Loser,1", Anim(true));
        winWindow win = Gui.winPopup.GetComponent<winWindow>();
        Assert.Equal(new[] { "ArcaneSchool_big", "7", "20" }, new[] { win.res_icon.spriteName, win.res_value.text, win.xp_value.text });
        Assert.Equal(new[] { true, false, false }, new[] { win.xp_go.activeSelf, win.honor_go.activeSelf, win.item.gameObject.activeSelf });
    }

    [Theory]
    [InlineData(AttackSpell.Fireball)]
    [InlineData(AttackSpell.InnerFire)]
    public void BotDuelCastsItsAttackSpellEveryEightSeconds(AttackSpell attack)
    {
        // The bot duel is loaded directly and runs without the server, so no request is sent.
        Application.SetGenuineForTests(true);
        Application.LoadLevel(Scenes.BotDuel);
        // The attack spell is set before the first frame runs.
        Object.FindObjectOfType<BotManager>().attackSpell = attack;
        Frames(1);
        Assert.Equal(MatchState.battle, staticManager.BattleScene.state);
        Assert.InRange(Gui.timer, 9.9f, 29f);
        Assert.Equal(new[] { "Hero", "Bot", "80/80", "80/80" }, new[] { Gui.playerName.text, Gui.enemyName.text, Gui.playerHPtxt.text, Gui.enemyHPTxt.text });
        Assert.Equal(new[] { "male1(Clone)", "female1(Clone)" }, new[] { Bpm(false).name, Bpm(true).name });
        Assert.Empty(GameServer.Requests);
        // The player's first attack comes between 7.9 s and 8.1 s, and another follows eight
        // seconds later.
        Run(7.9f);
        Assert.DoesNotContain("SetInteger:Attack,1", Anim(false));
        Run(0.2f);
        if (attack == AttackSpell.InnerFire)
        {
            // With InnerFire the attack shows up as a buff on the bot.
            Assert.Equal("InnerFire_dot(Clone)", Bpm(true).buffs[14].name);
            return;
        }
        Assert.Contains("SetInteger:Attack,1", Anim(false));
        Assert.Equal(new[] { "Fire_cast_hand(Clone)" }, Names(Bpm(false).HandLeft));
        // The step's damage is read from the battle manager and must be 10 to 99. It is the number
        // the bot's HUD shows once the bullet lands.
        int dmg = BattleManager.inst.lastPlayerStep.value;
        Assert.InRange(dmg, 10, 99);
        Fire(false);
        Assert.Equal(dmg + "", Gui.enemyHud.hudText.text);
        Run(8);
        Assert.Equal(2, Anim(false).Count(c => c == "SetInteger:Attack,1"));
    }
}
