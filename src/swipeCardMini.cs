/*
 * When a mini card is released with at most one finger touching, casts its spell and clears the
 * turn. It also reverses the enemy spell tween and removes the card from the player deck; the drop
 * surface is ignored.
 */
using UnityEngine;


public class swipeCardMini : UIDragDropItem
{

    public CardTemplate card;
    public GameObject parent;
    protected override void OnDragDropRelease(GameObject surface)
    {

        {
            if (Input.touchCount <= 1)
            {
                EventManager.ActivateSpell(card.Spell.id);
                staticManager.BattleScene.curTurn = targetEnum.none;

                BattleGUIManager.inst.enemySpellTween.PlayReverse();
                BattleGUIManager.inst.playerDeck.RemoveChild(parent.transform);
                NGUITools.Destroy(parent);
            }
        }
    }
}
