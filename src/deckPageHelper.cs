/*
 * Fills a page with two deck cards; a negative id destroys that card's object instead, e.g. a page
 * holding only one deck.
 */
using UnityEngine;

public class deckPageHelper : MonoBehaviour {

	public SpellDeckHelper deck1;
	public SpellDeckHelper deck2;
	
	public void init(int deckId1, int deckId2) {
		
		if (deckId1 >= 0)
			deck1.Init(deckId1);
		else
			Destroy(deck1.gameObject);
			
		if (deckId2 >= 0)
			deck2.Init(deckId2);
		else
			Destroy(deck2.gameObject);
		
	}
	
	
}
