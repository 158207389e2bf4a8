/*
 * Keeps a short column of the enemy's spell cards. AddSpell spawns each card under this object at
 * its position. Update drops the oldest card once there are more than three, then slides every
 * card down to its slot below STARTPOS.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemySpellToolTip : MonoBehaviour {	
	private Transform me;
	public CardTemplate pref;

	private int MAXCOUNT = 3;
	private int STARTPOS =-200;
	private int CARDSCALE = 80;

	public static EnemySpellToolTip i;
	List<CardTemplate> list = new List<CardTemplate>();

	void Awake(){
		i = this;
		me = transform;
	}

	void Update(){
		// Only one card is removed per frame, so several quick additions are trimmed over
		// consecutive frames.
		if(list.Count > MAXCOUNT)
		{
			Destroy (list[0].gameObject);
			list.RemoveAt(0);
		}
		for (int i = list.Count-1; i >= 0; i--) {
			// The slot for index i is STARTPOS minus (Count - i) times CARDSCALE. With three cards
			// the newest (i = 2) targets -280 and the oldest -440. A card above its slot moves
			// down; a card at or below it snaps onto the slot.
			if(list[i].transform.localPosition.y - ( STARTPOS - ( list.Count - i )  * CARDSCALE ) > 0 )
			{
				list[i].transform.Translate( Vector3.down * Time.deltaTime * 0.8f, Space.Self);
			}else{
				list[i].transform.localPosition = new Vector3( 0, STARTPOS - ( list.Count - i ) * CARDSCALE, 0 );
			}
		}
	}

	public void AddSpell(spell s){
		CardTemplate card = ((CardTemplate) Instantiate(pref, this.me.position, Quaternion.identity));
		card.transform.parent = this.me;
		card.transform.localScale = new Vector3(1,1,1);
		card.Spell = s;
		card.Init(true);
		list.Add(card);
	}
}
