/*
 * Counts down to a target time and shows the remaining time as hours, minutes and seconds. By
 * default the target is the next midnight after TimeManager's current time.
 */
using UnityEngine;

public class RemainTimerUI : MonoBehaviour {

    public UILabel timeLabel;

    double remainSec;

    /// <summary>
    /// Start calls Init unconditionally, so an Init made before Start runs is replaced by the
    /// midnight countdown.
    /// </summary>
    void Start()
    {
        var t = SingletonLocal<TimeManager>.Instance.Now.AddDays(1);
        Init(new System.DateTime(t.Year, t.Month, t.Day, 0, 0, 0), SingletonLocal<TimeManager>.Instance.Now);
    }

    float elapsedDeltaTime = 0f;
    float updateTick = 1f;

    public void Init(System.DateTime _target, System.DateTime _curTime, float _updateTick = 1f)
    {
        updateTick = _updateTick;
        remainSec = (_target - _curTime).TotalSeconds;
        isInit = true;
    }

    bool isInit = false;

    void Update()
    {
        if (!isInit)
        {
            return;
        }

        // Unscaled time keeps the countdown running when the time scale changes.
        elapsedDeltaTime += Time.unscaledDeltaTime;
        // Only whole seconds are subtracted and the accumulator resets, e.g. 1.02 seconds elapsed
        // removes 1 and drops the 0.02.
        if(elapsedDeltaTime >= updateTick)
        {
            // 일반적인 상황 처리
            remainSec -= (long)elapsedDeltaTime;
            elapsedDeltaTime = 0f;

            var timeSpan = System.TimeSpan.FromSeconds(remainSec);
            // Hours, minutes and seconds of the span, e.g. 3725 seconds shows 01:02:05; days are
            // not shown.
            timeLabel.text = string.Format("{0:D2}:{1:D2}:{2:D2}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
        }
    }
}
