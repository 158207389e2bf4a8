/*
 * Fills one shop entry from a ShopItem according to its item template's inventory type, and
 * handles its buy click. Init looks up the template by itemId and picks icons and texts for
 * resource, recipe, donate, ads or other items; it returns the template, or null when none is
 * found. Donate items take their store price from ShopManager's product list, and Update keeps
 * retrying until the product appears; ads entries refresh their watch count every frame. Click
 * sends ads to the ad player, donate items to an in-app purchase with a server bill check, and
 * everything else to a shop purchase by entry id.
 */
using UnityEngine;
using System.Linq;

public class ShopItemTemp : MonoBehaviour
{
    public UILabel label;

    public UISprite iconSpell;
    public GameObject iconSpellGo;

    public UISprite iconItem;
    public GameObject iconItemGo;

    public UISprite iconRes;
    public GameObject iconResGo;

    public UILabel topText;
    public UILabel description;

    public UILabel btn_lbl;
    public UISprite btn_icon;
    public UILabel btn_value;
    public UILabel btn_centr_value;

    public ItemTemplate _item;
    public spell Spell;

    ShopItem it;

    public ItemTemplate Init(ShopItem item)
    {
        it = item;

        // An unknown itemId leaves all labels as they were and returns null.
        if (staticManager.itemList.TryGetValue(item.itemId, out _item))
        {
            label.text = _item.name;

            // The coin price is set for every type; donate and ads items overwrite this text below
            // and hide the coin icon.
            btn_icon.spriteName = Coin.GetIconReward(item.price);
            btn_value.text = Coin.GetValue(item.price);

            if (_item.InvType == InventoryType.Resource)
            {
                iconSpellGo.SetActive(false);
                iconItemGo.SetActive(false);

                iconResGo.SetActive(true);
                iconRes.spriteName = _item.icon;

                // Resource packs show the current storage value for the resource named in mode,
                // scaled by count as a percentage and truncated, e.g. value 500 with count 20
                // shows 100.
                if (_item.mode.Equals("fire"))
                    topText.text = (int)(staticManager.gui.fire_storage_price_cur.value * (item.count / 100f)) + "";
                else if (_item.mode.Equals("frost"))
                    topText.text = (int)(staticManager.gui.frost_storage_price_cur.value * (item.count / 100f)) + "";
                else if (_item.mode.Equals("arcane"))
                    topText.text = (int)(staticManager.gui.arcane_storage_price_cur.value * (item.count / 100f)) + "";

                description.text = _item.description;
            }
            else if (_item.InvType == InventoryType.Recipe)
            {
                iconSpellGo.SetActive(true);
                iconItemGo.SetActive(false);
                iconResGo.SetActive(false);

                // Recipe templates hold the spell id in mode; if no spell has that id, the spell
                // icon object shows but the texts keep their previous values.
                if (staticManager.GetSpellList().TryGetValue(int.Parse(_item.mode), out Spell))
                {
                    label.text = Spell.name;
                    iconSpell.spriteName = Spell.iconName;
                    topText.text = Localizations.Text(Spell.school.ToString());
                    description.text = Spell.description;
                }
            }
            else if (_item.InvType == InventoryType.Donate || _item.InvType == InventoryType.Ads)
            {
                iconSpellGo.SetActive(false);
                iconItemGo.SetActive(false);

                iconResGo.SetActive(true);
                iconRes.spriteName = _item.icon;

                topText.text = item.count + "";
                description.text = _item.description;
                btn_icon.enabled = false;
                // Donate items always look up their store product by the mode id. Ads items do so
                // only when the product list is not empty; otherwise they show the watch-ads text.
                if (ShopManager.inst.prodList.Count > 0 || _item.InvType == InventoryType.Donate)
                {
                    product = ShopManager.inst.prodList.Where(x => x.productId == _item.mode).FirstOrDefault();
                    // A missing product leaves a single space as the price.
                    if (product != null) btn_value.text = product.currencyCode + " " + product.price;
                    else
                        btn_value.text = " ";
                }
                else if (_item.InvType == InventoryType.Ads)
                {
                    btn_value.text = "";
                    btn_centr_value.text = string.Format(Localizations.Text("btnWatchingAds"), staticManager.player.ads_count);

                }
                else
                    btn_value.text = "not activate";
            }
            else
            {
                iconSpellGo.SetActive(false);
                iconItemGo.SetActive(true);
                iconResGo.SetActive(false);

                label.text = _item.name;
                iconItem.spriteName = _item.icon;
                topText.text = string.Empty;
                description.text = _item.description;
            }

            btn_lbl.text = Localizations.Text("buyBtnWithCoin");
            // Ads entries have no button caption.
            if (_item.InvType == InventoryType.Ads)
                btn_lbl.text = string.Empty;
            return _item;
        }

        return null;
    }

    /// <summary>
    /// Cleared once a donate item's store price is shown, which ends the polling below.
    /// </summary>
    bool awaitingPrice = true;
    void Update()
    {
        // The product list can fill after Init. Until it does, donate entries read "not activate";
        // when the list holds no matching product they show a blank price and keep polling.
        if (awaitingPrice && _item.InvType == InventoryType.Donate)
        {
            if (ShopManager.inst.prodList.Count > 0)
            {
                product = ShopManager.inst.prodList.Where(x => x.productId == _item.mode).FirstOrDefault();
                if (product != null)
                {
                    btn_value.text = product.currencyCode + " " + product.price;
                    awaitingPrice = false;
                }
                else
                    btn_value.text = " ";
            }
            else
                btn_value.text = "not activate";
        }
        else if (_item.InvType == InventoryType.Ads)
        {
            // Refreshed every frame so the text follows staticManager.player.ads_count.
            btn_centr_value.text = string.Format(Localizations.Text("btnWatchingAds"), staticManager.player.ads_count);
        }
    }

    /// <summary>
    /// The store product matched for a donate item, set in both Init and Update.
    /// </summary>
    IAPProduct product;

    public void Click()
    {

        if (_item.InvType == InventoryType.Ads)
        {
            staticManager.ShowAdsClicked();
        }
        else if (_item.InvType != InventoryType.Donate)
        {
            EventManager.ShopBuy(it.id);
        }
        else
        {
            Debug.Log("purchasing product " + _item.mode);
            // The product is bought as a consumable; the callback runs later with the result and
            // the raw receipt JSON.
            IAP.purchaseConsumableProduct(_item.mode, (didSucceed, error, originalJson) =>
            {
                DebugMsg.Log("purchasing product " + _item.mode + " result: " + didSucceed);

                // A failed purchase is only logged; nothing is sent to the server.
                if (!didSucceed)
                {
                    DebugMsg.Log("purchase error: " + error);
                    return;
                }
                else
                {
                    Debug.Log("purchase true: " + originalJson);
                    // On success, the purchaseToken is read from the receipt JSON and sent to the
                    // server, with the product id, the raw JSON and the shop entry id, so the
                    // server can check the bill.
                    EventManager.CheckMyBill(_item.mode, originalJson, it.id, new GooglePurchase(Prime31.JsonExtensions.dictionaryFromJson(originalJson)).purchaseToken, string.Empty, string.Empty);
                }
            });
        }
    }
}
