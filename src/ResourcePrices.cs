using Sfs2X.Entities.Data;

/// <summary>
/// One level of a resource source or storage (value per second or capacity, maxValue, upgrade cost
/// and time), or the price of a deck or slot as "prefix:value" for Coin (e.g. "h:15"). A lvl below
/// 0 means there is no next level.
/// </summary>
public class ResourcePrices
{
	public int lvl;
	public float value;
	public float maxValue;
	public int craftTime;
	public int price_fire;
	public int price_frost;
	public int price_arcane;
	public string price = string.Empty;

	public ResourcePrices(ISFSObject data)
	{
		lvl = data.GetInt("lvl");
		value = data.GetFloat("value");
		maxValue = data.GetFloat("maxValue");
		craftTime = data.GetInt("craftTime");
		price_fire = data.GetInt("price_fire");
		price_frost = data.GetInt("price_frost");
		price_arcane = data.GetInt("price_arcane");
		if (data.ContainsKey("price"))
			price = data.GetUtfString("price");
	}
}
