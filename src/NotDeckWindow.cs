/*
 * Popup telling the player they have no decks; its button hides the popup and opens the book.
 */
using UnityEngine;

public class NotDeckWindow : MonoBehaviour
{
	public UILabel windowName;
	public UILabel btnText;
	
	public void Awake ()
	{
		windowName.text = Localizations.Text("dontHaveDecks");
		btnText.text = Localizations.Text("openBook");
	}
	
    public void Open()
	{
		gameObject.SetActive(true);
    }

    public void Close()
	{
		gameObject.SetActive(false);
    }
	
	public void OpenBook ()
	{
		Close ();
		// The coroutine runs on the main menu object because Unity cannot start coroutines on this
		// one once it is deactivated.
		MainMenuGUILogic.instance.StartCoroutine(MainMenuGUILogic.instance.OpenBook());
	}
}
