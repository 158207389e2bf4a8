/*
 * Describes an item kind as sent by the server: icon, type, inventory slot kind, rarity, tier,
 * mode and display text. GetArray turns an array of these objects into a dictionary keyed by the
 * entry number, which is the key that owned items and quest rewards use for their lookups.
 */
using UnityEngine; 
using System.Collections.Generic;
using Sfs2X; 
using Sfs2X.Entities; 
using Sfs2X.Entities.Data; 
using Sfs2X.Requests; 
using Sfs2X.Logging;

[System.Serializable]
public class ItemTemplate
{
    public int entry;                               //Уникальный номер
    public string icon;                             //Иконка
    public int type = 0;     
    public InventoryType InvType;
    public Rarity quality;
    public int tier;
    public string mode;
    public string name;
    public string description;

    public ItemTemplate(ISFSObject obj)
    {
        this.entry = obj.GetInt("entry");
        this.icon = obj.GetUtfString("icon");
        this.type = obj.GetInt("type");
        // The integers are cast straight to the enums, so a number with no matching member is kept
        // as an unnamed enum value rather than rejected.
        this.InvType = (InventoryType)obj.GetInt("inventoryType");
        this.quality = (Rarity)obj.GetInt("quality");
        this.tier = obj.GetInt("tier");
        this.mode = obj.GetUtfString("mode");
        this.name = obj.GetUtfString("name");
        this.description = obj.GetUtfString("description");
    }

    public static Dictionary<int, ItemTemplate> GetArray(ISFSArray objs)
    {
        Dictionary<int, ItemTemplate> items = new Dictionary<int, ItemTemplate>();
        for (int i = 0; i < objs.Count; i++)
        {
            ItemTemplate e = new ItemTemplate(objs.GetSFSObject(i));
            // Dictionary.Add throws ArgumentException when two objects share an entry, so every
            // entry in the array must be unique.
            items.Add(e.entry, e);
        }
        return items;
    }

}
