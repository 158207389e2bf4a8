/*
 * Shows a number in a HUD label with tween animation. EndAnim hides the object, rewinds and
 * re-enables every tweener and moves it back to the position recorded in Awake, so each
 * ShowNegativ replays the animation from its start.
 */
using UnityEngine;

public class HudComponent : MonoBehaviour
{
    public UITweener[] tweeners;
    public UILabel hudText;
    public Color32 negativColor;
    public Color32 positivColor;

    private Vector3 startPos;
    private Transform cachedTransform;

    public Transform me
    {
        get
        {
            if (cachedTransform == null)
                cachedTransform = transform;
            return cachedTransform;
        }
    }

    void Awake()
    {
        startPos = me.position;
    }

    public void ShowNegativ(int value)
    {
        EndAnim();
        // After the reset, negative values leave the HUD hidden; zero and above are shown as plain
        // text in negativColor.
        if (value >= 0)
        {
            hudText.text = value + "";
            hudText.color = negativColor;
            me.gameObject.SetActive(true);
        }
    }

    public void EndAnim()
    {
        me.gameObject.SetActive(false);
        foreach (UITweener tweener in tweeners)
        {
            tweener.ResetToBeginning();
            tweener.enabled = true;
        }
        me.position = startPos;
    }
}
