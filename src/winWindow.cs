/*
 * Fills the victory window from a Reward and sends the player back to the mage room.
 */
using UnityEngine;
using Sfs2X;

using Sfs2X.Requests;

using Sfs2X.Logging;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;

public class winWindow : MonoBehaviour
{

	public UILabel name_victory;
	public UILabel name_reward;
	
	public UISprite res_icon;
	public UILabel res_value;
	
	public GameObject xp_go;
	public UILabel xp_value;
	
	public GameObject honor_go;
	public UILabel honor_value;
	
	public ItemComponent item;
	
	
	public void Init(Reward rew)
	{
		res_icon.spriteName = Coin.GetIconReward(rew.res);
		res_value.text = Coin.GetValue(rew.res);
		
		// The xp row is hidden at 0 or less, but its label is still written.
		if (rew.xp <= 0)
		{
			xp_go.SetActive(false);
		}
		else
		
			xp_go.SetActive(true);
		
		xp_value.text = rew.xp + string.Empty;
		
		
		// The honor fields are optional and skipped when not assigned.
		if (honor_go != null)
		{
			if (rew.honor <= 0)
			{
				honor_go.SetActive(false);
			}
			else
			
				honor_go.SetActive(true);
		}
		
		if (honor_value != null)
		{
			honor_value.text = rew.honor + string.Empty;
		}
		
		
		
		ItemTemplate it = null;
		// The item is shown only for a positive id that the item list knows; otherwise it is left
		// as it was.
		if ((rew.item > 0) && (item != null) && (staticManager.itemList.TryGetValue(rew.item, out it)))
		{
			
			item.toQuest(it);
			item.gameObject.SetActive(true);
		}

	}
	public void BackToMain()
	{
		
		ISFSObject data = new SFSObject();
		// Requests the BackToMageRoom room with level 0.
		data.PutInt("level", 0);
		EventManager.RequestRoom("BackToMageRoom", data);
	}
}
