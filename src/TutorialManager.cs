/*
 * Runs a numbered tutorial. Step stores the step number and text in static fields and calls the
 * matching handler. Handlers open the PVE dialog with the text and step number and switch helper
 * objects in the battle GUI or main menu on and off. A component instance is created on first use
 * so that steps 3, 9, 10, 12 and 46 can run as coroutines after a wait. Steps 8, 11 and 39 hand
 * straight on to EventManager.NextTutorialStep, and helpers shown by one step are hidden by a
 * later one, so steps are meant to arrive in ascending order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialManager : MonoBehaviour
{
	/// <summary>
	/// Set to true by every call to Step; nothing in this class sets it back to false.
	/// </summary>
	public static bool tutorialMode;

	/// <summary>
	/// Other code reads this value to gate actions, for example the spell book blocks paging during
	/// some steps.
	/// </summary>
	public static int curStep;

	/// <summary>
	/// Holds the text of the last Step call; Step_46 shows this field rather than its own
	/// parameter, and both match when it is started from Step.
	/// </summary>
	public static string txt;

	private static int oldState;

	/// <summary>
	/// A live instance is needed because static methods cannot start coroutines.
	/// </summary>
	private static TutorialManager inst;

	/// <summary>
	/// Each call makes a new GameObject, so Step calls this only while inst is null.
	/// </summary>
	public static void init()
	{
		TutorialManager.inst = new GameObject("TutorialManager").AddComponent<TutorialManager>();
	}

	/// <summary>
	/// Numbers with no branch (13, 15, 21, 22, 29, 44, and anything outside 1-52) still update
	/// tutorialMode, curStep and txt but run no handler.
	/// </summary>
	public static void Step(int _step, string _txt = "")
	{
		if (TutorialManager.inst == null)
		{
			TutorialManager.init();
		}
		TutorialManager.tutorialMode = true;
		TutorialManager.curStep = _step;
		TutorialManager.txt = _txt;
		if (_step == 1)
		{
			TutorialManager.Step_1();
		}
		else if (_step == 2)
		{
			TutorialManager.Step_2(TutorialManager.txt);
		}
		else if (_step == 3)
		{
			// Delayed steps wait 2 seconds here, 3 seconds for steps 9, 10 and 12, and 1 second
			// for step 46 before opening the dialog.
			TutorialManager.inst.StartCoroutine(TutorialManager.inst.Step_3(_txt, 2f));
		}
		else if (_step == 4)
		{
			TutorialManager.Step_4(TutorialManager.txt);
		}
		else if (_step == 5)
		{
			TutorialManager.Step_5(TutorialManager.txt);
		}
		else if (_step == 6)
		{
			TutorialManager.Step_6(TutorialManager.txt);
		}
		else if (_step == 7)
		{
			TutorialManager.Step_7(TutorialManager.txt);
		}
		else if (_step == 8)
		{
			TutorialManager.Step_8();
		}
		else if (_step == 9)
		{
			TutorialManager.inst.StartCoroutine(TutorialManager.inst.Step_9(_txt, 3f));
		}
		else if (_step == 10)
		{
			TutorialManager.inst.StartCoroutine(TutorialManager.inst.Step_10(_txt, 3f));
		}
		else if (_step == 11)
		{
			TutorialManager.Step_11(TutorialManager.txt);
		}
		else if (_step == 12)
		{
			TutorialManager.inst.StartCoroutine(TutorialManager.inst.Step_12(_txt, 3f));
		}
		else if (_step == 14)
		{
			TutorialManager.Step_14(TutorialManager.txt);
		}
		else if (_step == 16)
		{
			TutorialManager.Step_16(TutorialManager.txt);
		}
		else if (_step == 17)
		{
			TutorialManager.Step_17(TutorialManager.txt);
		}
		else if (_step == 18)
		{
			TutorialManager.Step_18(TutorialManager.txt);
		}
		else if (_step == 19)
		{
			TutorialManager.Step_19(TutorialManager.txt);
		}
		else if (_step == 20)
		{
			TutorialManager.Step_20(TutorialManager.txt);
		}
		else if (_step == 23)
		{
			TutorialManager.Step_23(TutorialManager.txt);
		}
		else if (_step == 24)
		{
			TutorialManager.Step_24(TutorialManager.txt);
		}
		else if (_step == 25)
		{
			TutorialManager.Step_25(TutorialManager.txt);
		}
		else if (_step == 26)
		{
			TutorialManager.Step_26(TutorialManager.txt);
		}
		else if (_step == 27)
		{
			TutorialManager.Step_27(TutorialManager.txt);
		}
		else if (_step == 28)
		{
			TutorialManager.Step_28(TutorialManager.txt);
		}
		else if (_step == 30)
		{
			TutorialManager.Step_30(TutorialManager.txt);
		}
		else if (_step == 31)
		{
			TutorialManager.Step_31(TutorialManager.txt);
		}
		else if (_step == 32)
		{
			TutorialManager.Step_32(TutorialManager.txt);
		}
		else if (_step == 33)
		{
			TutorialManager.Step_33(TutorialManager.txt);
		}
		else if (_step == 34)
		{
			TutorialManager.Step_34(TutorialManager.txt);
		}
		else if (_step == 35)
		{
			TutorialManager.Step_35(TutorialManager.txt);
		}
		else if (_step == 36)
		{
			TutorialManager.Step_36(TutorialManager.txt);
		}
		else if (_step == 37)
		{
			TutorialManager.Step_37(TutorialManager.txt);
		}
		else if (_step == 38)
		{
			TutorialManager.Step_38(TutorialManager.txt);
		}
		else if (_step == 39)
		{
			TutorialManager.Step_39(TutorialManager.txt);
		}
		else if (_step == 40)
		{
			TutorialManager.Step_40(TutorialManager.txt);
		}
		else if (_step == 41)
		{
			TutorialManager.Step_41(TutorialManager.txt);
		}
		else if (_step == 42)
		{
			TutorialManager.Step_42(TutorialManager.txt);
		}
		else if (_step == 43)
		{
			TutorialManager.Step_43(TutorialManager.txt);
		}
		else if (_step == 45)
		{
			TutorialManager.Step_45(TutorialManager.txt);
		}
		else if (_step == 46)
		{
			TutorialManager.inst.StartCoroutine(TutorialManager.inst.Step_46(_txt, 1f));
		}
		else if (_step == 47)
		{
			TutorialManager.Step_47(TutorialManager.txt);
		}
		else if (_step == 48)
		{
			TutorialManager.Step_48(TutorialManager.txt);
		}
		else if (_step == 49)
		{
			TutorialManager.Step_49(TutorialManager.txt);
		}
		else if (_step == 50)
		{
			TutorialManager.Step_50(TutorialManager.txt);
		}
		else if (_step == 51)
		{
			TutorialManager.Step_51(TutorialManager.txt);
		}
		else if (_step == 52)
		{
			TutorialManager.Step_52(TutorialManager.txt);
		}
	}

	private static void Step_1()
	{
		QuestInfo questInfo;
		// Step 1 shows quest 1 from the quest list instead of text; if that quest is absent no
		// dialog opens.
		if (staticManager.questList.TryGetValue(1, out questInfo))
		{
			PveDialog.inst.OpenDialog(questInfo, 1);
		}
	}

	private static void Step_2(string text)
	{
		PveDialog.inst.OpenDialog(text, 2);
	}

	public IEnumerator Step_3(string text, float timer)
	{
		yield return new WaitForSeconds(timer);
		PveDialog.inst.OpenDialog(text, 3);
		yield break;
	}

	private static void Step_4(string text)
	{
		PveDialog.inst.OpenDialog(text, 4);
		// Battle helpers 0, 1 and 2 are shown one at a time by steps 4, 5 and 6, and each is
		// hidden by the next step.
		BattleGUIManager.inst.tutorialHelper[0].SetActive(true);
	}

	private static void Step_5(string text)
	{
		PveDialog.inst.OpenDialog(text, 5);
		BattleGUIManager.inst.tutorialHelper[0].SetActive(false);
		BattleGUIManager.inst.tutorialHelper[1].SetActive(true);
	}

	private static void Step_6(string text)
	{
		PveDialog.inst.OpenDialog(text, 6);
		BattleGUIManager.inst.tutorialHelper[1].SetActive(false);
		BattleGUIManager.inst.tutorialHelper[2].SetActive(true);
	}

	private static void Step_7(string text)
	{
		PveDialog.inst.OpenDialog(text, 7);
		BattleGUIManager.inst.tutorialHelper[2].SetActive(false);
	}

	private static void Step_8()
	{
		// Step 8 opens no dialog; it requests step 9 and hides battle helper 3.
		EventManager.NextTutorialStep(9);
		BattleGUIManager.inst.tutorialHelper[3].SetActive(false);
	}

	public IEnumerator Step_9(string text, float timer)
	{
		yield return new WaitForSeconds(timer);
		PveDialog.inst.OpenDialog(text, 9);
		yield break;
	}

	public IEnumerator Step_10(string text, float timer)
	{
		yield return new WaitForSeconds(timer);
		PveDialog.inst.OpenDialog(text, 10);
		yield break;
	}

	private static void Step_11(string text)
	{
		BattleGUIManager.inst.tutorialHelper[4].SetActive(false);
		// Step 11 likewise opens no dialog and requests step 12.
		EventManager.NextTutorialStep(12);
	}

	public IEnumerator Step_12(string text, float timer)
	{
		yield return new WaitForSeconds(timer);
		PveDialog.inst.OpenDialog(text, 12);
		yield break;
	}

	private static void Step_14(string text)
	{
		PveDialog.inst.OpenDialog(text, 14);
	}

	private static void Step_16(string text)
	{
		// The dialog for step 16 appears only while the scene "magician_room" is loaded; in any
		// other scene the step does nothing visible.
		if (Application.loadedLevelName == "magician_room")
		{
			PveDialog.inst.OpenDialog(text, 16);
		}
	}

	private static void Step_17(string text)
	{
		PveDialog.inst.OpenDialog(text, 17);
		// Main menu helper 0 is shown here and swapped for helper 1 at step 18; step 19 hides
		// helper 1.
		MainMenuManager.inst.tutorial_helpers[0].SetActive(true);
	}

	private static void Step_18(string text)
	{
		PveDialog.inst.OpenDialog(text, 18);
		MainMenuManager.inst.tutorial_helpers[0].SetActive(false);
		MainMenuManager.inst.tutorial_helpers[1].SetActive(true);
	}

	private static void Step_19(string text)
	{
		PveDialog.inst.OpenDialog(text, 19);
		MainMenuManager.inst.tutorial_helpers[1].SetActive(false);
	}

	private static void Step_20(string txt)
	{
		// Helpers 2, 3 and 4 are shown together and stay up until step 23 hides all three.
		MainMenuManager.inst.tutorial_helpers[2].SetActive(true);
		MainMenuManager.inst.tutorial_helpers[3].SetActive(true);
		MainMenuManager.inst.tutorial_helpers[4].SetActive(true);
	}

	private static void Step_23(string text)
	{
		PveDialog.inst.OpenDialog(text, 23);
		MainMenuManager.inst.tutorial_helpers[2].SetActive(false);
		MainMenuManager.inst.tutorial_helpers[3].SetActive(false);
		MainMenuManager.inst.tutorial_helpers[4].SetActive(false);
	}

	private static void Step_24(string text)
	{
		// Helper 5 is hidden by both steps 25 and 26, shown again by step 27, and finally hidden
		// together with helper 9 at step 30.
		MainMenuManager.inst.tutorial_helpers[5].SetActive(true);
	}

	private static void Step_25(string text)
	{
		MainMenuManager.inst.tutorial_helpers[5].SetActive(false);
	}

	private static void Step_26(string text)
	{
		MainMenuManager.inst.tutorial_helpers[5].SetActive(false);
		// Helper 8 stays visible until step 27 replaces it with helper 5.
		MainMenuManager.inst.tutorial_helpers[8].SetActive(true);
	}

	private static void Step_27(string text)
	{
		PveDialog.inst.OpenDialog(text, 27);
		MainMenuManager.inst.tutorial_helpers[8].SetActive(false);
		MainMenuManager.inst.tutorial_helpers[5].SetActive(true);
	}

	private static void Step_28(string text)
	{
		MainMenuManager.inst.tutorial_helpers[9].SetActive(true);
	}

	private static void Step_30(string txt)
	{
		PveDialog.inst.OpenDialog(txt, 30);
		MainMenuManager.inst.tutorial_helpers[5].SetActive(false);
		MainMenuManager.inst.tutorial_helpers[9].SetActive(false);
	}

	private static void Step_31(string txt)
	{
		// Steps 31 to 37 each show one helper (10, 11, 12, 13) and a later step hides it, with 12
		// giving way directly to 13 at step 36.
		MainMenuManager.inst.tutorial_helpers[10].SetActive(true);
	}

	private static void Step_32(string txt)
	{
		PveDialog.inst.OpenDialog(txt, 32);
		MainMenuManager.inst.tutorial_helpers[10].SetActive(false);
	}

	private static void Step_33(string txt)
	{
		MainMenuManager.inst.tutorial_helpers[11].SetActive(true);
	}

	private static void Step_34(string txt)
	{
		PveDialog.inst.OpenDialog(txt, 34);
		MainMenuManager.inst.tutorial_helpers[11].SetActive(false);
	}

	private static void Step_35(string txt)
	{
		MainMenuManager.inst.tutorial_helpers[12].SetActive(true);
	}

	private static void Step_36(string txt)
	{
		MainMenuManager.inst.tutorial_helpers[12].SetActive(false);
		MainMenuManager.inst.tutorial_helpers[13].SetActive(true);
	}

	private static void Step_37(string txt)
	{
		MainMenuManager.inst.tutorial_helpers[13].SetActive(false);
	}

	private static void Step_38(string txt)
	{
		PveDialog.inst.OpenDialog(txt, 38);
		MainMenuManager.inst.tutorial_helpers[14].SetActive(false);
	}

	private static void Step_39(string txt)
	{
		// Step 39 only requests step 40, which shows helper 16.
		EventManager.NextTutorialStep(40);
	}

	private static void Step_40(string txt)
	{
		MainMenuManager.inst.tutorial_helpers[16].SetActive(true);
	}

	private static void Step_41(string txt)
	{
		MainMenuManager.inst.tutorial_helpers[16].SetActive(false);
		// Helper 16 gives way to helper 17, which step 42 hides while opening the dialog.
		MainMenuManager.inst.tutorial_helpers[17].SetActive(true);
	}

	private static void Step_42(string txt)
	{
		MainMenuManager.inst.tutorial_helpers[17].SetActive(false);
		PveDialog.inst.OpenDialog(txt, 42);
	}

	private static void Step_43(string txt)
	{
		MainMenuManager.inst.tutorial_helpers[18].SetActive(true);
	}

	private static void Step_45(string txt)
	{
		MainMenuManager.inst.tutorial_helpers[18].SetActive(false);
		// Helper 18 shown at step 43 is replaced by helper 19, which step 46 hides after its
		// delay.
		MainMenuManager.inst.tutorial_helpers[19].SetActive(true);
	}

	public IEnumerator Step_46(string text, float timer)
	{
		yield return new WaitForSeconds(timer);
		PveDialog.inst.OpenDialog(TutorialManager.txt, 46);
		MainMenuManager.inst.tutorial_helpers[19].SetActive(false);
		yield break;
	}

	private static void Step_47(string txt)
	{
		// Steps 47 to 50 show helpers 20 and 21 and hide each one at the following dialog step.
		MainMenuManager.inst.tutorial_helpers[20].SetActive(true);
	}

	private static void Step_48(string txt)
	{
		PveDialog.inst.OpenDialog(txt, 48);
		MainMenuManager.inst.tutorial_helpers[20].SetActive(false);
	}

	private static void Step_49(string txt)
	{
		MainMenuManager.inst.tutorial_helpers[21].SetActive(true);
	}

	private static void Step_50(string txt)
	{
		PveDialog.inst.OpenDialog(txt, 50);
		MainMenuManager.inst.tutorial_helpers[21].SetActive(false);
	}

	private static void Step_51(string txt)
	{
		// The tween of helper 22's first child gets helper 23's local position as its end point
		// before the helper is activated.
		MainMenuManager.inst.tutorial_helpers[22].transform.GetChild(0).GetComponent<TweenPosition>().to = MainMenuManager.inst.tutorial_helpers[23].transform.localPosition;
		MainMenuManager.inst.tutorial_helpers[22].SetActive(true);
	}

	private static void Step_52(string txt)
	{
		PveDialog.inst.OpenDialog(txt, 52);
		MainMenuManager.inst.tutorial_helpers[22].SetActive(false);
	}
}
