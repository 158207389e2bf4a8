/*
 * Runs the spell book screen. It tints the book's materials, fills a UITable with deck or spell
 * entries built from prefabs, shows them six to a page and slides the left toolbar in or out. The
 * open methods clear the previous entries, set the GUI state and the book color, then build
 * content either directly or after a delayed Invoke. Update animates the toolbar from two flags
 * and, in the deck-edit and grade states, turns horizontal mouse swipes into page changes that go
 * through OpenPage. Several methods read TutorialManager's step to advance the tutorial or to
 * block paging.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class spellBookManager : MonoBehaviour
{
	public GameObject spellGoPref;

	public GameObject deckGoPref;

	public UIAnchor leftToolBar;

	public UITable bookTable;

	public UILabel pageCountUI;

	public GameObject DeckGo;

	public GameObject GradeGo;

	public upgradeBarUI gradeUI;

	public UILabel deckName;

	public Transform Content;

	/// <summary>
	/// Ten slots, matching the ten spells per deck that OpenDeck and UpdateSpellDeck read.
	/// </summary>
	public DeckSlot[] slots = new DeckSlot[10];

	public GameObject DeckCountList;

	/// <summary>
	/// Stays at -1 until a deck is opened; UpdateSpellDeck does nothing while it is outside the
	/// deck array.
	/// </summary>
	public int currentDeck = -1;

	/// <summary>
	/// Update consumes these two flags; while one is being handled it clears the other, and if both
	/// are set in the same frame opening wins.
	/// </summary>
	public bool openToolBarBool;

	public bool closeToolBarBool;

	/// <summary>
	/// Entries created for the current view; ClearContent destroys them before any view is rebuilt.
	/// </summary>
	private List<GameObject> bookContent = new List<GameObject>();

	public int currentPage;

	/// <summary>
	/// The page Update last passed to OpenPage; OpenPage falls back to it when the tutorial blocks
	/// paging.
	/// </summary>
	private int oldPage;

	private Vector3 startPos;

	private Vector3 endPos;

	private bool swipe;

	public Text decksBookmark;

	public Text gradeBookmark;

	public Renderer[] BookRenderers;

	public Color mainColor;

	public Color deckColor;

	public Color gradeColor;

	public static spellBookManager inst;

	private void Awake()
	{
		// The last instance to wake becomes the shared one.
		spellBookManager.inst = this;
	}

	private void Start()
	{
		this.decksBookmark.text = Localizations.Text("bookMarkDeck");
		this.gradeBookmark.text = Localizations.Text("bookMarkSpellGrade");
	}

	public void OpenBook()
	{
		base.gameObject.SetActive(true);
		this.DeckCountList.SetActive(false);
	}

	public void CloseBook()
	{
		this.ClearContent();
		// The toolbar is snapped to its closed offset of 0.2 instead of sliding, because the
		// object is disabled right afterwards.
		this.leftToolBar.relativeOffset.x = 0.2f;
		this.DeckGo.SetActive(false);
		this.DeckCountList.SetActive(false);
		Renderer[] bookRenderers = this.BookRenderers;
		for (int i = 0; i < bookRenderers.Length; i++)
		{
			Renderer renderer = bookRenderers[i];
			// Every material of every book renderer is recolored, so multi-material meshes are
			// tinted completely.
			Material[] materials = renderer.materials;
			for (int j = 0; j < materials.Length; j++)
			{
				Material material = materials[j];
				material.color = this.mainColor;
			}
		}
		base.gameObject.SetActive(false);
	}

	public void OpenSpellDecks()
	{
		this.ClearContent();
		staticManager.gui.state = UIState.spellbook_decks_attack;
		Renderer[] bookRenderers = this.BookRenderers;
		for (int i = 0; i < bookRenderers.Length; i++)
		{
			Renderer renderer = bookRenderers[i];
			Material[] materials = renderer.materials;
			for (int j = 0; j < materials.Length; j++)
			{
				Material material = materials[j];
				material.color = this.deckColor;
			}
		}
		// The deck list is built after a 1 second delay in tutorial mode and after 0.5 seconds
		// otherwise.
		if (TutorialManager.tutorialMode)
		{
			base.Invoke("OpenSpellDecksInvoke", 1f);
		}
		else
		{
			base.Invoke("OpenSpellDecksInvoke", 0.5f);
		}
	}

	public void OpenGradeSpells()
	{
		this.ClearContent();
		staticManager.gui.state = UIState.spellbook_decks_grade;
		Renderer[] bookRenderers = this.BookRenderers;
		for (int i = 0; i < bookRenderers.Length; i++)
		{
			Renderer renderer = bookRenderers[i];
			Material[] materials = renderer.materials;
			for (int j = 0; j < materials.Length; j++)
			{
				Material material = materials[j];
				material.color = this.gradeColor;
			}
		}
		// The grade view is always built after 0.5 seconds.
		base.Invoke("OpenSpellsGrade", 0.5f);
	}

	public void CloseSpellDecks()
	{
		this.ClearContent();
		this.closeToolBarBool = true;
		this.DeckGo.SetActive(false);
	}

	public void CloseSpellDeck()
	{
		this.closeToolBarBool = true;
		// Going back from one deck rebuilds the list of decks and slides the toolbar out.
		this.OpenSpellDecksInvoke();
		this.DeckCountList.SetActive(false);
	}

	public void OpenDeck(int id)
	{
		staticManager.gui.state = UIState.spellbook_decks_attack_in;
		// Opening a deck during tutorial step 47 advances the tutorial to step 48.
		if (TutorialManager.curStep == 47)
		{
			EventManager.NextTutorialStep(48);
		}
		this.currentDeck = id;
		this.ClearContent();
		this.GradeGo.SetActive(false);
		this.Content.localPosition = new Vector3(-480f, 270f, 0f);
		// Slots are filled only when the deck exists; each deck is read as having ten spells.
		if (id < staticManager.player_attackDecks.Length && staticManager.player_attackDecks[id] != null)
		{
			for (int i = 0; i < 10; i++)
			{
				this.slots[i].Init(staticManager.player_attackDecks[id].spells[i].spellId, id, false);
			}
		}
		Dictionary<int, spell> spellList = staticManager.GetSpellList();
		foreach (spell current in spellList.Values)
		{
			// Only spells with lvl above 0 are offered for the deck, while the grade view lists
			// every spell.
			if (current.lvl > 0)
			{
				GameObject spellEntry = UnityEngine.Object.Instantiate<GameObject>(this.spellGoPref);
				spellEntry.transform.parent = this.bookTable.transform;
				spellEntry.transform.localScale = new Vector3(1f, 1f, 1f);
				spellEntry.GetComponent<SpellHelper>().Init(current);
				this.bookContent.Add(spellEntry);
				// Entries start hidden; OpenPage(0) then shows the first six.
				spellEntry.SetActive(false);
			}
		}
		this.OpenPage(0);
		this.deckName.text = staticManager.player_attackDecks[id].name;
		this.DeckGo.SetActive(true);
		this.gradeUI.info.text = string.Empty;
		this.openToolBarBool = true;
		this.DeckCountList.SetActive(true);
	}

	public void OpenSpellsGrade()
	{
		this.ClearContent();
		this.DeckGo.SetActive(false);
		this.Content.localPosition = new Vector3(-480f, 270f, 0f);
		Dictionary<int, spell> spellList = staticManager.GetSpellList();
		// Every spell in the list gets an entry here, whatever its level.
		foreach (spell spell in spellList.Values)
		{
			GameObject spellEntry = UnityEngine.Object.Instantiate<GameObject>(this.spellGoPref);
			spellEntry.transform.parent = this.bookTable.transform;
			spellEntry.transform.localScale = new Vector3(1f, 1f, 1f);
			spellEntry.GetComponent<SpellHelper>().Init(spell);
			this.bookContent.Add(spellEntry);
			spellEntry.SetActive(false);
		}
		this.OpenPage(0);
		this.GradeGo.SetActive(true);
		this.DeckCountList.SetActive(true);
		this.gradeUI.spellInfoGo.SetActive(false);
		this.gradeUI.info.text = Localizations.Text("bookBarUI");
		this.openToolBarBool = true;
	}

	public void UpdateSpellDeck(int _id)
	{
		if (this.currentDeck >= 0 && this.currentDeck < staticManager.player_attackDecks.Length && staticManager.player_attackDecks[this.currentDeck] != null)
		{
			// Refreshes the slots from currentDeck; the _id argument is not read.
			for (int i = 0; i < 10; i++)
			{
				this.slots[i].Init(staticManager.player_attackDecks[this.currentDeck].spells[i].spellId, this.currentDeck, false);
			}
		}
	}

	public void UpdateDeck(int _id)
	{
		// Rebuilds the deck list immediately, with no delay.
		this.OpenSpellDecksInvoke();
	}

	public void OpenPage(int p = 0)
	{
		// Negative page numbers are ignored and leave currentPage as it is.
		if (p < 0)
		{
			return;
		}
		// Tutorial steps 36, 39, 40 and 41 block paging; currentPage is reset to oldPage so a
		// swipe made in Update is undone.
		if (TutorialManager.tutorialMode && TutorialManager.curStep >= 36 && TutorialManager.curStep != 37 && TutorialManager.curStep != 38 && TutorialManager.curStep <= 41)
		{
			this.currentPage = this.oldPage;
			return;
		}
		// The last valid index is ceil(count / 6) - 1, so 13 entries give pages 0 to 2; with no
		// entries the limit is -1, so even page 0 returns here and the label is not updated.
		if ((float)p > Math.Ceiling((double)((float)this.bookContent.Count / 6f)) - 1.0)
		{
			return;
		}
		// Turning to the second page at step 35 moves the tutorial to 36, and returning to the
		// first page at step 39 moves it to 40.
		if (p == 1 && TutorialManager.tutorialMode && TutorialManager.curStep == 35)
		{
			EventManager.NextTutorialStep(36);
		}
		if (p == 0 && TutorialManager.tutorialMode && TutorialManager.curStep == 39)
		{
			EventManager.NextTutorialStep(40);
		}
		using (List<GameObject>.Enumerator enumerator = this.bookContent.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				GameObject current = enumerator.Current;
				current.SetActive(false);
			}
		}
		// Page p shows entries p*6 to p*6+5; with 13 entries, page 2 shows only entry 12.
		for (int i = 0; i < 6; i++)
		{
			if (p * 6 + i < this.bookContent.Count)
			{
				this.bookContent[p * 6 + i].SetActive(true);
			}
		}
		// The table must re-lay out its children after their active flags change.
		this.bookTable.repositionNow = true;
		this.currentPage = p;
		// The label reads page number over page count, for example "3/3".
		this.pageCountUI.text = string.Concat(new object[]
		{
			string.Empty,
			p + 1,
			"/",
			Math.Ceiling((double)((float)this.bookContent.Count / 6f))
		});
	}

	public void OpenSpellDecksInvoke()
	{
		this.ClearContent();
		// The deck list sits at y 240 rather than the 270 used for spell pages.
		this.Content.localPosition = new Vector3(-480f, 240f, 0f);
		this.closeToolBarBool = true;
		// Five deck entries are created and left active without paging; the page counter is hidden
		// for this view.
		for (int i = 0; i < 5; i++)
		{
			GameObject deckEntry = UnityEngine.Object.Instantiate<GameObject>(this.deckGoPref);
			deckEntry.transform.parent = this.bookTable.transform;
			deckEntry.transform.localScale = new Vector3(1f, 1f, 1f);
			deckEntry.GetComponent<SpellDeckHelper>().Init(i);
			this.bookContent.Add(deckEntry);
		}
		this.bookTable.repositionNow = true;
		this.DeckCountList.SetActive(false);
	}

	private void Update()
	{
		if (this.openToolBarBool)
		{
			this.closeToolBarBool = false;
			// The offset moves 1 unit per second, so the 0.4 travel between -0.2 (open) and 0.2
			// (closed) takes about 0.4 seconds before it is clamped and the flag is cleared.
			if ((double)this.leftToolBar.relativeOffset.x <= -0.2)
			{
				this.leftToolBar.relativeOffset.x = -0.2f;
				this.openToolBarBool = false;
			}
			else
			{
				this.leftToolBar.relativeOffset.x = this.leftToolBar.relativeOffset.x - Time.deltaTime * 1f;
			}
		}
		if (this.closeToolBarBool)
		{
			this.openToolBarBool = false;
			if ((double)this.leftToolBar.relativeOffset.x >= 0.2)
			{
				this.leftToolBar.relativeOffset.x = 0.2f;
				this.closeToolBarBool = false;
			}
			else
			{
				this.leftToolBar.relativeOffset.x = this.leftToolBar.relativeOffset.x + Time.deltaTime * 1f;
			}
		}
		if (staticManager.gui.state == UIState.spellbook_decks_attack_in || staticManager.gui.state == UIState.spellbook_decks_grade)
		{
			// A swipe starts only when the press lands on the UI fall-through object rather than
			// on a widget.
			if (Input.GetMouseButtonDown(0) && UICamera.hoveredObject == UICamera.fallThrough)
			{
				this.startPos = Input.mousePosition;
				this.swipe = true;
			}
			if (Input.GetMouseButtonUp(0) && this.swipe)
			{
				this.endPos = Input.mousePosition;
				// Dragging left moves to the next page, stopping at the last one; dragging right
				// moves back, stopping at 0; a release with no horizontal movement changes
				// nothing.
				if (this.startPos.x - this.endPos.x > 0f)
				{
					if ((float)this.currentPage < Math.Ceiling((double)((float)this.bookContent.Count / 6f)) - 1.0)
					{
						this.currentPage++;
					}
				}
				else if (this.startPos.x - this.endPos.x < 0f && this.currentPage > 0)
				{
					this.currentPage--;
				}
				this.swipe = false;
			}
			// OpenPage runs only when the page changed, and oldPage is copied afterwards so a page
			// restored by OpenPage still ends up consistent.
			if (this.oldPage != this.currentPage)
			{
				this.OpenPage(this.currentPage);
				this.oldPage = this.currentPage;
			}
		}
	}

	private void ClearContent()
	{
		foreach (GameObject current in this.bookContent)
		{
			// Destroy takes effect at the end of the frame, but the list is emptied at once so the
			// new entries can be added in the same frame.
			UnityEngine.Object.Destroy(current);
		}
		this.bookContent.Clear();
	}
}
