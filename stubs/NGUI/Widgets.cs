// Replacement for NGUI (UI kit), written from its callers: the widgets and controls (UIWidget,
// UISprite, UILabel, UIInput, UIProgressBar/UISlider, UIPopupList, UIButtonColor/UIButton) that the
// game's scripts in src set and read. Nothing is drawn; the values are kept for reading back.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public int depth;
    public int width = 100;
    public int height = 100;

    // The alpha is the color's alpha, as the callers fade sprites through it.
    public float alpha
    {
        get { return color.a; }
        set { color.a = value; }
    }
}

public class UIBasicSprite : UIWidget
{
}

public class UISprite : UIBasicSprite
{
    public string spriteName;
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UIInput : MonoBehaviour
{
    public string value = "";
}

public class UIProgressBar : MonoBehaviour
{
    [SerializeField] private float mValue = 1f;

    public float value
    {
        get { return mValue; }
        set { mValue = Mathf.Clamp01(value); }
    }
}

public class UISlider : UIProgressBar
{
}

public class UIPopupList : MonoBehaviour
{
    public string value;
}

public class UIButtonColor : MonoBehaviour
{
    public enum State { Normal, Hover, Pressed, Disabled }

    public Color defaultColor = Color.white;
    [SerializeField] private State mState = State.Normal;

    public State state
    {
        get { return mState; }
        set { SetState(value, false); }
    }

    // instant only matters for a color fade, which this replacement does not animate.
    public void SetState(State state, bool instant)
    {
        mState = state;
    }
}

public class UIButton : UIButtonColor
{
}
