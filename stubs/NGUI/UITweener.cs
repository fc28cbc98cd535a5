// Stand-in for NGUI's UITweener and the tweens the game uses (TweenAlpha, TweenPosition, TweenScale, TweenTransform, TweenFill): they run on the engine clock and report when finished.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));
    public bool ignoreTimeScale = true;
    public float delay = 0f;
    public float duration = 1f;
    public GameObject eventReceiver;
    public string callWhenFinished;

    float mElapsed;
    bool mStarted;

    // Sets the tweened property at factor 0..1 (linear: animationCurve is kept for the callers but not evaluated).
    protected abstract void OnUpdate(float factor);

    // Runs when the tween starts from its beginning.
    protected virtual void OnStart() { }

    public void ResetToBeginning()
    {
        mElapsed = 0f;
        mStarted = true;
        OnStart();
        OnUpdate(0f);
    }

    public void PlayForward() { enabled = true; }

    void Update()
    {
        if (!mStarted) { mStarted = true; OnStart(); }
        mElapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (mElapsed < delay) return;
        float factor = duration > 0f ? (mElapsed - delay) / duration : 1f;
        if (factor < 1f) { OnUpdate(factor); return; }

        OnUpdate(1f);
        enabled = false;
        if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
            eventReceiver.SendMessage(callWhenFinished);
        var receiver = GetComponent<gu3.widget.UITweenEventReceiver>();
        if (receiver != null) receiver.OnTweenFinished();
    }

    protected static Vector3 Lerp(Vector3 a, Vector3 b, float f) { return a * (1f - f) + b * f; }
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void OnUpdate(float f)
    {
        var rect = GetComponent<UIRect>();
        if (rect != null) rect.alpha = from + (to - from) * f;
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;
    public bool worldSpace = false;

    protected override void OnUpdate(float f)
    {
        if (worldSpace) transform.position = Lerp(from, to, f);
        else transform.localPosition = Lerp(from, to, f);
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void OnUpdate(float f) { transform.localScale = Lerp(from, to, f); }
}

// Moves from `from` (or from where it stood), as it was when the tween started, to the position of `to`.
public class TweenTransform : UITweener
{
    public Transform from;
    public Transform to;
    Vector3 mStartPos;

    protected override void OnStart() { mStartPos = from != null ? from.position : transform.position; }

    protected override void OnUpdate(float f)
    {
        if (to != null) transform.position = Lerp(mStartPos, to.position, f);
    }
}

public class TweenFill : UITweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void OnUpdate(float f)
    {
        var sprite = GetComponent<UIBasicSprite>();
        if (sprite != null) sprite.fillAmount = from + (to - from) * f;
    }
}
