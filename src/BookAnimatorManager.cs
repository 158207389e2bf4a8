/*
 * Drives a spellbook animator through its integer parameter "spellbook": 0 is closed, 1 is book
 * open, 2 is page open and 4 is inventory. The collider is enabled only in the closed state.
 * NextState and PrevState compute page states that cycle within 1 to 3 but set nothing. PlayFX
 * plays an upgrade clip chosen by school.
 */
using UnityEngine;

public class BookAnimatorManager : MonoBehaviour {

    public Animator anim;
    public Animation bookFX;
    public Collider collide;

    public int curState
    {
        get
        {
            return anim.GetInteger("spellbook");
        }
    }

    /// <summary>
    /// Wraps once past 3: with curState 3 and page 1, the sum 4 becomes 1. Results stay in 1 to 3
    /// when curState is 1 to 3 and page is 0 to 3.
    /// </summary>
    public int NextState(int page)
    {
        if (curState + page <= 3)
        {
            return curState + page;
        }
        return curState + page - 3;
    }

    /// <summary>
    /// Wraps below 1: with curState 1 and page 1, the result is 3 - (1 - 1) = 3.
    /// </summary>
    public int PrevState(int page)
    {
        Debug.Log(page);
        if (curState - page >= 1)
        {
            return curState - page;
        }         
            return 3 - (page - curState);

    }

    [ContextMenu("OpenInventory")]
    public void OpenInventory()
    {
        anim.SetInteger("spellbook", 4);
        collide.enabled = false;
    }

    [ContextMenu("CloseInventory")]
    public void CloseInventory()
    {
        anim.SetInteger("spellbook", 0);
        collide.enabled = true;
    }

    [ContextMenu("OpenBook")]
    public void OpenBook()
    {
        anim.SetInteger("spellbook", 1);
        collide.enabled = false;
    }

    [ContextMenu("OpenBookPage")]
    public void OpenBookPage()
    {
        anim.SetInteger("spellbook", 2);
        collide.enabled = false;
    }

    [ContextMenu("CloseBookPage")]
    public void CloseBookPage()
    {
        anim.SetInteger("spellbook", 1);
        collide.enabled = false;
    }

    [ContextMenu("CloseBook")]
    public void CloseBook()
    {
        anim.SetInteger("spellbook", 0);
        collide.enabled = true;
    }

    public void PlayFX(School s)
    {
        Debug.Log("PlayFX");
        if (s == School.fire)
        {
            bookFX.clip = bookFX.GetClip("fire_upgrade_fx");
        }
        else if (s == School.frost)
        {
            bookFX.clip = bookFX.GetClip("ice_upgrade_fx");
        }
        else if (s == School.arcane)
        {
            bookFX.clip = bookFX.GetClip("arcane_upgrade_fx");
        }
        bookFX.Play();
    }
}
