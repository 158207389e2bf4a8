/*
 * Stages a two-mage duel. On Start it spawns a player and an enemy avatar under fixed anchor
 * objects and links their BattlePlayerManager components as each other's target. It reports the
 * level load only when a server connection exists. Static entry points, called from outside as
 * BotManager does, turn a cast into avatar animation and effect objects through the shared
 * singleton inst. They also record each side's last step so the hit side's Hit animation event can
 * show it on the HUD. UpdateEffectsGo prunes effects the battle state no longer lists, and
 * DestroyAllEffects clears them all.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Sfs2X.Entities.Data;

public class BattleManager : MonoBehaviour
{
    public GameObject playerGo;
    MageAvatar player;
    BattlePlayerManager playerBPM;
    public GameObject enemyGo;
    MageAvatar enemy;
    BattlePlayerManager enemyBPM;
    /// <summary>
    /// Written by PlayAttack and PlayShield. When the hit side's Hit animation event fires,
    /// lastPlayerStep is shown on the enemy HUD and lastEnemyStep on the player HUD.
    /// </summary>
    public DmgInfo lastEnemyStep;
    public DmgInfo lastPlayerStep;
    public Dictionary<int, GameObject> spellObjs = new Dictionary<int, GameObject>();
   
    /// <summary>
    /// Set in Awake, and every static method reaches the avatars through it. Only UpdateEffectsGo
    /// and DestroyAllEffects test it for null.
    /// </summary>
    public static BattleManager inst;
    void Awake()
    {
        inst = this;
    }
	void Start ()
    {
        SpawnBodys();
	}

    /// <summary>
    /// Reads gender from staticManager.BattlePlayer and BattleEnemy, so those must be set before
    /// Start. BotManager sets them in Awake, which Unity runs before any Start in the loaded scene.
    /// </summary>
    public void SpawnBodys()
    {
        // The gender int selects the prefab: male gives male1, and any other value gives female1.
        GameObject _player = (GameObject)GameObject.Instantiate(ResourceManager.Load(staticManager.BattlePlayer.gender == (int)Gender.male ? "male1" : "female1"));
        _player.transform.parent = inst.playerGo.transform;
        _player.transform.localPosition = Vector3.zero;
        _player.transform.localScale = new Vector3(1f, 1f, 1f);
        _player.transform.localRotation = Quaternion.identity;
        inst.player = _player.GetComponent<MageAvatar>();

        GameObject _enemy = (GameObject)GameObject.Instantiate(ResourceManager.Load(staticManager.BattleEnemy.gender == (int)Gender.male ? "male1" : "female1"));
        _enemy.transform.parent = inst.enemyGo.transform;
        _enemy.transform.localPosition = Vector3.zero;
        _enemy.transform.localScale = new Vector3(1f, 1f, 1f);
        _enemy.transform.localRotation = Quaternion.identity;
        inst.enemy = _enemy.GetComponent<MageAvatar>();


        // Each spawned prefab carries both MageAvatar and BattlePlayerManager. Linking target both
        // ways lets either side's projectile reach the other.
        playerBPM = _player.GetComponent<BattlePlayerManager>();
        playerBPM.me = targetEnum.player;
        enemyBPM = _enemy.GetComponent<BattlePlayerManager>();
        enemyBPM.me = targetEnum.bot;
        playerBPM.target = enemyBPM;
        enemyBPM.target = playerBPM;

        SFSObject obj = new SFSObject();
        obj.PutInt("level", 1);
        // The level request is sent only when a server connection object exists, so the scene also
        // runs without one.
        if (ServerListner.srv!=null)
            EventManager.RequestRoom("ClientLoadLevel", obj);

        // Invoke finds PlayHi by its name string, so renaming the method silently stops this call.
        Invoke("PlayHi", 0.5f);
    }

    public void PlayHi()
    {
        enemy.Hi();
    }

    /// <summary>
    /// target is the side being hit: bot makes the player cast, and player makes the enemy cast.
    /// Example: BotManager with turn bot passes player, so the enemy animates, its spellCast stores
    /// the spell, and lastEnemyStep waits for the player's HUD. Any other target value does
    /// nothing.
    /// </summary>
    public static void PlayAttack(targetEnum target, spell Spell, int dmg)
    {
        if (target == targetEnum.bot)
        {
            inst.player.CastSpell();
            inst.playerBPM.spellCast(Spell);
            inst.lastPlayerStep = new DmgInfo(Spell, true, dmg);
        }
        else if (target == targetEnum.player)
        {
            inst.enemy.CastSpell();
            inst.enemyBPM.spellCast(Spell);
            inst.lastEnemyStep = new DmgInfo(Spell, true, dmg);
        }
        
    }

    /// <summary>
    /// Unlike PlayAttack, target here is the caster, since a shield lands on its own side.
    /// spellCast plays the cast flashes, and buffCast replaces the shield object when the spell is
    /// a shield.
    /// </summary>
    public static void PlayShield(targetEnum target, spell Spell, int dmg)
    {
        if (target == targetEnum.player)
        {
            inst.playerBPM.spellCast(Spell);
            inst.playerBPM.buffCast(Spell);
            inst.lastPlayerStep = new DmgInfo(Spell, true, dmg);
        }
        else if (target == targetEnum.bot)
        {
            inst.enemyBPM.spellCast(Spell);
            inst.enemyBPM.buffCast(Spell);
            inst.lastEnemyStep = new DmgInfo(Spell, true, dmg);
        }
    }

    /// <summary>
    /// Buffs are attached at once. Debuff and dot types are only stored on the affected side by
    /// dotCast with time 1, and they appear when that side's Hit event calls dotCast with time 2.
    /// Other effect types attach nothing but still reach the spell-end notice.
    /// </summary>
    public static void PlayBaff(targetEnum target, spell Spell)
    {
        if (target == targetEnum.bot && Spell.effect_type == effectType.buff)
        {
            inst.enemyBPM.buffCast(Spell);
        }
        else if (target == targetEnum.bot && (Spell.effect_type == effectType.debuff || Spell.effect_type == effectType.direct_dot || Spell.effect_type == effectType.spread_dot))
        {
            inst.enemyBPM.dotCast(Spell, 1);
        }
        else if (target == targetEnum.player && Spell.effect_type == effectType.buff)
        {
            inst.playerBPM.buffCast(Spell);
        }
        else if (target == targetEnum.player && (Spell.effect_type == effectType.debuff || Spell.effect_type == effectType.direct_dot || Spell.effect_type == effectType.spread_dot))
        {
            inst.playerBPM.dotCast(Spell, 1);
        }
        if (ServerListner.srv != null)
            EventManager.ActivateSpellEnd();
    }

    /// <summary>
    /// Call after the battle state lists change. An effect object is deactivated when its spell id
    /// is missing from that side's matching list, and a shield is removed once its duration reaches
    /// zero. The dictionary keys themselves stay in place.
    /// </summary>
    public static void UpdateEffectsGo()
    {
        if (inst != null)
        {
            #region player Dots toDestroy
            foreach (KeyValuePair<int, GameObject> entry in inst.playerBPM.dots)
            {
                // FirstOrDefault yields the id when it is found and 0 when it is not, so a listed
                // id counts as present only if it is nonzero. An entry keyed 0 is always
                // deactivated.
                if (entry.Value != null
                    && staticManager.BattlePlayer.dotList.FirstOrDefault(id => id == entry.Key) == 0
                    && entry.Value != null
                    )
                {
                    entry.Value.GetComponent<dotDeactivator>().Deacticvate();
                }
            }
            #endregion
            #region player Baffs toDestroy
            foreach (KeyValuePair<int, GameObject> entry in inst.playerBPM.buffs)
            {
                if (entry.Value != null
                    && staticManager.BattlePlayer.buffList.FirstOrDefault(id => id == entry.Key) == 0
                    && entry.Value != null
                    )
                {
                    entry.Value.GetComponent<dotDeactivator>().Deacticvate();
                }
            }
            #endregion
            #region player Debaffs toDestroy
            foreach (KeyValuePair<int, GameObject> entry in inst.playerBPM.debuffs)
            {
                if (entry.Value != null
                    && staticManager.BattlePlayer.deBufflist.FirstOrDefault(id => id == entry.Key) == 0
                    && entry.Value != null
                    )
                {
                    entry.Value.GetComponent<dotDeactivator>().Deacticvate();
                }
            }
            #endregion

            #region enemy Dots toDestroy
            foreach (KeyValuePair<int, GameObject> entry in inst.enemyBPM.dots)
            {
                if (entry.Value != null
                    && staticManager.BattleEnemy.dotList.FirstOrDefault(id => id == entry.Key) == 0
                    && entry.Value != null
                    )
                {
                    entry.Value.GetComponent<dotDeactivator>().Deacticvate();
                }
            }
            #endregion
            #region enemy Baffs toDestroy
            foreach (KeyValuePair<int, GameObject> entry in inst.enemyBPM.buffs)
            {
                if (entry.Value != null
                    && staticManager.BattleEnemy.buffList.FirstOrDefault(id => id == entry.Key) == 0
                    && entry.Value != null
                    )
                {
                    entry.Value.GetComponent<dotDeactivator>().Deacticvate();
                }
            }
            #endregion
            #region enemy Debaffs toDestroy
            foreach (KeyValuePair<int, GameObject> entry in inst.enemyBPM.debuffs)
            {
                if (entry.Value != null
                    && staticManager.BattleEnemy.deBufflist.FirstOrDefault(id => id == entry.Key) == 0
                    && entry.Value != null
                    )
                {
                    entry.Value.GetComponent<dotDeactivator>().Deacticvate();
                }
            }
            #endregion


            // A duration of zero or below ends that side's shield; deleteShield does nothing when
            // no shield object exists.
            if (staticManager.BattlePlayer.shieldDuration <= 0)
            {
                inst.playerBPM.deleteShield();
            }
            if (staticManager.BattleEnemy.shieldDuration <= 0)
            {
                inst.enemyBPM.deleteShield();
            }
        }
    }

    /// <summary>
    /// The target names the winner, so the opposite avatar kneels. All lingering effects are then
    /// cleared on both sides.
    /// </summary>
    public static void PlayWin(targetEnum target)
    {
        if (target == targetEnum.bot)
        {
            inst.player.Kneel();
        }
        else if (target == targetEnum.player)
        {
            inst.enemy.Kneel();
        }
        DestroyAllEffects();
    }
    /// <summary>
    /// Deactivates every effect object on both sides regardless of the battle state lists. It skips
    /// entries whose object is gone or has no dotDeactivator, and it leaves the shield objects
    /// alone.
    /// </summary>
    public static void DestroyAllEffects()
    {
        if (inst != null)
        {
            foreach (KeyValuePair<int, GameObject> entry in inst.playerBPM.dots)
            {
                if (entry.Value != null && entry.Value.GetComponent<dotDeactivator>() != null)
                {
                    entry.Value.GetComponent<dotDeactivator>().Deacticvate();
                }
            }
            foreach (KeyValuePair<int, GameObject> entry in inst.playerBPM.buffs)
            {
                if (entry.Value != null && entry.Value.GetComponent<dotDeactivator>() != null)
                {
                    entry.Value.GetComponent<dotDeactivator>().Deacticvate();
                }
            }
            foreach (KeyValuePair<int, GameObject> entry in inst.playerBPM.debuffs)
            {
                if (entry.Value != null && entry.Value.GetComponent<dotDeactivator>() != null)
                {
                    entry.Value.GetComponent<dotDeactivator>().Deacticvate();
                }
            }

            #region enemy
            foreach (KeyValuePair<int, GameObject> entry in inst.enemyBPM.dots)
            {
                if (entry.Value != null && entry.Value.GetComponent<dotDeactivator>() != null)
                {
                    entry.Value.GetComponent<dotDeactivator>().Deacticvate();
                }
            }
            foreach (KeyValuePair<int, GameObject> entry in inst.enemyBPM.buffs)
            {
                if (entry.Value != null && entry.Value.GetComponent<dotDeactivator>() != null)
                {
                    entry.Value.GetComponent<dotDeactivator>().Deacticvate();
                }
            }
            foreach (KeyValuePair<int, GameObject> entry in inst.enemyBPM.debuffs)
            {
                if (entry.Value != null && entry.Value.GetComponent<dotDeactivator>() != null)
                {
                    entry.Value.GetComponent<dotDeactivator>().Deacticvate();
                }
            }
            #endregion

        }
    }
}
