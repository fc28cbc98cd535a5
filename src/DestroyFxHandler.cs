/*
 * Runs a one-shot shader effect on one MeshRenderer, raising _Distortion from 0 to 1 over a given
 * duration and then calling a completion callback once. StartDestroyEffect caches the property IDs
 * and builds a new property block. It seeds _Size with a random value, zeroes _Distortion and
 * _Alpha, and sets isPlay. Update then advances with scaled time until the ratio reaches 1. Init
 * only swaps the renderer and clears the flag and timer.
 */
using UnityEngine;

public class DestroyFxHandler : MonoBehaviour
{
    MeshRenderer render;

    MaterialPropertyBlock matPropertyBlock;

    int distortionIndex;
    int seedIndex;

    float seed = 0f;

    float curDuration = 0f;
    float targetDuration = 0f;

    bool isPlay = false;

    System.Action OnComplete;

    public void Init(MeshRenderer _render)
    {
        render = _render;
        isPlay = false;

        curDuration = 0f;

    }

    public void StartDestroyEffect(MeshRenderer _render, float _duration, System.Action _onComplete)
    {
        render = _render;
        distortionIndex = Shader.PropertyToID("_Distortion");
        seedIndex = Shader.PropertyToID("_Size");

        matPropertyBlock = new MaterialPropertyBlock();

        // The random _Size seed ranges from 0.1 to 1 and is fixed for the whole run.
        seed = Random.Range(0.1f, 1f);
        matPropertyBlock.SetFloat(seedIndex, seed);
        matPropertyBlock.SetFloat(distortionIndex, 0f);
        matPropertyBlock.SetFloat("_Alpha", 0f);
        render.SetPropertyBlock(matPropertyBlock);

        curDuration = 0f;
        targetDuration = _duration;

        OnComplete = _onComplete;

        isPlay = true;
    }

    private void Update()
    {
        if(isPlay == false)
        {
            return;
        }

        curDuration += Time.deltaTime;

        // For example, a 2 second duration gives 0.5 after 1 second. A duration of 0 gives
        // infinity, which is clamped to 1, so the effect ends on its first Update.
        float time = Mathf.Clamp01(curDuration / targetDuration);
        // Lerp from 0 to 1 returns time itself, so the distortion grows linearly.
        float result = Mathf.Lerp(0f, 1f, time);

        matPropertyBlock.SetFloat(distortionIndex, result);
        render.SetPropertyBlock(matPropertyBlock);

        if(time >= 1f)
        {
            // The finished state is written as 0.9999 rather than 1.
            matPropertyBlock.SetFloat(distortionIndex, 0.9999f);
            render.SetPropertyBlock(matPropertyBlock);
            // The flag is cleared before the callback, so a callback that calls StartDestroyEffect
            // again keeps the new run.
            isPlay = false;
            if(OnComplete != null)
            {
                OnComplete();
            }
        }
    }
}
