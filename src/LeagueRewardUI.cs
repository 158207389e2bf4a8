/*
 * While pressed, shows the icon and amount of the league reward at index prizeLvl, and hides them
 * on release; both values are reread from the mage's league on every press and release.
 */
using UnityEngine;

public class LeagueRewardUI : MonoBehaviour
{
    public UILabel Label;
    public UISprite coinIcon;
    public UILabel coinValue;
    public GameObject go;

    public int prizeLvl;

    public void OnPress(bool isPressed)
    {
        Visible(isPressed);
    }


    public void Visible(bool vis)
    {
        coinIcon.spriteName = Coin.GetIconReward(staticManager.mage.league.reward[prizeLvl].res);
        coinValue.text = Coin.GetValue(staticManager.mage.league.reward[prizeLvl].res);
        go.SetActive(vis);
    }
}
