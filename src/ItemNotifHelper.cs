/*
 * Shows an inventory item with a countdown to its timeToKill Unix time, refreshed every frame, and
 * lets the player try to add it to the inventory.
 */
using UnityEngine;

public class ItemNotifHelper : MonoBehaviour
{
    public ItemComponent item;
    private ItemInventory inventoryItem;
    public UILabel destroyTime;

    public void Init(ItemInventory _item)
    {
        inventoryItem = _item;
        item.toInventory(_item);
        destroyTime.text = staticManager.GetReadableTime(_item.timeToKill - staticManager.GetUnixTime());
    }

    public void TryAddToInventory()
    {
        // With a free slot (slotCur below slotMax) the add request is sent; otherwise the
        // buy-slots popup opens for this item.
        if (staticManager.mage.slotCur < staticManager.mage.slotMax)
            EventManager.TryAddItem(item.instance);
        else
            MainMenuManager.inst.OpenBuySlotsPopUp(item.instance);
    }

    void Update()
    {
        if (item != null)
        {
            destroyTime.text = staticManager.GetReadableTime(inventoryItem.timeToKill - staticManager.GetUnixTime());
        }
    }
}
