/*
 * Sets the _FillColor and _FillPhase shader values on one renderer through a
 * MaterialPropertyBlock, so the values are set per renderer. Init must run before any other call.
 * It chooses the renderer, creates the block, caches the property IDs and records the material's
 * current fill color, which Finish writes back. UpdateColor and Finish push their values
 * immediately. StartFlashEffect only records a target color, phase and duration and sets
 * isPlaying.
 */
using UnityEngine;

public class CharacterMatColorHandler : MonoBehaviour
{
    public Renderer render;

    MaterialPropertyBlock matPropertyBlock;

    Color startColor;
    Color targetColor;

    float startPhase;
    float targetPhase;
    float curDuration;
    float targetDuration;


    int fillColorIndex;
    int fillPhaseIndex;

    bool isPlaying = false;

    /// <summary>
    /// A null argument falls back to the Renderer on this same GameObject.
    /// </summary>
    public void Init(Renderer _render = null)
    {
        if(_render == null)
        {
            render = GetComponent<Renderer>();
        }
        else
        {
            render = _render;
        }

        matPropertyBlock = new MaterialPropertyBlock();
        render.SetPropertyBlock(matPropertyBlock);

        // Cached IDs let UpdateColor and Finish avoid looking up the property strings on every
        // call.
        fillColorIndex = Shader.PropertyToID("_FillColor");
        fillPhaseIndex = Shader.PropertyToID("_FillPhase");

        startColor = render.material.GetColor("_FillColor");
    }

    public void StartFlashEffect(Color _targetColor, float _phase, float _duration)
    {
        // While isPlaying is set, later flash requests are dropped instead of replacing the
        // current target.
        if(isPlaying)
        {
            return;
        }

        targetColor = _targetColor;
        targetPhase = _phase;
        curDuration = 0f;
        targetDuration = _duration;

        isPlaying = true;
    }

    public void UpdateColor(Color _color, float _phase)
    {
        matPropertyBlock.SetColor(fillColorIndex, _color);
        matPropertyBlock.SetFloat(fillPhaseIndex, _phase);
        render.SetPropertyBlock(matPropertyBlock);
    }

    public void Finish()
    {
        matPropertyBlock.SetColor(fillColorIndex, startColor);
        matPropertyBlock.SetFloat(fillPhaseIndex, startPhase);
        render.SetPropertyBlock(matPropertyBlock);
    }
}
