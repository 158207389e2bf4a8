/*
 * Defines card sizes and a component that shows one spell as a card. Init copies the spell's icon,
 * school background, title, description and level into the mini icon and tooltip widgets. Update
 * enables swiping only for mini cards during the player's battle turn, and presses toggle the
 * tooltip at a position that depends on the scene.
 */
using System;
using UnityEngine;

public enum cardType {
    normal,
    mini,
    big
}

[Serializable]
public class cardTemplate
{
}

public class CardTemplate : MonoBehaviour {

    public spell Spell;
    public cardType type;

    public GameObject miniPref;
    public UISprite cardminiIcon;
    public swipeCardMini swipeComp;

    public GameObject bigPref;
    public UISprite bigPrefSprite;

    //Tooltip
    public GameObject ToolTip;
    public UISprite ToolTipBg; 
    public UISprite ToolTipIcon;
    public UISprite ToolTipName;
    public UILabel ToolTipDescription;
    public UILabel ToolTipLevel;


    bool init = false;
    bool isRightTooltip;
    /// <summary>
    /// Spell must be set before Init is called. For any school other than fire, arcane or frost,
    /// ToolTipBg keeps its current sprite.
    /// </summary>
    public void Init(bool _isRightTooltip = false)
    {
				Debug.Log (Spell.iconName);
        cardminiIcon.spriteName = Spell.iconName + "_mini";
        isRightTooltip = _isRightTooltip;
        if (Spell.school == School.fire)
            ToolTipBg.spriteName = "fire_card";
        else if (Spell.school == School.arcane)
            ToolTipBg.spriteName = "arcane_card";
        else if (Spell.school == School.frost)
            ToolTipBg.spriteName = "ice_card";

        ToolTipIcon.spriteName = Spell.iconName;
        // The title sprite name joins iconName, _title_ and the client language.
        ToolTipName.spriteName = Spell.iconName + "_title_" + staticManager.clinetLang.ToString();
        ToolTipDescription.text = Spell.description;
        ToolTipLevel.text = Spell.lvl + "";

        init = true;
    }

    
    /// <summary>
    /// Runs every frame, so swiping follows the turn as it changes; normal and big cards never have
    /// swiping enabled.
    /// </summary>
    void Update () {

        if (type == cardType.mini && staticManager.BattleScene.state == MatchState.battle && staticManager.BattleScene.curTurn == targetEnum.player)
        {
            swipeComp.enabled = true;
        }
        else
        {
            swipeComp.enabled = false;
        }
	}

    public void setEnableToolTtp(bool v)
    {
        // In magician_room the tooltip sits at (-200, 0). Elsewhere it sits at (-226, -204) when
        // isRightTooltip is set, otherwise at (-150, 300).
        if (Application.loadedLevelName == "magician_room")
        { 
            ToolTip.transform.localPosition = new Vector3(-200, 0, 0);
        }
        else
        {
            ToolTip.transform.localPosition = isRightTooltip ? new Vector3(-226, -204, 0) : new Vector3(-150, 300, 0);
        }

        ToolTip.SetActive(v);
    }
    
    public void OnPress(bool isHover)
    {
        // The tooltip toggles only with at most one touch, so multi-finger gestures leave it as it
        // is.
        if (Input.touchCount <= 1)
        {
            setEnableToolTtp(isHover);
        }         
    }

    public void ClickToMini()
    {
        Debug.Log("ClickToMini");
    }

}
