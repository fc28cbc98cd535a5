/*
 * Moves a decorative Spine creature across the screen at random intervals. After a random wait it
 * appears just off the left or right edge at a random height. It accelerates toward a speed of one
 * unit per frame, sometimes turning back once. Once no corner of its widget lies inside the screen
 * rectangle measured at Start, it stops and schedules the next pass. Only patternList[0] is ever
 * moved.
 */
using UnityEngine;
using System.Collections;
using Spine.Unity;
using System.Collections.Generic;

public class FlyRewardUI : MonoBehaviour
{

    [System.Serializable]
    public class PatternSet
    {
        public Transform rootTrans;
        public Transform attTrans;
    }

    public UIPanel panel;
    public SkeletonAnimation flyObj;
    public UIWidget flyWidget;
    public List<PatternSet> patternList;

    public Rect screenRect;

    public float speed = 8f;
    public float acceleration = 30f;

    bool isMove;
    bool isDelay;
    float elapsedTime;
    float reverseTime;
    float delay;

    public UIWidget widget;

    float dir;

    public float currentSpeed;
    public float targetSpeed;

    // Use this for initialization
    public void Start()
    {
        isMove = false;
        StartDelay();
        Vector3[] corners = widget.worldCorners;

        // corners[0] and corners[2] are the opposite corners of the widget, so the rect covers its
        // full world area.
        screenRect = new Rect(corners[0].x, corners[0].y, corners[2].x - corners[0].x, corners[2].y - corners[0].y);
    }

    void StartDelay()
    {
        isDelay = true;
        // Integer Random.Range excludes the maximum, so the wait is a whole 5 to 9 seconds.
        delay = Random.Range(5, 10);

        StopCoroutine(DelayStart(delay));
        StartCoroutine(DelayStart(delay));
    }

    void Update()
    {
        if (isMove)
        {
            Vector3[] corners = flyWidget.worldCorners;
            bool screenRectWidgetIn = false;

            // The creature counts as visible while any one corner is inside the rect.
            foreach (Vector3 point in corners)
            {
                if (screenRect.Contains(point))
                {
                    screenRectWidgetIn = true;
                    break;
                }
            }

            elapsedTime += Time.deltaTime;

            if (screenRectWidgetIn == false)
            {
                isMove = false;
                StartDelay();
            }
            else
            {
                // Zero means no reversal is planned for this pass; otherwise the direction flips
                // once when the time is reached.
                if (reverseTime != 0 && reverseTime <= elapsedTime)
                {
                    reverseTime = 0f;
                    targetSpeed *= -1f;
                }

                SetDir();
                
                currentSpeed = IncrementTowards(currentSpeed, targetSpeed, acceleration);

                // currentSpeed is added once per frame, so movement speed depends on frame rate.
                patternList[0].rootTrans.localPosition = new Vector3(patternList[0].rootTrans.localPosition.x + currentSpeed, patternList[0].rootTrans.localPosition.y, patternList[0].rootTrans.localPosition.z);
            }
        }
    }

    /// <summary>
    /// Moves n toward target by a * deltaTime without overshooting. For example, with n = 0, target
    /// = 1, a = 30 and deltaTime 0.02, n becomes 0.6, then 1.2 passes the target and 1 is returned.
    /// It also stores the sign of the gap in dir, so SetDir turns the sprite as soon as a reversal
    /// starts.
    /// </summary>
    private float IncrementTowards(float n, float target, float a)
    {
        if (n == target) return n;
        dir = Mathf.Sign(target - n); // must n be increased or decreased to get closer to target
        n += a * Time.deltaTime * dir;
        return (dir == Mathf.Sign(target - n)) ? n : target; // if n has now passed target then return target, otherwise return n
    }

    //해당 delay만큼 대기후 
    IEnumerator DelayStart(float _delay)
    {
        yield return new WaitForSeconds(_delay);
        isMove = true;

        int rndX = Random.Range(0, 2);

        // Integer range, so y lies between -80 and 99.
        float y = Random.Range(-80, 100);

        if (rndX == 0)
        {
            // Screen.width / 2 is integer division; at width 1080 the start x is -570, 30 units
            // past the left edge.
            float x = -(Screen.width / 2) - 30f;
            patternList[0].rootTrans.localPosition = new Vector3(x, y);
            dir = 1f;
            targetSpeed = 1f;
        }
        else
        {
            float x = (Screen.width / 2) + 30f;
            patternList[0].rootTrans.localPosition = new Vector3(x, y);
            dir = -1f;
            targetSpeed = -1f;
        }

        currentSpeed = 0f;

        // Values 0, 1 and 2 out of 0 to 9 give a 30% chance that this pass reverses.
        int rndRe = Random.Range(0, 10);
        if (rndRe < 3)
        {
            reverseTime = Random.Range(2f, 5f);
        }
        else
        {
            reverseTime = 0f;
        }

        elapsedTime = 0f;

        Client.Util.ChangeParent(patternList[0].attTrans, flyObj.transform, false);
        SetDir();
        yield return 0;
    }

    void SetDir()
    {
        if (dir > 0)
        {
            // The sprite's x scale is negative while the direction is rightward.
            flyObj.transform.localScale = new Vector3(-1f, 1f, 1f);
        }
        else
        {
            flyObj.transform.localScale = new Vector3(1f, 1f, 1f);
        }
    }

    public void OnClickObj()
    {
    }
}
