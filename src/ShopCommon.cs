/*
 * Small shop and reward types: Coin reads strings in the form code:amount, Reward holds an
 * optional set of prizes, ShopItem is a sortable shop entry, and OpenDeckHelper carries a type and
 * id pair. Reward strings such as res are meant for the Coin helpers, which split them on the
 * colon.
 */
using System;
using Sfs2X.Entities.Data;

public class Coin
{
    public Coin()
    {
    }
    public static string GetIconReward(string coins)
    {
        // Splitting "fr:250" gives ["fr", "250"], so the icon is IceSchool_big; an empty string
        // yields no parts and temp[0] throws.
        string[] temp = coins.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
        switch (temp[0])
        {
            case "fi":
                return "FireSchool_big";
            case "fr":
                return "IceSchool_big";
            case "ar":
                return "ArcaneSchool_big";
            case "h":
                return "Ruby_big";
            default:
                // Any unrecognised currency code falls back to the text "none" instead of
                // throwing.
                return "none";
        }
    }
    public static string GetValue(string coins)
    {
        string[] temp = coins.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
        // Needs at least two non-empty parts: "fr:250" returns "250" as a string, but "fr" alone
        // throws IndexOutOfRangeException.
        return temp[1];
    }
}

public class Reward
{
    public int xp = 0;
    public int honor = 0;
    /// <summary>
    /// This default also works with Coin: it maps to ArcaneSchool_big with the value "0".
    /// </summary>
    public string res = "ar:0";
    public int item = 0;

    public Reward(){}

    /// <summary>
    /// Each field is overwritten only when its key is present, so an empty object gives zero xp,
    /// honor and item, and "ar:0" as the resource.
    /// </summary>
    public Reward(ISFSObject obj)
    {
        if (obj.ContainsKey("xp")){
            this.xp = obj.GetInt("xp");
        }
        if (obj.ContainsKey("honor")){
            this.honor = obj.GetInt("honor");
        }
        if (obj.ContainsKey("res")){
            this.res = obj.GetUtfString("res");
        }
        if (obj.ContainsKey("item")){
            this.item = obj.GetInt("item");
        }
    }
}

public class ShopItem : IComparable
{
    public int id;
    public int itemId;
    public int count; 
    public string price;

    public ShopItem(ISFSObject obj)
    {
        this.id = obj.GetInt("id");
        this.itemId = obj.GetInt("itemId");
        this.count = obj.GetInt("count");
        this.price = obj.GetUtfString("price");
    }
    public static ShopItem[] GetArray(ISFSArray objs)
    {
        ShopItem[] array = new ShopItem[objs.Count];
        for (int i = 0; i < objs.Count; i++)
        {
            array[i] = new ShopItem(objs.GetSFSObject(i));
        }
        return array;
    }
    
    /// <summary>
    /// Orders shop items by id, so Array.Sort on the result of GetArray lists them by ascending id;
    /// any argument that is not a ShopItem, null included, throws ArgumentException.
    /// </summary>
    public int CompareTo(object obj)
    {
        if (obj is ShopItem)
        {
            return this.id.CompareTo((obj as ShopItem).id);
        }
        throw new ArgumentException("Object is not a ShopItem");
    }
}

public class OpenDeckHelper
{
    /// <summary>
    /// An empty type and an id of -1 are the values set before any deck is assigned.
    /// </summary>
    public string type = string.Empty;
    public int id = -1;
    public OpenDeckHelper() { }
}
