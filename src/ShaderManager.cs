/*
 * Drives two effect components attached to the same object. One is a hit flash that fades from the
 * given phase to zero over the duration; the other is a destroy effect. Init needs a renderer, and
 * without one, flashes are ignored and destroy requests complete at once. Starting the destroy
 * cancels any running flash and blocks new ones.
 */
using System;
using UnityEngine;

// 캐릭터 쉐이더 연출 : 피격 시 색 번쩍임(CharacterMatColorHandler), 사망 시 소멸(DestroyFxHandler)
public class ShaderManager : MonoBehaviour
{
    private CharacterMatColorHandler colorHandler;
    private DestroyFxHandler destroyHandler;
    private bool isInit = false;
    private bool isDestroy = false;

    private bool isFlash = false;
    private Color flashColor;
    private float flashPhase;
    private float flashTime;
    private float flashDuration;

    public void Init(MeshRenderer _render)
    {
        isFlash = false;
        isDestroy = false;
        isInit = _render != null;
        if (isInit == false)
        {
            return;
        }

        colorHandler = Client.Util.AttachComponent<CharacterMatColorHandler>(gameObject);
        destroyHandler = Client.Util.AttachComponent<DestroyFxHandler>(gameObject);
        colorHandler.Init(_render);
        destroyHandler.Init(_render);
    }

    public void StartFlashEffect(Color _color, float _phase, float _duration)
    {
        // A flash that is already running is neither restarted nor extended.
        if (isInit == false || isFlash || isDestroy)
        {
            return;
        }

        flashColor = _color;
        flashPhase = _phase;
        flashTime = 0f;
        flashDuration = _duration;
        isFlash = true;
        colorHandler.UpdateColor(flashColor, flashPhase);
    }

    public void StartDestroyEffect(MeshRenderer _render, float _duration, Action _onComplete = null)
    {
        if (isInit == false || _render == null)
        {
            if (_onComplete != null)
            {
                // The callback still runs, so callers waiting on completion continue.
                _onComplete();
            }
            return;
        }

        isDestroy = true;
        if (isFlash)
        {
            isFlash = false;
            colorHandler.Finish();
        }
        destroyHandler.StartDestroyEffect(_render, _duration, _onComplete);
    }

    void Update()
    {
        if (isFlash == false)
        {
            return;
        }

        flashTime += Time.deltaTime;
        // A zero or negative duration jumps straight to the end. For example, a duration of 0.2
        // with 0.1 s elapsed gives 0.5, halfway from the phase down to 0.
        float time = flashDuration > 0f ? Mathf.Clamp01(flashTime / flashDuration) : 1f;
        colorHandler.UpdateColor(flashColor, Mathf.Lerp(flashPhase, 0f, time));

        if (time >= 1f)
        {
            isFlash = false;
            colorHandler.Finish();
        }
    }
}
