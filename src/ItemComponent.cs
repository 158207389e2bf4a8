/*
 * Binds one inventory or quest slot widget to an item. toInventory and toQuest fill in the item
 * and status, and OnEnable refreshes the icon. Update picks the background frame and the new-item
 * marker from status every frame. Pressing shows a tooltip and clears the new flag.
 */
using UnityEngine;

public class ItemComponent : MonoBehaviour {
	public int instance;
	public ItemTemplate item;
	public ItemStatus status;
	public int slot;
	public BagComponent storage;
	public GameObject statusIcon;
	public GameObject borderIcon;
	public UISprite bgIcon;
	public UISprite icon;
	public void toInventory(ItemInventory from)
	{
		instance = from.id;
		slot = from.slot;
		status = (ItemStatus)from.status;

		// If the entry is not in staticManager.itemList, TryGetValue sets item to null, so the
		// OnEnable call below hides the icon.
		if(staticManager.itemList.TryGetValue(from.entry, out item))
		{
			if( item.InvType == InventoryType.Recipe)
				this.icon.spriteName = item.icon+"_mini" ;
		}
		// OnEnable is called directly as the icon refresh routine; Unity also runs it each time
		// the object is enabled.
		OnEnable();
	}

	public void toQuest(ItemTemplate from)
	{
		this.status = ItemStatus.Normal;
		item = from;
		if( item.InvType == InventoryType.Recipe)
			this.icon.spriteName = from.icon+"_mini" ;
		OnEnable();
	}

	/// <summary>
	/// Press stands in for hover, so the tooltip shows while the slot is held and hides on release.
	/// </summary>
	public void OnPress (bool isPressed)
	{
		OnHovering(isPressed);
	}

	void OnHovering (bool isHover)
	{

		// Equipped items, empty slots and items with an empty name get no tooltip, only the hide
		// call.
		if (isHover && item!=null && !item.name.Equals(string.Empty) && status!= ItemStatus.Equip) {
			string tipText = string.Empty;
			tipText = tipText + "[000000]"+item.name;

			tipText = tipText + "\n\n"+Localizations.Text(item.InvType.ToString());


			UITooltip.ShowText(tipText);
			borderIcon.SetActive(true);

		} else {
			UITooltip.ShowText(null); borderIcon.SetActive(false);
		}
		// The new flag clears on the first press or release. Only instance ids above zero are
		// reported to the server. The local status becomes Normal either way, so the report
		// happens once per New item.
		if(status == ItemStatus.New)
		{
			if(instance > 0)				
				EventManager.UpdateStatusItem(instance);
			status = ItemStatus.Normal;
		}

	}

	void OnEnable(){
		// Recipes use the "_mini" variant of their icon. An item whose icon string is empty hides
		// the sprite, the same as having no item.
		if(item != null && !item.icon.Equals(string.Empty))
		{
			icon.enabled = true;
			icon.spriteName = item.icon;	
			if( item != null && item.InvType == InventoryType.Recipe)
				icon.spriteName = item.icon+"_mini";
		}else{
			icon.enabled = false;
		}
	}

	void Update () {
		// Recipes get the spell frame in the Normal and New states. Equip always shows the locked
		// slot, whatever the item type.
		switch (status) {
		case ItemStatus.Normal:			
			statusIcon.SetActive(false);
			bgIcon.spriteName = "item_slot";
			if( item != null && item.InvType == InventoryType.Recipe)
				bgIcon.spriteName = "spell_icon_frame";
			break;
		case ItemStatus.New:
			statusIcon.SetActive(true);
			bgIcon.spriteName = "item_slot";
			if( item != null && item.InvType == InventoryType.Recipe)
				bgIcon.spriteName = "spell_icon_frame";
			break;
		case ItemStatus.Equip:
			statusIcon.SetActive(false);
			bgIcon.spriteName = "item_slot_locked";
			break;
		}
	}

	void OnDrag ()
	{
	}

	/// <summary>
	/// Resets to an empty normal slot. instance, slot and storage keep their previous values.
	/// </summary>
	public void Clear()
	{
		status = ItemStatus.Normal;
		item = null;
		OnEnable();
	}

	
}
