using System;
using UnityEngine;

// 스테이지 실패 연출 UI (StageNameUI 와 같이 트윈이 끝나면 onFinish 를 알린다)
public class FailUI : MonoBehaviour
{
    public TweenAlpha tween;
    public Action onFinish;

    void OnEnable()
    {
        tween.eventReceiver = gameObject;
        tween.callWhenFinished = "OnTweenFinish";
        tween.ResetToBeginning();
        tween.PlayForward();
    }

    /// <summary> 트윈이 끝났을 때 실행 </summary>
    public void OnTweenFinish()
    {
        if (onFinish != null)
        {
            onFinish();
        }
    }
}
