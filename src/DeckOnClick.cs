/*
 * Finds the scene's MainMenuGUILogic at start and forwards this object's deckId to ClickDeckBtn on
 * each click.
 */
using UnityEngine;

public class DeckOnClick : MonoBehaviour
{
    public MainMenuGUILogic logic;

    public int deckId;

    // Use this for initialization
    void Start()
    {
        logic = GameObject.FindObjectOfType<MainMenuGUILogic>();
    }

    public void OnClick()
    {
        logic.ClickDeckBtn(deckId);
    }
}
