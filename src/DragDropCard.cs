/*
 * Lets a spell card be dragged onto a deck slot. When cloneOnDrag is set, dragging spawns a copy
 * from the clonik template and hands the touch to that copy. On release, the dragged object adds
 * its spell to the current deck if it landed on a DeckSlot, then destroys itself.
 */
using System;
using System.Diagnostics;
using UnityEngine;

public class DragDropCard : UIDragDropItem
{
    public SpellHelper sh; 
    public GameObject clonik;
    void Awake()
    {
        // Dragging is switched off while the spellbook is in the deck grade state.
        if (staticManager.gui.state == UIState.spellbook_decks_grade)
        {
            enabled = false;
        }
    }

    protected override void StartDragging()
    {
        if (!mDragging)
        {
            if (cloneOnDrag)
            {

                // Instantiate the dummy object
                clonik.SetActive(true);
                // The template is active only while the copy is created, so the copy starts
                // active; it is turned off again right after. The copy is placed under the card's
                // grandparent.
                GameObject go = NGUITools.AddChild(transform.parent.parent.gameObject, clonik);

                go.transform.position = transform.position;

                go.transform.localRotation = transform.localRotation;
                go.transform.localScale = transform.localScale;

                clonik.SetActive(false);
                // Copy the color we'll be comparing against
                UIButtonColor bc = go.GetComponent<UIButtonColor>();
                if (bc != null) bc.defaultColor = GetComponent<UIButtonColor>().defaultColor;

                // Make the dummy object be the one being dragged from now on
                UICamera.currentTouch.dragged = go;

                // Create a drag object from us on the dummy instead
                DragDropCard ddi = go.GetComponent<DragDropCard>();
                // The copy is started by hand, so its own drag state is ready before it takes over
                // this touch.
                ddi.mDragging = true;
                ddi.Start();
                ddi.OnDragDropStart();
            }
            else
            {
                mDragging = true;
                OnDragDropStart();
            }
        }
    }







    protected override void OnDragDropRelease(GameObject surface)
    {
        UnityEngine.Debug.Log(surface != null ? surface.name : "none");
        DeckSlot deckslot = surface != null ? surface.GetComponent<DeckSlot>() : null;
        if (deckslot != null)
        {
            deckslot.Init(sh._spell.id, spellBookManager.inst.currentDeck, true);
        }


        // The released object is destroyed whether or not a slot accepted it.
        UnityEngine.Object.Destroy(transform.gameObject);
    }
}
