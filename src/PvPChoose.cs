/*
 * Shows three PvP opponents fetched from the server and starts a fight with the chosen one. Open
 * hides the card window and runs Init. Init clears isBD, requests the data and polls at each end
 * of frame until SetBD stores the reply and sets isBD. It then fills the three cards and swaps the
 * loading indicator for the window. The Start_ handlers pass their card index to TryStartPvp.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Serializable so that each card's label and sprite references can be set in the inspector.
/// </summary>
[System.Serializable]
public class PvpUserCard
{
    public UILabel userName;
    public UISprite portrate;
    public UILabel userLvl;
    public UILabel userPower;
    public UILabel rewardName;
    public UILabel honor;
    public UILabel coin_value;
    public UISprite coin_icon;
    public UILabel btnName;
}

public class PvPChoose : MonoBehaviour
{
    public static PvPChoose inst;
    public GameObject loading;
    public GameObject window;

    bool isBD;

    PvPData[] data;

    public PvpUserCard[] cards = new PvpUserCard[3];

    void Awake()
    {
        inst = this;
    }

    public void SetBD(PvPData[] bd)
    {
        data = bd;
        isBD = true;
    }

    [ContextMenu("Open")]
    public void Open()
    {
        window.SetActive(false);
        gameObject.SetActive(true);
        StartCoroutine("Init");
    }
    IEnumerator Init()
    {
        loading.SetActive(true);
        // Clearing isBD first stops a reply stored by an earlier Open from ending the wait below
        // at once.
        isBD = false;
        if (!isBD)
            EventManager.GetPvpData();

        while (!isBD)
            yield return new WaitForEndOfFrame();

        // Expects at least three entries in data, in card order; the gender value picks the "girl"
        // or "man" portrait.
        for (int i = 0; i < 3; i++)
        {
            cards[i].userName.text = data[i].user.name;
            cards[i].userLvl.text = data[i].user.lvl + "";
            cards[i].portrate.spriteName = data[i].user.gender == (int)Gender.female ? "girl" : "man";
            cards[i].userPower.text = data[i].user.power + "";
            cards[i].rewardName.text = Localizations.Text("reward");
            cards[i].honor.text = data[i].honor + "";
            cards[i].coin_value.text = Coin.GetValue(data[i].res) + "";
            cards[i].coin_icon.spriteName = Coin.GetIconReward(data[i].res);
            cards[i].btnName.text = Localizations.Text("battleBtn");
        }

        loading.SetActive(false);
        window.SetActive(true);
        yield return null;
    }

    public void Off()
    {
        gameObject.SetActive(false);
    }

    #region GUI handlers   
    /// <summary>
    /// The indices 0, 1 and 2 match the order of the cards filled in Init.
    /// </summary>
    public void Start_0()
    {
        EventManager.TryStartPvp(0);
    }
    public void Start_1()
    {
        EventManager.TryStartPvp(1);
    }
    public void Start_2()
    {
        EventManager.TryStartPvp(2);
    }
    #endregion
}
