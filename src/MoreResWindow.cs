/*
 * Shows the fire, frost and arcane amounts a purchase lacks and offers them for hard currency, or
 * sends the player to the shop when hard currency itself is lacking. OpenUI stores the amounts and
 * shows a row only for positive ones. It prices the total through GetHardPriceByRes, which also
 * writes the discount footer. OnClick then either buys or opens the quick ruby shop.
 */
using UnityEngine;

public class MoreResWindow : MonoBehaviour
{
    public UILabel name;
    public UILabel footerTxt;

    public GameObject fireGo;
    public GameObject frostGo;
    public GameObject arcaneGo;

    public UILabel firePrice;
    public UILabel frostPrice;
    public UILabel arcanePrice;
    public UILabel hardPrice;

    public UITable table;

    public GameObject btn;
    public UILabel btnname;

    public GameObject shopBtn;
    public UILabel shopBtnname;

    private int fire = -1;
    private int frost = -1;
    private int arcane = -1;
    private int hard = -1;

    private bool openShop = false;

    public void OpenUI(int _fire, int _frost, int _arcane, int _hard)
    {
        name.text = Localizations.Text("notresourses");
        btnname.text = Localizations.Text("buyMoreBtn");
        shopBtnname.text = Localizations.Text("notresoursesopenshop");

        fire = _fire;
        frost = _frost;
        arcane = _arcane;

        firePrice.text = "" + fire;
        // Zero or negative amounts hide their row; table.Reposition below closes the gaps.
        if (fire <= 0) fireGo.SetActive(false);
        else fireGo.SetActive(true);

        frostPrice.text = "" + frost;
        if (frost <= 0) frostGo.SetActive(false);
        else frostGo.SetActive(true);

        arcanePrice.text = "" + arcane;
        if (arcane <= 0) arcaneGo.SetActive(false);
        else arcaneGo.SetActive(true);

        // The price covers all four amounts together, so the discount tier depends on their sum.
        hard = GetHardPriceByRes(fire + frost + arcane + (_hard));

        // When no hard currency is lacking, the buy button and price are shown; otherwise only the
        // shop button shows, and openShop makes OnClick open the shop.
        if (_hard <= 0)
        {
            hardPrice.text = "" + hard;
            btn.SetActive(true);
            shopBtn.SetActive(false);
            footerTxt.gameObject.SetActive(true);
            openShop = false;
        }
        else
        {
            openShop = true;
            btn.SetActive(false);
            shopBtn.SetActive(true);
            footerTxt.gameObject.SetActive(false);
        }

        table.Reposition();

        this.gameObject.SetActive(true);
    }

    public void OnClick()
    {
        // Buying needs both buy mode and enough hard currency; any other case opens the ruby shop
        // and hides this window.
        if (!openShop && hard <= staticManager.gui.player_Res_Hard)
        {
            EventManager.TryBuyMoreRes(fire, frost, arcane);
        }
        else
        {
            MainMenuGUILogic.instance.OpenShopRubyQuick();
            OffUI();
        }
    }

    public void OffUI()
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Divides the amount by ten with integer division, then applies a tiered discount and
    /// truncates, e.g. 250 gives 25 * 0.95 = 23.75, so 23, and 1200 gives 120 * 0.85 = 102. Amounts
    /// of zero or less cost 0 and leave the footer text unchanged.
    /// </summary>
    public int GetHardPriceByRes(int res)
    {
        if (res <= 0)
            return 0;
        if (res <= 100)
        {
            footerTxt.text = string.Format(Localizations.Text("discountText"), "0%");
            return res / 10;
        }
        else if (res > 100 & res <= 300)
        {
            footerTxt.text = string.Format(Localizations.Text("discountText"), "5%");
            return (int)((res / 10) * 0.95f);
        }
        else if (res > 300 & res <= 500)
        {
            footerTxt.text = string.Format(Localizations.Text("discountText"), "7.5%");
            return  (int)((res / 10) * 0.925f);
        }
        else if (res > 500 & res <= 1000)
        {
            footerTxt.text = string.Format(Localizations.Text("discountText"), "10%");
            return (int)((res / 10) * 0.9f);
        }
        else
        {
            footerTxt.text = string.Format(Localizations.Text("discountText"), "15%");
            return (int)((res / 10) * 0.85f);
        }
    }
}
