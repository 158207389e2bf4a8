/*
 * Each frame, copies the GUI level-load progress into a slider and a truncated percent label, e.g.
 * 0.456 shows "45%".
 */
using UnityEngine;

public class LoadingBar : MonoBehaviour
{
    public UISlider slider;
    public UILabel persent;

    void Update()
    {
        if (slider != null)
        {
            slider.value = staticManager.gui.LoadLevelValue;
            persent.text = (int)(staticManager.gui.LoadLevelValue * 100) + "%";
        }
    }
}
