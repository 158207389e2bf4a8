/*
 * Forwards press events to its card and, during the tutorial, hides battle helper 4, which
 * PveDialog shows after tutorial step 10.
 */
using UnityEngine;

public class OnHoverCards : MonoBehaviour
{
    public CardTemplate card;

    public void OnPress(bool isHover)
    {
        card.OnPress(isHover);

        #region TutorialMode
        if (TutorialManager.tutorialMode)
            BattleGUIManager.inst.tutorialHelper[4].SetActive(false);
        #endregion
    }
}
