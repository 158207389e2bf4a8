/*
 * Holds one battle participant's name, health, spell deck, effect lists and shield, built from
 * local values or from a server object.
 */
using UnityEngine;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;

public class battlePlayer {

    public string name;
    public int gender;
    public int HP_max;
    public int HP_cur;
	public int[] spellDeck;
	public int[] dotList;
	public int[] buffList;
	public int[] deBufflist;
	public int shieldID;
	public int shieldDuration;

    public battlePlayer(string _name, int _gender, int _hp_m, int _hp_c)
    {
        name = _name;
        gender = _gender;
        HP_max = _hp_m;
        HP_cur = _hp_c;
		// The local constructor gives two deck slots and four slots for each effect list.
		spellDeck = new int[2];
		dotList = new int[4];
		buffList = new int[4];
		deBufflist = new int[4];
    }

	public battlePlayer (ISFSObject sfs)
	{
		Debug.Log(sfs.GetDump());
		name = sfs.GetUtfString ("name");
		gender = sfs.GetInt ("gender");
		HP_max = sfs.GetInt ("HP_max");
		HP_cur = sfs.GetInt ("HP_cur");
		spellDeck = sfs.GetIntArray ("spells");
		dotList = sfs.GetIntArray("dotList");
		buffList = sfs.GetIntArray("buffList");
		deBufflist = sfs.GetIntArray("deBuffList");
		shieldID = sfs.GetInt("shieldID");
		// shieldDuration is read only when a shield is present; otherwise it stays 0.
		if (shieldID > 0)
		{
			shieldDuration = sfs.GetInt("shieldDuration");
		}
	}
}
