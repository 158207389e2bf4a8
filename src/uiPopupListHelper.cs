/*
 * UpdateText copies the popup list's selected value into the label.
 */
using UnityEngine;

public class uiPopupListHelper : MonoBehaviour
{
    public UILabel label;
    public UIPopupList list;

    public void UpdateText()
    {
        label.text = list.value;
    }
}
