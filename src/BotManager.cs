/*
 * Drives a timed caster. On Awake it seeds staticManager's battle players and scene from inspector
 * values, starts the coin animation if a coin_sys object exists, and fills a spell table keyed by
 * id. Then Update casts the spell selected by attackSpell every attackcd seconds. The cast goes to
 * the side opposite turn through BattleManager's static entry points.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Inspector data for one side, copied into staticManager during Awake.
/// </summary>
[Serializable]
public class Bot
{
    public Gender gender;
    public string name;
    public int HP_max;
    public int HP_cur;
}

public class BotManager : MonoBehaviour
{

    public Bot player;
    public Bot enemy;
    public targetEnum turn;
    public AttackSpell attackSpell;

    private float curCD;
    public float attackcd = 8;
    /// <summary>
    /// Filled with ids 1 to 15 in Awake; the integer value of attackSpell picks the entry.
    /// </summary>
    Dictionary<int, spell> spellList = new Dictionary<int, spell>();

    void Awake()
    {
        // Awake runs before BattleManager.Start in the same scene, which is what lets SpawnBodys
        // read these genders.
        staticManager.BattlePlayer = new battlePlayer(player.name, (int)player.gender, player.HP_max, player.HP_cur);
        staticManager.BattleEnemy = new battlePlayer(enemy.name, (int)enemy.gender, enemy.HP_max, enemy.HP_cur);
        staticManager.BattleScene = new battleScene(MatchState.battle, turn);
        GameObject coinGo = GameObject.Find("coin_sys");
        CoinSys cs = coinGo != null ? coinGo.GetComponent<CoinSys>() : null;
        if (cs != null)
        {
            cs.StartAnim(0);
        }
        spellList.Add(1, new spell(1, 1, 1, "Fireball"));
        spellList.Add(2, new spell(2, 1, 2, "IceShards"));
        spellList.Add(3, new spell(3, 4, 1, "Explosion"));
        spellList.Add(4, new spell(4, 5, 3, "ColdMind"));
        spellList.Add(5, new spell(5, 5, 3, "ArcaneStrength"));
        spellList.Add(6, new spell(6, 6, 2, "Freeze"));
        spellList.Add(7, new spell(7, 7, 3, "EnergyShield"));
        spellList.Add(8, new spell(8, 4, 1, "FireArrow"));
        spellList.Add(9, new spell(9, 1, 1, "Meteor"));
        spellList.Add(10, new spell(10, 7, 1, "FireShield"));
        spellList.Add(11, new spell(11, 4, 2, "BurningIce"));
        spellList.Add(12, new spell(12, 4, 2, "Subzero"));
        spellList.Add(13, new spell(13, 7, 2, "IceShield"));
        spellList.Add(14, new spell(14, 5, 3, "InnerFire"));
        spellList.Add(15, new spell(15, 6, 3, "MentalWeakness"));

    }

    // Use this for initialization
    void Start()
    {
        // Random.Range with ints excludes the maximum, so the timer falls between 10 and 29.
        BattleGUIManager.inst.timer = UnityEngine.Random.Range(10, 30);
        curCD = attackcd;
    }

    // Update is called once per frame
    void Update()
    {
        curCD -= Time.deltaTime;
        // The cooldown resets whether or not attackSpell maps to a spell, so an unknown value
        // simply skips each round.
        if (curCD <= 0)
        {
            spell Spell = null;
            if (spellList.TryGetValue((int)attackSpell, out Spell))
            {
                CastSpell(Spell);
                curCD = attackcd;
            }
            curCD = attackcd;
        }
    }

    /// <summary>
    /// turn names the caster, so the target is the other side, and damage is a random int from 10
    /// to 99. Attack-type effects, plain dot included, go to PlayAttack. Everything else, buffs and
    /// shields alike, goes to PlayBaff.
    /// </summary>
    void CastSpell(spell Spell)
    {
        targetEnum target = targetEnum.none;
        if (turn == targetEnum.bot)
        {
            target = targetEnum.player;
        }
        else
            target = targetEnum.bot;
        int dmg = UnityEngine.Random.Range(10, 100);
        if (Spell.effect_type == effectType.direct_damage || Spell.effect_type == effectType.direct_dot || Spell.effect_type == effectType.dot
            || Spell.effect_type == effectType.spread_damage || Spell.effect_type == effectType.spread_dot
            || Spell.effect_type == effectType.debuff)
        {
            BattleManager.PlayAttack(target, Spell, dmg);
        }
        else
        {
            BattleManager.PlayBaff(target, Spell);
        }

    }

}
