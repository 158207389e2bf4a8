/*
 * Describes one spell at one level, built from a server SFSObject or looked up in
 * staticManager.spellList. GetSpell(id) finds the player's level in spellProgress, then
 * GetSpell(id, lvl) reads the cache by a key of the form id-level.
 */
using UnityEngine;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;

[System.Serializable]
public class spell
{
	public int id;
	public int lvl;
	public int lvl_craft;
	public int lvl_grade;
	public int booster;
	public Rarity rarity;
	public effectType effect_type;
	public School school;
	public int min_power;
	public int max_power;
	public int dot_power;
	public School buff_target_school;
	public int buff_power;
	public int duration;
	public trigger triger;
	public int cost_fire;
	public int cost_frost;
	public int cost_arcane;
	public int cost_hard;
	public int craft_time;
	public int grade_time;
	public string cost_grade = "fi:1";
	public int needItemsCount = 1;
	public string name;
	public string description;
	public string iconName;

	public spell () {
	}

	public spell (int _id, int _e, int _s, string _i){
		id = _id;
		effect_type= (effectType)_e;
		school= (School)_s;
		iconName = _i;
	}

	public static spell FromSFSObject(ISFSObject data) {
		spell sp=new spell();
		sp.id=data.GetInt("id");
		sp.lvl=data.GetInt("lvl");
		sp.lvl_craft=data.GetInt("lvl_craft");
		sp.lvl_grade=data.GetInt("lvl_grade");
		sp.booster=data.GetInt("booster");
		sp.rarity=(Rarity)data.GetInt("rarity");
		sp.effect_type=(effectType)data.GetInt("effect_type");
		sp.school=(School)data.GetInt("school");
		sp.min_power=data.GetInt("min_power");
		sp.max_power=data.GetInt("max_power");
		sp.dot_power=data.GetInt("dot_power");
		sp.buff_target_school=(School)data.GetInt("buff_target_school");
		sp.buff_power=data.GetInt("buff_power");
		sp.duration=data.GetInt("duration");
		sp.triger=(trigger)data.GetInt("triger");
		sp.cost_fire=data.GetInt("cost_fire");
		sp.cost_frost=data.GetInt("cost_frost");
		sp.cost_arcane=data.GetInt("cost_arcane");
		sp.cost_hard=data.GetInt("cost_hard");
		sp.craft_time=data.GetInt("craft_time");
		sp.grade_time=data.GetInt("grade_time");
		sp.needItemsCount=data.GetInt("needItemsCount");
		sp.cost_grade=data.GetUtfString("cost_grade");
		sp.name=data.GetUtfString("name");
		// The description is a format string whose placeholders {0} to {4} take min_power,
		// max_power, dot_power, buff_power and duration. For example, Deals {0}-{1} with powers 5
		// and 9 becomes Deals 5-9. A placeholder above {4} throws.
		sp.description=string.Format(data.GetUtfString("description"),sp.min_power,sp.max_power,sp.dot_power,sp.buff_power,sp.duration);
		sp.iconName=data.GetUtfString("iconName");
		
		return sp;	
	}

	public static spell GetSpell(int id){
		SpellProgress sp = null;
		if (staticManager.player.spellProgress.TryGetValue(id, out sp)) {}
		else
		{
			// With no progress entry, a new SpellProgress(id) stands in, and the lookup uses the
			// level it reports.
			Debug.Log("spell not progress " + id);
			sp = new SpellProgress(id);
		}

		return GetSpell(sp.SpellID, sp.SpellLvl);
	}

	public static spell GetSpell(int id, int lvl){
		spell tmp;
		// Levels of 0 or below read the level-1 entry, so id 12 with lvl 0 reads 12-1. The cached
		// object itself is returned with lvl overwritten, so every caller gets the same instance.
		// The result is null when there is no entry.
		if(staticManager.spellList.TryGetValue("" + id + "-" + (lvl > 0 ? lvl:1), out tmp)){
			tmp.lvl = lvl;
			return tmp;
		}else{
			return null;
		}
	}
}
