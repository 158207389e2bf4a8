/*
 * Shows a paged dialog, taken from a quest or from given text. On closing it opens the quest
 * window and advances the tutorial. The text is split into pages at '@'. NextText steps through
 * the pages, ignoring taps within a second of the last page change, and Off runs after the last
 * page. The static isOpen flag lets other components, such as BattleDeck, react while the dialog
 * is visible. tutorialStep selects the anchor layouts and decides which battle helper is revealed.
 */
using UnityEngine;
using System;

/// <summary>
/// Установка выбранного квеста.
/// </summary> 
public class PveDialog : MonoBehaviour
{
    public static PveDialog inst = null;

    public PveLogic logic;

    public UILabel text;

    public UIAnchor chatGo;
    public GameObject tapGo;

    #region TutorialMode
    public UIAnchor mageUI;
    #endregion

    private QuestInfo _info;
    private string[] pages;
    private int curPage = 0;
    private int tutorialStep = 0;
    private float waitTime;
    public static bool isOpen = false;           // показывается ли диалог
    private bool isQuest = true;

    public void Init()
    {
        inst = this;
    }

    /// <summary>
    /// Запуск диалога из квеста
    /// </summary>
    public void OpenDialog(QuestInfo info)
    {
        isQuest = true;
        _info = info;
        // A dialog of "0" or empty goes straight to Off, so the quest window still opens and the
        // tutorial still advances.
        if (info.dialog == "0" || info.dialog == string.Empty)
        {
            Off();
            return;
        }

        curPage = 0;
        // Empty segments are dropped, so "a@@b" gives two pages.
        pages = info.dialog.Split(new char[] { '@' }, StringSplitOptions.RemoveEmptyEntries);
        text.text = pages[curPage];



        #region TutorialMode
        // Step 18 keeps the top-right layout set by the text overload; other tutorial steps center
        // the chat bubble.
        if (TutorialManager.tutorialMode && tutorialStep != 18)
        {
            chatGo.pixelOffset = new Vector2(-166f, 130f);
            chatGo.relativeOffset = new Vector2(0f, 0f);
            chatGo.side = UIAnchor.Side.Center;
            chatGo.enabled = true;
        }
        // The tap hint shows only while the tutorial's curStep is below 3.
        if (TutorialManager.tutorialMode && TutorialManager.curStep < 3)
            tapGo.SetActive(true);
        else
            tapGo.SetActive(false);


        #endregion

        this.gameObject.SetActive(true);
        isOpen = true;
    }
    /// <summary>
    /// Запуск диалога в обучении
    /// </summary>
    public void OpenDialog(QuestInfo info,int _step)
    {
        // The step is set before delegating, so the step checks inside OpenDialog and Off use it.
        tutorialStep = _step;
        OpenDialog(info);
    }
    /// <summary>
    /// Запуск своего диалога
    /// </summary>
    public void OpenDialog(string _text,int _step)
    {
        isQuest = false;
        tutorialStep = _step;

        if (_step == 18)
        {
            Debug.Log("step 18");
            chatGo.relativeOffset = new Vector2(-0.42f, -0.21f);
            chatGo.pixelOffset = new Vector2(0f, 0f);
            chatGo.side = UIAnchor.Side.TopRight;
            mageUI.relativeOffset = new Vector2(0.12f, 0f);
            mageUI.enabled = true;
            chatGo.enabled = true;
        }
        else
        {
            chatGo.pixelOffset = new Vector2(-166f, 130f);
            chatGo.relativeOffset = new Vector2(0f, 0f);
            chatGo.side = UIAnchor.Side.Center;
            chatGo.enabled = true;
        }


        // By the time empty text closes the dialog here, the anchors have already been placed
        // above.
        if (_text == "0" || _text == string.Empty)
        {
            Off();
            return;
        }

        curPage = 0;
        pages = _text.Split(new char[] { '@' }, StringSplitOptions.RemoveEmptyEntries);
        text.text = pages[curPage];

        this.gameObject.SetActive(true);
        isOpen = true;
        // Taps within one second of opening are ignored by NextText.
        waitTime = Time.time + 1;
    }

    public void NextText()
    {
        // Step 16 bypasses the one-second tap delay.
        if (waitTime > Time.time && tutorialStep != 16) return;

        if (curPage + 1 < pages.Length)
        {
            curPage++;
            text.text = pages[curPage];

        }
        else
        {
            #region TutorialMode
            // On the last page, steps 7 and 10 reveal battle helpers 3 and 4 before the dialog
            // closes.
            if (tutorialStep == 7)
                BattleGUIManager.inst.tutorialHelper[3].SetActive(true);

            if (tutorialStep == 10)
                BattleGUIManager.inst.tutorialHelper[4].SetActive(true);

            #endregion
            Off();
        }
        waitTime = Time.time + 1;
    }

    /// <summary>
    /// При выключении открываем окно квеста, если это был квест и завершаем шаг в обучении;
    /// </summary>
    private void Off()
    {
        curPage = 0;
        isOpen = false;
        this.gameObject.SetActive(false);

        if (isQuest)
            logic.OpenPveWindow(_info);


        #region TutorialMode
        if (tutorialStep == 18)
        {
            mageUI.relativeOffset = new Vector2(0f, 0f);
            mageUI.RunUpdate();
        }
        // The requested step is the current one plus one, e.g. step 7 asks for step 8.
        if (TutorialManager.tutorialMode)
            EventManager.NextTutorialStep(tutorialStep + 1);

        #endregion

    }
}
