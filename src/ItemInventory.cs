/*
 * Represents one item a player owns, read from a SmartFox object, and links it to its shared
 * template through the entry number. GetArray builds a lookup by the owned item's id, and GetItem
 * resolves the template from staticManager.itemList each time it is called.
 */
using UnityEngine; 
using System;
using Sfs2X; 
using Sfs2X.Entities; 
using Sfs2X.Entities.Data; 
using Sfs2X.Requests; 
using Sfs2X.Logging;
using System.Collections.Generic;

[Serializable]
public class ItemInventory
{
    public int id;
    public int entry;
    public int slot;
    public int status;      //Полностью уничтожен или нет (для рассыпающихся)
    public int timeToKill;  //Количество дней до разрушения (если есть такое)

       
    public ItemInventory(ISFSObject obj)
    {
        this.id = obj.GetInt("id");
        this.entry = obj.GetInt("entry");
        this.slot = obj.GetInt("slot");
        this.status = obj.GetInt("status");
        this.timeToKill = obj.GetInt("timeToKill");
    }
    /// <summary>
    /// Returns null when the entry is not in staticManager.itemList, because TryGetValue leaves the
    /// out value at its default; callers must check the result.
    /// </summary>
    public ItemTemplate GetItem()
    {
        ItemTemplate item;
        staticManager.itemList.TryGetValue(this.entry, out item);
        return item;
    }
    /// <summary>
    /// Keyed by the instance id rather than entry, so two copies of the same template stay
    /// separate.
    /// </summary>
    public static Dictionary<int, ItemInventory> GetArray(ISFSArray objs)
    {
        Dictionary<int, ItemInventory> items = new Dictionary<int, ItemInventory>();
        for (int i = 0; i < objs.Count; i++)
        {
            ItemInventory e = new ItemInventory(objs.GetSFSObject(i));
            // A repeated id is not an error: the later object overwrites the earlier one.
            if (!items.ContainsKey(e.id))
            {
                items.Add(e.id, e);
            }
            else
            {
                items[e.id] = e;
            }
        }
        return items;
    }
}
