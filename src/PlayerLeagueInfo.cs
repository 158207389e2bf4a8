/*
 * Fills one league table row from a LeagueUser, including an arrow and the number of places moved
 * since the previous ranking.
 */
using UnityEngine;

public class PlayerLeagueInfo : MonoBehaviour
{
    public UILabel curPos;
    public UISprite arrow;
    public UILabel prevPos;
    public UILabel lvl;
    public UILabel username;
    public UILabel honor;

    public void Init(LeagueUser user)
    {
        curPos.text = user.place + "";

        // An unchanged place hides the arrow and count. A smaller place number counts as a rise:
        // prevplace 7 and place 4 show arrow_up with "3", while the reverse shows arrow_down with
        // "3".
        if (user.place == user.prevplace)
        {
            arrow.gameObject.SetActive(false);
            prevPos.gameObject.SetActive(false);
        }
        else if (user.place < user.prevplace)
        {
            arrow.gameObject.SetActive(true);
            prevPos.gameObject.SetActive(true);
            arrow.spriteName = "arrow_up";
            prevPos.text = Mathf.Abs(user.prevplace - user.place) + "";
        }
        else if (user.place > user.prevplace)
        {
            arrow.gameObject.SetActive(true);
            prevPos.gameObject.SetActive(true);
            arrow.spriteName = "arrow_down"; 
            prevPos.text = Mathf.Abs(user.prevplace - user.place) + "";
        }

        lvl.text = user.lvl + "";
        username.text = user.name;
        honor.text = user.honor + "";
    }
}
