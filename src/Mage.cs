/*
 * Builds the player's character from one SmartFox object: level and experience bounds, base health
 * and the bonus stats, the equipped items, quest progress and league. The fields that are always
 * read come first; items, quest progress and league are read only when their keys are present, so
 * a partial object leaves them at their defaults.
 */
using System;
using Sfs2X.Entities.Data;

[Serializable]
public class Mage
{
    /// <summary>
    /// Stays 1 when the server object has no questProgress key.
    /// </summary>
    public int activeQuest = 1;
    /// <summary>
    /// Fixed at five equipment slots; a slot with no incoming item stays null.
    /// </summary>
    public ItemInventory[] items = new ItemInventory[5];
    public string name;
    public int exp;
    public int exp_max;
    public int exp_min;
    public int lvl;
    public int defaultHp;
    public int bonus_Hp;
    public int bonus_power_fire;
    public int bonus_power_frost;
    public int bonus_power_arcane;
    public int bonus_power;
    public int bonus_exp;
    public int bonus_loot;
    public int bonus_pvp;
    public int slotMax;
    public int slotCur;
    public int honor;
    /// <summary>
    /// Remains null when the object carries no league key.
    /// </summary>
    public League league;

    public static Mage fromObj(ISFSObject obj)
    {
        Mage mage = new Mage();
        mage.name = obj.GetUtfString("name");
        mage.exp = obj.GetInt("exp");
        mage.exp_max = obj.GetInt("exp_max");
        mage.exp_min = obj.GetInt("exp_min");
        mage.lvl = obj.GetInt("lvl");
        mage.defaultHp = obj.GetInt("defaultHp");
        mage.bonus_Hp = obj.GetInt("bonus_Hp");
        mage.bonus_power_fire = obj.GetInt("bonus_power_fire");
        mage.bonus_power_frost = obj.GetInt("bonus_power_frost");
        mage.bonus_power_arcane = obj.GetInt("bonus_power_arcane");
        mage.bonus_power = obj.GetInt("bonus_power");
        mage.bonus_exp = obj.GetInt("bonus_exp");
        mage.bonus_loot = obj.GetInt("bonus_loot");
        mage.bonus_pvp = obj.GetInt("bonus_pvp");
        mage.slotMax = obj.GetInt("slotMax");
        if (obj.ContainsKey("items"))
        {
            ISFSArray array = obj.GetSFSArray("items");
            for (int i = 0; i < array.Count; i++)
            {
                // The item's own slot number is used as the array index, so it must be 0 to 4 or
                // an IndexOutOfRangeException is thrown; two items sharing a slot leave the last
                // one.
                mage.items[array.GetSFSObject(i).GetInt("slot")] = new ItemInventory(array.GetSFSObject(i));
            }
        }
        if (obj.ContainsKey("questProgress"))
        {
            mage.activeQuest = obj.GetInt("questProgress");
        }
        if (obj.ContainsKey("league"))
        {
            mage.league = new League(obj.GetSFSObject("league"));
        }
        return mage;
    }
}
