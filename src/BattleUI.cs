/*
 * Fills the battle screen labels once at Start from the current mage: level and name, then the
 * league line. That line is the place, a localized joiner and the league name, or a localized
 * not-found text when the mage has no league.
 */
using UnityEngine;

public class BattleUI : MonoBehaviour
{

    public UILabel mageLvl;
    public UILabel mageName;
    public UILabel leaguePlace;
    public UILabel motivateTxt1;
    public UILabel motivateTxt2;

    public UIScrollView map;

    void Start()
    {
        mageLvl.text = staticManager.mage.lvl + "";
        mageName.text = staticManager.mage.name + "";
        if (staticManager.mage.league != null)
        {
            leaguePlace.text = staticManager.mage.league.me.place + Localizations.Text("placeAt") + staticManager.mage.league.name;
        }
        else
        {
            leaguePlace.text = Localizations.Text("leagueNotFind");
        }
        motivateTxt1.text = Localizations.Text("battleMotivateText1");
        motivateTxt2.text = Localizations.Text("battleMotivateText2");
    }
}
