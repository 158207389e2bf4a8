// Replacement for NGUI (UI kit), written from its callers: UITweener with TweenPosition, TweenScale
// and TweenRotation, as SpellHelper, swipeCardMini, HudComponent, twinStopHelper, TutorialManager and
// BattleGUIManager play, reverse, reset and restyle them.
using UnityEngine;

// Advances tweenFactor by Time.deltaTime / duration (after `delay`) while enabled, forward or in
// reverse. Once stops (disables itself) at the end, Loop wraps around, PingPong turns back.
public abstract class UITweener : MonoBehaviour
{
    public enum Style { Once, Loop, PingPong }

    public Style style = Style.Once;
    public float duration = 1f;
    public float delay;
    public float tweenFactor;

    [SerializeField] private float mDirection = 1f;
    private bool mStarted;
    private float mStartTime;

    protected void Update()
    {
        if (!mStarted)
        {
            mStarted = true;
            mStartTime = Time.time + delay;
        }
        if (Time.time < mStartTime) return;

        float step = duration > 0f ? Time.deltaTime / duration : 1f;
        tweenFactor += step * mDirection;

        if (style == Style.Loop)
        {
            if (tweenFactor > 1f) tweenFactor -= Mathf.Floor(tweenFactor);
            else if (tweenFactor < 0f) tweenFactor -= Mathf.Floor(tweenFactor);
        }
        else if (style == Style.PingPong)
        {
            if (tweenFactor > 1f) { tweenFactor = 1f - (tweenFactor - Mathf.Floor(tweenFactor)); mDirection = -mDirection; }
            else if (tweenFactor < 0f) { tweenFactor = -tweenFactor; tweenFactor -= Mathf.Floor(tweenFactor); mDirection = -mDirection; }
        }

        if (style == Style.Once && (mDirection > 0f ? tweenFactor >= 1f : tweenFactor <= 0f))
        {
            tweenFactor = Mathf.Clamp01(tweenFactor);
            Sample(tweenFactor, true);
            enabled = false;
        }
        else
        {
            Sample(tweenFactor, false);
        }
    }

    public void PlayForward() { Play(true); }

    public void PlayReverse() { Play(false); }

    void Play(bool forward)
    {
        mDirection = forward ? 1f : -1f;
        enabled = true;
    }

    // Back to the start of the current direction; the delay counts again.
    public void ResetToBeginning()
    {
        mStarted = false;
        tweenFactor = mDirection < 0f ? 1f : 0f;
        Sample(tweenFactor, false);
    }

    public void Sample(float factor, bool isFinished)
    {
        OnUpdate(Mathf.Clamp01(factor), isFinished);
    }

    protected abstract void OnUpdate(float factor, bool isFinished);
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    public Vector3 value
    {
        get { return transform.localPosition; }
        set { transform.localPosition = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Vector3.Lerp(from, to, factor);
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        transform.localScale = Vector3.Lerp(from, to, factor);
    }
}

// from and to are Euler angles; they are interpolated as angles, so 0 to 360 makes a full turn.
public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        transform.localRotation = Quaternion.Euler(Vector3.Lerp(from, to, factor));
    }
}
