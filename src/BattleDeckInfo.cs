using Sfs2X.Entities.Data;

/// <summary>
/// A deck offered at the start of a battle and how many of its spells can be cast.
/// </summary>
public class BattleDeckInfo
{
	public int id;
	public int availibleSpells;

	public BattleDeckInfo(ISFSObject data)
	{
		id = data.GetInt("id");
		availibleSpells = data.GetInt("availibleSpells");
	}
}
