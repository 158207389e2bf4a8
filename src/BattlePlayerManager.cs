/*
 * Owns the visible effects for one mage: cast flashes in both hands and at the body, a shield
 * object, and dot, buff and debuff objects kept per spell id. A spell travels through the private
 * _spell field. spellCast stores it, the caster's Fire animation event launches a projectile at
 * target and hands the spell to the target's _spell, and the target's Hit event shows the HUD and
 * calls dotCast with time 2 to attach the lasting effect. Each replacement deactivates the old
 * object before adding the new one, so every id maps to one object.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattlePlayerManager : MonoBehaviour 
{
    
    /// <summary>
    /// Keyed by spell id with one effect object per id. BattleManager deactivates the objects the
    /// battle state lists drop but keeps their keys.
    /// </summary>
    public Dictionary<int,GameObject> dots = new Dictionary<int,GameObject>();
    public Dictionary<int,GameObject> buffs = new Dictionary<int,GameObject>();
    public Dictionary<int,GameObject> debuffs = new Dictionary<int,GameObject>();

    public Transform spellSpawnPoint;
    public Transform headFXbonePoint;
    public Transform rootFXbonePoint;

    public Transform HandLeft;
    public Transform HandRight;

    /// <summary>
    /// The opposing side, set both ways by BattleManager.SpawnBodys; projectiles fly to its
    /// rootFXbonePoint.
    /// </summary>
    public BattlePlayerManager target;
    public Transform spellTarget;
    public targetEnum me;
    public MageAvatar avatar;
    public GameObject shieldSpellGo;
    /// <summary>
    /// Pending spell shared between casting and hit handling. It is cleared after Fire on the
    /// caster and after dotCast with time 2 on the target.
    /// </summary>
    private spell _spell;
    /// <summary>
    /// Holds the left-hand, right-hand and body cast effects, in that order.
    /// </summary>
    private GameObject[] spellCastGo = new GameObject[3];

    /// <summary>
    /// Picks the anchor from the spawnPos string on the effect's spellSpawnerHelper. "spellSpawn"
    /// and any unrecognised string both give spellSpawnPoint.
    /// </summary>
    public Transform getStartPos(GameObject spellGo)
    {
        string spawnPos = spellGo.GetComponent<spellSpawnerHelper>().spawnPos;
        if (spawnPos == "spellSpawn")
        {
            return spellSpawnPoint;
        }
        else if (spawnPos == "headFXbone")
        {
            return headFXbonePoint;
        }
        else if (spawnPos == "rootFXbone")
        {
            return rootFXbonePoint;
        }
        return spellSpawnPoint;
    }


    public void spellCast(spell sp)
    {
        // On the first cast slot 0 is empty, so cleanup is skipped; later casts destroy all three
        // previous effects.
        if (spellCastGo[0] != null)
        {
            for (int i = 0; i < 3; i++)
            {
                if (spellCastGo[i] != null)
                    Destroy(spellCastGo[i]);
            }
        }
        // Stored so the Fire animation event knows what to launch.
        _spell = sp;
        if (sp.school == School.arcane)
        {
            spellCastGo[0] = (GameObject)Instantiate(ResourceManager.LoadSpell("Arcane_cast_hand"));
            spellCastGo[1] = (GameObject)Instantiate(ResourceManager.LoadSpell("Arcane_cast_hand"));
            spellCastGo[2] = (GameObject)Instantiate(ResourceManager.LoadSpell("Arcane_cast"));
        }
        else if (sp.school == School.fire)
        {
            spellCastGo[0] = (GameObject)Instantiate(ResourceManager.LoadSpell("Fire_cast_hand"));
            spellCastGo[1] = (GameObject)Instantiate(ResourceManager.LoadSpell("Fire_cast_hand"));
            spellCastGo[2] = (GameObject)Instantiate(ResourceManager.LoadSpell("Fire_cast"));
        }
        else if (sp.school == School.frost)
        {
            spellCastGo[0] = (GameObject)Instantiate(ResourceManager.LoadSpell("Frost_cast_hand"));
            spellCastGo[1] = (GameObject)Instantiate(ResourceManager.LoadSpell("Frost_cast_hand"));
            spellCastGo[2] = (GameObject)Instantiate(ResourceManager.LoadSpell("Frost_cast"));
        }
        // Hand effects follow the hand bones and the body effect follows this object, each centred
        // with no rotation.
        spellCastGo[0].transform.parent = HandLeft;
        spellCastGo[0].transform.localPosition = Vector3.zero;
        spellCastGo[0].transform.localRotation = Quaternion.identity;
        spellCastGo[1].transform.parent = HandRight;
        spellCastGo[1].transform.localPosition = Vector3.zero;
        spellCastGo[1].transform.localRotation = Quaternion.identity;
        spellCastGo[2].transform.parent = transform;
        spellCastGo[2].transform.localPosition = Vector3.zero;
        spellCastGo[2].transform.localRotation = Quaternion.identity;
    }

    /// <summary>
    /// A shield replaces any current shield object, chosen by school. Dot, buff and debuff spells
    /// go to their dictionary. A new id adds an object; an existing id deactivates the old object,
    /// removes the key and adds a fresh one. Other effect types do nothing.
    /// </summary>
    public void buffCast(spell sp)
    {
        if (sp.effect_type == effectType.shield)
        {
            if (shieldSpellGo != null)
            {
                Destroy(shieldSpellGo);
            }

            if (sp.school == School.arcane)
            {
                shieldSpellGo = (GameObject)Instantiate(ResourceManager.LoadSpell("EnergyShield"));
            }
            else if (sp.school == School.fire)
            {
                shieldSpellGo = (GameObject)Instantiate(ResourceManager.LoadSpell("FireShield"));
            }
            else if (sp.school == School.frost)
            {
                shieldSpellGo = (GameObject)Instantiate(ResourceManager.LoadSpell("IceShield"));
            }
            
            // getStartPos reads the prefab's spellSpawnerHelper, so every shield prefab must carry
            // one.
            shieldSpellGo.transform.parent = getStartPos(shieldSpellGo);
            shieldSpellGo.transform.localPosition = new Vector3(0, 0, 0);
        }
        else if (sp.effect_type == effectType.direct_dot 
            || sp.effect_type == effectType.dot 
            || sp.effect_type == effectType.spread_dot
            )
        {
            if (!dots.ContainsKey(sp.id))
            {
                dots.Add(sp.id, CreateDot(sp));
            }
            else
            {
                GameObject go;
                if(dots.TryGetValue(sp.id, out go))
                {
                    if (go != null)
                    {
                        if (go.GetComponent<dotDeactivator>())
                            go.GetComponent<dotDeactivator>().Deacticvate();
                    }
                    dots.Remove(sp.id);
                }
                dots.Add(sp.id, CreateDot(sp));
            }
        }
        else if (sp.effect_type == effectType.buff)
        {
            if (!buffs.ContainsKey(sp.id))
            {
                buffs.Add(sp.id, CreateDot(sp));
            }
            else
            {
                GameObject go;
                if (buffs.TryGetValue(sp.id, out go))
                {
                    if (go != null)
                    {
                        if (go.GetComponent<dotDeactivator>())
                            go.GetComponent<dotDeactivator>().Deacticvate();
                    }
                    buffs.Remove(sp.id);
                }
                buffs.Add(sp.id, CreateDot(sp));
            }
        }
        else if (sp.effect_type == effectType.debuff)
        {
            if (!debuffs.ContainsKey(sp.id))
            {
                debuffs.Add(sp.id, CreateDot(sp));
            }
            else
            {
                GameObject go;
                if (debuffs.TryGetValue(sp.id, out go))
                {
                    if (go != null)
                    {
                        if (go.GetComponent<dotDeactivator>())
                            go.GetComponent<dotDeactivator>().Deacticvate();
                    }
                    debuffs.Remove(sp.id);
                }
                debuffs.Add(sp.id, CreateDot(sp));
            }
        }
    }

    /// <summary>
    /// Two-phase attach. Time 1 only remembers sp. Time 2 ignores sp, attaches the remembered spell
    /// to the dictionary for its effect type using the same replace rule as buffCast, then clears
    /// it. Any other time, or time 2 with nothing stored, does nothing. Example: PlayBaff stores a
    /// debuff with time 1, and the Hit event later calls dotCast(null, 2).
    /// </summary>
    public void dotCast(spell sp, int time)
    {
        if (time == 1)
        {
            _spell = sp;
            return;
        }
        else if (time == 2)
        {
            if (_spell != null)
            {
                if (_spell.effect_type == effectType.direct_dot || _spell.effect_type == effectType.dot || _spell.effect_type == effectType.spread_dot)
                {
                    if (!dots.ContainsKey(_spell.id))
                    {
                        dots.Add(_spell.id, CreateDot(_spell));
                    }
                    else
                    {
                        GameObject go;
                        if (dots.TryGetValue(_spell.id, out go))
                        {
                            if (go != null)
                            {
                                if (go.GetComponent<dotDeactivator>())
                                    go.GetComponent<dotDeactivator>().Deacticvate();
                            }
                            dots.Remove(_spell.id);
                        }
                        dots.Add(_spell.id, CreateDot(_spell));
                    }
                }
                else if (_spell.effect_type == effectType.buff)
                {
                    if (!buffs.ContainsKey(_spell.id))
                    {
                        buffs.Add(_spell.id, CreateDot(_spell));
                    }
                    else
                    {
                        GameObject go;
                        if (buffs.TryGetValue(_spell.id, out go))
                        {
                            if (go != null)
                            {
                                if (go.GetComponent<dotDeactivator>())
                                    go.GetComponent<dotDeactivator>().Deacticvate();
                            }
                            buffs.Remove(_spell.id);
                        }
                        buffs.Add(_spell.id, CreateDot(_spell));
                    }
                }
                else if (_spell.effect_type == effectType.debuff)
                {
                    if (!debuffs.ContainsKey(_spell.id))
                    {
                        debuffs.Add(_spell.id, CreateDot(_spell));
                    }
                    else
                    {
                        GameObject go;
                        if (debuffs.TryGetValue(_spell.id, out go))
                        {
                            if (go != null)
                            {
                                if (go.GetComponent<dotDeactivator>())
                                    go.GetComponent<dotDeactivator>().Deacticvate();
                            }
                            debuffs.Remove(_spell.id);
                        }
                        debuffs.Add(_spell.id, CreateDot(_spell));
                    }
                }
                _spell = null;
            }
        }
    }

    /// <summary>
    /// Loads the prefab named by iconName plus "_dot", parents it under the bone its helper names
    /// and centres it. The caller keeps the returned object in a dictionary.
    /// </summary>
    private GameObject CreateDot(spell sp)
    {
        Debug.Log(sp.iconName);
        GameObject dotGo = (GameObject)Instantiate(ResourceManager.LoadSpell(sp.iconName + "_dot")); //effect
        dotGo.transform.parent = getStartPos(dotGo);
        dotGo.transform.localPosition = new Vector3(0, 0, 0);
        dotGo.transform.localRotation = Quaternion.identity;
        return dotGo;
    }

    /// <summary>
    /// The field keeps its reference. Unity treats a destroyed object as equal to null once
    /// destruction completes at the end of the frame, so later checks see no shield.
    /// </summary>
    public void deleteShield()
    {
        if (shieldSpellGo != null)
        {
            Destroy(shieldSpellGo);
        }
    }
    /// <summary>
    /// Animation events call this with a command string, and the three commands are checked
    /// independently.
    /// </summary>
    public void AnimEvent(string cmd)
    {
        if (cmd == "Fire" && _spell != null)
        {
            // Only projectile-style types launch; other types just clear the pending spell. The
            // spell moves to the target's _spell so the target's later Hit can attach its lasting
            // effect.
            if (_spell.effect_type == effectType.direct_damage || _spell.effect_type == effectType.direct_dot 
                || _spell.effect_type == effectType.spread_damage || _spell.effect_type == effectType.spread_dot
                || _spell.effect_type == effectType.debuff)
            {
                Debug.Log(_spell.iconName);
                GameObject spellGo = (GameObject)Instantiate(ResourceManager.LoadSpell(_spell.iconName + "_bullet"), spellSpawnPoint.position, spellSpawnPoint.rotation);
                spellGo.GetComponent<spellEffectController>().Init(target, target.rootFXbonePoint);
                target._spell = _spell;
            }
            _spell = null;
        }
        if (cmd == "Dot")
        {
            if (_spell.effect_type == effectType.direct_dot 
                || _spell.effect_type == effectType.spread_dot
                || _spell.effect_type == effectType.dot    )
            {
                // A dot already listed under this id is switched off and replaced.
                GameObject old;
                if (dots.TryGetValue(_spell.id, out old) && old != null)
                    old.GetComponent<dotDeactivator>().Deacticvate();
                dots[_spell.id] = CreateDot(_spell);
            }
        }
        if (cmd == "Hit")
        {
            // The bot side was hit by the player, so the enemy HUD shows lastPlayerStep; the
            // player side shows lastEnemyStep.
            if (me == targetEnum.bot)
            {
                BattleGUIManager.inst.VisibleHudEnemy(BattleManager.inst.lastPlayerStep);
            }
            else
            {
                BattleGUIManager.inst.VisibleHudPlayer(BattleManager.inst.lastEnemyStep);
            }
            avatar.Hit(1);
            // Attaches any lasting effect handed over by the attacker's Fire event or stored
            // earlier by PlayBaff.
            dotCast(null, 2);
        }

    }
    
    public void UpdateBuffGo()
    {
        
    }
}
