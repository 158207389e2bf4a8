/*
 * Offers to buy the recipe items still missing for a spell upgrade. Init finds the spell's recipe
 * template, its shop entry and the missing count, then prices them and opens the window; it
 * returns false if either lookup fails. Buy then spends hard currency, or opens the ruby shop when
 * there is too little.
 */
using UnityEngine;
using System.Linq;

public class MoreRecWindow : MonoBehaviour
{
    public UILabel lable;
    public ShopItem item;
    public int value;
    public UILabel valueLable;
    public UILabel btnName;
    public UILabel btnValue;
    public int needHard;
    public spell Spell;

    public GameObject go;
    public static MoreRecWindow inst;

    public UISprite recieptIcon;
    public int level;

    void Start()
    {
        inst = this;
    }

    public bool Init(spell s,int lvl)
    {
        Spell = s;
        level = lvl;
        //поиск рецепта
        ItemTemplate itemReciept = staticManager.itemList.Where(i => i.Value != null && i.Value.InvType == InventoryType.Recipe && int.Parse(i.Value.mode) == s.id).FirstOrDefault().Value;

        // FirstOrDefault on the item dictionary yields a default pair with a null Value when no
        // recipe's mode parses to this spell id.
        if (itemReciept == null)
            return false;

        foreach (ShopItem it in ShopManager.inst.BD)
        {
            if (it.itemId == itemReciept.entry)
                item = it;
        }

        if (item == null)
            return false;

        recieptIcon.spriteName = s.iconName + "_mini";

        // The missing count is needItemsCount minus the recipe items for this spell already held,
        // e.g. 5 needed and 2 held gives 3.
        value = s.needItemsCount - staticManager.mageInventory.Where(i => i.Value.GetItem() != null && i.Value.GetItem().InvType == InventoryType.Recipe && int.Parse(i.Value.GetItem().mode) == s.id).Count();

        // The total cost is the per-item shop price times the missing count, e.g. 10 each for 3
        // items gives 30.
        needHard = int.Parse(Coin.GetValue(item.price)) * value;
        btnValue.text = needHard + "";
        valueLable.text = "x" + value;

        lable.text = string.Format(Localizations.Text("notreciept"),s.name,level);

        btnName.text = Localizations.Text("buyMoreBtn");

        go.SetActive(true);
        return true;
    }

    public void Buy()
    {
        if (needHard > staticManager.gui.player_Res_Hard)
        {
            MainMenuGUILogic.instance.OpenShopRubyQuick();
        }
        else
        {
            EventManager.ShopBuyRecGradeSpell(item.id, value, Spell.id);
        }
        // The window closes after either branch.
        Close();
    }

    public void Close()
    {
        go.SetActive(false);
    }
}
