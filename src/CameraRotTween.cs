/*
 * Sways the transform's x and y Euler angles back and forth with a sine ease-in-out, each axis on
 * its own timer. Update advances both timers with unscaled time. When an axis finishes, the angle
 * it reached becomes the new base. SetValue then picks a new duration and an offset of the
 * opposite sign, so each axis keeps reversing direction. The z angle is always forced to 0.
 */
using UnityEngine;

public class CameraRotTween : MonoBehaviour
{
    private float xMin = -2.5f;
    private float xMax = 2.5f;
    private float yMin = -2.5f;
    private float yMax = 2.5f;

    
    private float xTarget = 0f;
    private float yTarget = 0f;

    private bool isXPlay = false;
    private bool isYPlay = false;


    private float prevX = 0f;
    private float prevY = 0f;

    private float curTimeX = 0f;
    private float durationX = 0f;

    private float curTimeY = 0f;
    private float durationY = 0f;

    Gyroscope gyro;

    void Start()
    {
        curTimeX = 0f;
        curTimeY = 0f;
        prevX = 0f;
        prevY = 0f;
        isXPlay = true;
        isYPlay = true;
        SetValue(0f, ref xTarget, ref durationX);
        SetValue(0f, ref yTarget, ref durationY);

    }

    void Update()
    {
        // Unscaled time keeps the sway running even when Time.timeScale is 0.
        curTimeX += Time.unscaledDeltaTime;
        curTimeY += Time.unscaledDeltaTime;

        if(curTimeX >= durationX)
        {
            prevX = transform.eulerAngles.x;
            // Passing the old target as _cur flips the sign. For example, a target of -2 yields a
            // new target between 1 and 2.5.
            SetValue(xTarget, ref xTarget, ref durationX);
            curTimeX = 0f;
        }

        if(curTimeY >= durationY)
        {
            prevY = transform.eulerAngles.y;
            SetValue(yTarget, ref yTarget, ref durationY);
            curTimeY = 0f;
        }

        // InOutSine runs from 0 to 1 over the duration, so the angle eases from prevX to prevX +
        // xTarget. For example, with base 0 and target -2, it is -1 halfway through.
        float x = InOutSine(curTimeX, durationX) * xTarget + prevX;
        float y = InOutSine(curTimeY, durationY) * yTarget + prevY;


        transform.eulerAngles = new Vector3(x, y, 0f);
    }

    /// <summary>
    /// Zero counts as non-negative, so Start's 0 makes the first swing negative. The duration is 5
    /// to 10 seconds, and the magnitude is 1 to 2.5 degrees.
    /// </summary>
    public void SetValue(float _cur, ref float _target, ref float _dur)
    {
        float sign = 1f;
        if(_cur >= 0f)
        {
            sign = -1f;
        }

        _dur = Random.Range(5f, 10f);
        _target = Random.Range(1f, 2.5f) * sign;
    }

    float InOutSine(float time, float duration = 1f)
    {
        // At time 0, cos is 1 and the result is 0. At time = duration, cos(PI) is -1 and the
        // result is 1. Halfway through, it gives 0.5.
        return -0.5f * (Mathf.Cos(Mathf.PI * time / duration) - 1f);
    }
}
