// Stand-in for NGUI's UIProgressBar and UISlider, with this project's SetStep/curStep: the value snaps to numberOfSteps.
using System;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
    public int numberOfSteps = 0;
    [SerializeField] float mValue = 1f;

    public float value
    {
        get
        {
            if (numberOfSteps > 1) return (float)Math.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1);
            return mValue;
        }
        set { mValue = Mathf.Clamp01(value); }
    }
}

public class UISlider : UIProgressBar
{
    public void SetStep(float value01) { value = value01; }

    // The step the value sits on (0 when the slider is continuous).
    public int curStep { get { return numberOfSteps > 1 ? (int)Math.Round(value * (numberOfSteps - 1)) : 0; } }
}
