using Sfs2X.Entities.Data;

/// <summary>
/// A spell's level for the player; level 0 is not learned yet.
/// </summary>
public class SpellProgress
{
	public int SpellID;
	public int SpellLvl;

	public SpellProgress(int id)
	{
		SpellID = id;
	}

	public SpellProgress(ISFSObject data)
	{
		SpellID = data.GetInt("SpellID");
		SpellLvl = data.GetInt("SpellLvl");
	}
}
