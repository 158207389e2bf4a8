/*
 * Fills and opens the PvE quest window for a QuestInfo, and starts the quest battle on request. A
 * quest whose buttonId is above the mage's activeQuest shows its reward_res, rewards and
 * reward_xp; any other quest shows the loop_ versions. The battle button appears only when the
 * mage's level reaches req_lvl. ToBattle sends the buttonId of the stored quest.
 */
using UnityEngine;

public class PveLogic : MonoBehaviour
{
    public GameObject pvewindow;

    public UILabel window_name;
    public UILabel window_enemy_name;
    public UILabel window_enemy_spellLvl;
    public UILabel window_reward_res_count;
    public UISprite window_reward_res;

    public UISprite window_enemy_icon;

    public UILabel req_lvl_name;

    public GameObject toBttlGo;
    public GameObject reqLvlGo;


    public GameObject frame_item;
    public ItemComponent[] frame_item_comp;

    public GameObject frame_xp;
    public UILabel frame_xp_label;
    /// <summary>
    /// Set by OpenPveWindow and read by ToBattle, so the window must have been opened before
    /// ToBattle runs.
    /// </summary>
    QuestInfo _info;

    #region TutorialMode
    public GameObject helper;
    #endregion

    public void OpenPveWindow(QuestInfo info)
    {
        _info = info;
        window_name.text = Localizations.Text("zone") + info.buttonId;
        // Russian clients see name_ru; every other language gets name_en.
        if (staticManager.clinetLang == lang.ru)
            window_enemy_name.text = info.enemy.name_ru;
        else
            window_enemy_name.text = info.enemy.name_en;

        window_enemy_icon.spriteName = info.enemy.icon;
        window_enemy_spellLvl.text = info.enemy.spellLvl + "";

        // E.g. with activeQuest 4, buttonId 5 or higher takes the first reward set, and buttonId 4
        // or lower takes the loop set.
        if (info.buttonId >= staticManager.mage.activeQuest+1)
        {
            window_reward_res.spriteName = Coin.GetIconReward(info.reward_res);
            window_reward_res_count.text = Coin.GetValue(info.reward_res);
        }
        else
        {
            window_reward_res.spriteName = Coin.GetIconReward(info.loop_reward_res);
            window_reward_res_count.text = Coin.GetValue(info.loop_reward_res);
        }
        // Switches the GUI state to the PvE battle window.
        staticManager.gui.state = UIState.mageroom_battleUI_pve;

        // Below req_lvl, the battle button is replaced by a notice naming the needed level.
        if (staticManager.mage.lvl >= info.req_lvl)
        {
            toBttlGo.SetActive(true);
            reqLvlGo.SetActive(false);
        }
        else
        {
            toBttlGo.SetActive(false);
            reqLvlGo.SetActive(true);
            req_lvl_name.text = string.Format(Localizations.Text("needLvl"), info.req_lvl);
        }

        // All slots are hidden first, so slots filled for an earlier quest do not linger.
        foreach (ItemComponent slot in frame_item_comp)
            slot.gameObject.SetActive(false);
        if (info.buttonId >= staticManager.mage.activeQuest+1)
        {
            if (info.rewards.Length > 0)
            {
                frame_item.SetActive(true);
                frame_xp.SetActive(false);
                // At most three rewards are shown; entries past the third are skipped.
                for (int i = 0; i < info.rewards.Length; i++)
                {
                    if (i < 3)
                    {
                        frame_item_comp[i].gameObject.SetActive(true);
                        frame_item_comp[i].toQuest(info.rewards[i]);
                    }
                }
            }
            else
            {
                // With no item rewards, the XP frame is shown in place of the item frame.
                frame_item.SetActive(false);
                frame_xp.SetActive(true);
                frame_xp_label.text = info.reward_xp + "";
            }
        }
        else
        {
            if (info.loop_rewards.Length > 0)
            {
                frame_item.SetActive(true);
                frame_xp.SetActive(false);
                for (int i = 0; i < info.loop_rewards.Length; i++)
                {
                    if (i < 3)
                    {
                        frame_item_comp[i].gameObject.SetActive(true);
                        frame_item_comp[i].toQuest(info.loop_rewards[i]);
                    }
                }
            }
            else
            {
                frame_item.SetActive(false);
                frame_xp.SetActive(true);
                frame_xp_label.text = info.loop_reward_xp + "";
            }
        }


        if (TutorialManager.tutorialMode)
            helper.SetActive(true);

        #region TutorialMode
        pvewindow.SetActive(true);
        #endregion
    }

    public void ToBattle()
    {
        EventManager.TryQuest(_info.buttonId);
    }
}
