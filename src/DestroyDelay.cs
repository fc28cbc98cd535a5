/*
 * Each enable destroys the object after delay unscaled seconds, and disabling, including the
 * destroy itself, runs OnDisableCallBack.
 */
using System;
using System.Collections;
using UnityEngine;

// 연출 오브젝트를 일정 시간 뒤 제거하고, 꺼질 때 콜백을 알려준다
public class DestroyDelay : MonoBehaviour
{
    public float delay = 2f;
    public Action OnDisableCallBack;

    void OnEnable()
    {
        StartCoroutine(DestroyCoroutine());
    }

    IEnumerator DestroyCoroutine()
    {
        yield return new WaitForSecondsRealtime(delay);
        Destroy(gameObject);
    }

    void OnDisable()
    {
        if (OnDisableCallBack != null)
        {
            // The callback is cleared before it is invoked, so it runs at most once per
            // assignment.
            Action callBack = OnDisableCallBack;
            OnDisableCallBack = null;
            callBack();
        }
    }
}
