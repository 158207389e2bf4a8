/*
 * Turns server quest data into client objects: each quest names a zone button, an enemy, one-time
 * and repeat rewards, dialog text and a level requirement. QuestInfo builds its EnemyInfo and both
 * reward lists while it is being constructed. QuestReward.GetArray resolves reward ids through
 * staticManager.itemList, so that dictionary must already hold the item templates before quests
 * are parsed, or the reward slots come out null.
 */
using System;
using System.Collections.Generic;
using Sfs2X.Entities.Data;

[Serializable]
public class EnemyInfo
{
    public string name_ru;
    public string name_en;
    public string icon;
    public int gender;
    public int lvl;
    public int spellLvl;
    public int itemLvl;
    public EnemyInfo(ISFSObject obj)
    {
        this.name_ru = obj.GetUtfString("name_ru");
        this.name_en = obj.GetUtfString("name_en");
        this.icon = obj.GetUtfString("icon");
        this.gender = obj.GetInt("gender");
        // Only these fields are read from the bot object; lvl and itemLvl keep their default of
        // zero.
        this.spellLvl = obj.GetInt("spellLvl");
    }
}

[Serializable]
public class QuestReward
{
    public int templateId;
    public QuestReward(ISFSObject obj)
    {
        this.templateId = obj.GetInt("itemId");
    }
    /// <summary>
    /// Returns templates rather than QuestReward objects; the array always has one slot per input
    /// object.
    /// </summary>
    public static ItemTemplate[] GetArray(ISFSArray objs)
    {
        ItemTemplate[] array = new ItemTemplate[objs.Count];
        for (int i = 0; i < objs.Count; i++)
        {
            QuestReward e = new QuestReward(objs.GetSFSObject(i));
            ItemTemplate template;
            // An id missing from itemList leaves a null at that index, so the positions still
            // match the input: for ids 5 and 99 with only 5 known, the result is the template for
            // 5 followed by null.
            if (staticManager.itemList.TryGetValue(e.templateId, out template))
            {
                array[i] = template;
            }
        }
        return array;
    }
}

[Serializable]
public class QuestInfo
{
    public int buttonId;
    public EnemyInfo enemy;
    public int reward_xp;
    public string reward_res;
    public ItemTemplate[] rewards;
    public int loop_reward_xp;
    public string loop_reward_res;
    public ItemTemplate[] loop_rewards;
    public string dialog;
    public int req_lvl;
    public bool isLoop;
    public QuestInfo(ISFSObject obj)
    {
        // The server field zone becomes the button id, which is also the key that GetArray uses.
        this.buttonId = obj.GetInt("zone");
        this.enemy = new EnemyInfo(obj.GetSFSObject("bot"));
        this.reward_xp = obj.GetInt("reward_xp");
        this.reward_res = obj.GetUtfString("reward_res");
        this.rewards = QuestReward.GetArray(obj.GetSFSArray("reward_items_data"));
        // The loop fields mirror the first-time reward fields and hold what the quest gives on a
        // repeat run, as the isLoop flag marks.
        this.loop_reward_xp = obj.GetInt("loop_reward_xp");
        this.loop_reward_res = obj.GetUtfString("loop_reward_res");
        this.loop_rewards = QuestReward.GetArray(obj.GetSFSArray("loop_reward_items_data"));

        this.dialog = obj.GetUtfString("dialog");
        this.req_lvl = obj.GetInt("req_lvl");
        this.isLoop = obj.GetBool("isLoop");
    }
    public static Dictionary<int, QuestInfo> GetArray(ISFSArray objs)
    {
        Dictionary<int, QuestInfo> quests = new Dictionary<int, QuestInfo>();
        for (int i = 0; i < objs.Count; i++)
        {
            QuestInfo e = new QuestInfo(objs.GetSFSObject(i));
            // Add throws if two quests share a zone, so each zone may appear only once.
            quests.Add(e.buttonId, e);
        }
        return quests;
    }


}
