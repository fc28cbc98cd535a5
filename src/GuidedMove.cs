/*
 * Flies an object in the XY plane toward a target transform along a curving path. Init or
 * InitWithAngle sets the position, the start direction, a random turn rate and top speed, and
 * plays any ParticleSystem on the object. Each Update, UpdateDir first bends the direction toward
 * the target by a growing amount. Move then ramps the speed over maxDur seconds and steps along
 * that direction. Within 0.05 units of the target, the object stops. After a delay, it passes
 * itself to OnComplete, or is destroyed if no callback is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuidedMove : MonoBehaviour
{
    public Transform targetTrans;

    public System.Action<GameObject> OnComplete;

    private float maxSpeed = 0.04f;
    private float rotRate = 0.1f;
    private float maxDur = 2f;

    private bool isRun = true;

    private float elapsedTime = 0f;

    private float destroyDelay = 1f;

    private Vector3 curDir;

    private float curSpeed = 0f;
    private bool isSetAng = false;
    public float angle = 0;

    public void Init(Transform _target, Vector3 _startPos)
    {
        // The integer overload excludes the maximum, so the start angle is a whole degree from 0
        // to 359.
        float ang = Random.Range(0, 360);

        // Rotating +X about the Z axis keeps the direction in the XY plane.
        curDir = (Quaternion.AngleAxis(ang, Vector3.forward) * Vector3.right).normalized;

        transform.position = _startPos;
        targetTrans = _target;

        rotRate = Random.Range(0.02f, 0.1f);
        maxSpeed = Random.Range(0.01f, 0.04f);

        if(GetComponent<ParticleSystem>() != null)
        {
            GetComponent<ParticleSystem>().Play();
        }

        elapsedTime = 0f;

        isRun = true;
        isSetAng = false;
    }

    public void InitWithAngle(Transform _target, Vector3 _startPos, float _startAng)
    {
        Init(_target, _startPos);
        // Replaces only the random start direction; turn rate and speed stay randomized.
        curDir = (Quaternion.AngleAxis(_startAng, Vector3.forward) * Vector3.right).normalized;
    }

    void Move()
    {
        // Speed ramps linearly from 0. For example, after 1 of 2 seconds with maxSpeed 0.04, the
        // object moves 0.02 units per frame, because the step is not scaled by deltaTime.
        float time = Mathf.Clamp01(elapsedTime / maxDur);
        curSpeed = (time * maxSpeed);

        Vector3 targetPos = targetTrans.position;
        Vector3 pos = transform.position;

        targetPos.z = 0f;

        pos.z = 0f;

        float dis = Vector3.Distance(targetPos, pos);

        Vector3 dir = curDir * curSpeed;

        // Once the ramp completes, the direction snaps straight at the target and curving stops.
        if(time >= 1f)
        {
            curDir = (targetPos - pos).normalized;
            dir = curDir * curSpeed;
        }

        // Inside 0.1 units, each frame moves at 30% speed and multiplies rotRate by 1.3, which
        // compounds.
        if(dis < 0.1f)
        {
            dir *= 0.3f;
            rotRate *= 1.3f;
        }

        // Translate uses the object's local axes by default. The z position is then zeroed to stay
        // in the plane.
        transform.Translate(dir);
        transform.position = new Vector3(transform.position.x, transform.position.y, 0f);

        // The distance is measured before this frame's step, so arrival is checked against the
        // previous position.
        if(dis < 0.05f)
        {
            if(GetComponent<ParticleSystem>() != null)
            {
                GetComponent<ParticleSystem>().Stop();

                // With particles, emission stops and removal waits destroyDelay (1 second).
                // Otherwise removal happens after a zero-second wait.
                StartCoroutine(DestroyAfterDelay(destroyDelay));
            }
            else
            {
                StartCoroutine(DestroyAfterDelay(0f));
            }


            isRun = false;
        }
    }

    void UpdateDir()
    {
        elapsedTime += Time.deltaTime;

        // The factor is rotRate times elapsed seconds cubed and is not clamped. With rotRate 0.1,
        // it is 0.1 at 1 second and 0.8 at 2 seconds.
        float value = easeInCubic(0f, rotRate, elapsedTime);

        Vector3 dir = (targetTrans.position - transform.position);
        // Both vectors lie in XY, so the cross product points along plus or minus Z. Its sign
        // picks the side the target lies on.
        Vector3 cross = Vector3.Cross(curDir, dir);
        cross.Normalize();

        // Atan2(x, y) gives each heading in degrees measured from +Y, so angle holds the gap
        // between the two headings.
        var angle1 = (Mathf.Atan2(dir.x, dir.y) * 180f) / Mathf.PI;
        var angle2 = (Mathf.Atan2(curDir.x, curDir.y) * 180f) / Mathf.PI;
        if(angle2 > angle1)
        {
            angle = angle2 - angle1;
        }
        else if(angle1 > angle2)
        {
            angle = angle1 - angle2;
        }
        if(angle < 0f)
        {
            angle += 360f;
        }
        else if(angle > 360f)
        {
            angle -= 360f;
        }
        
        // After rotating by angle times the factor, z is dropped and the vector renormalized to
        // stay a planar unit direction.
        curDir = Quaternion.AngleAxis(angle * value, cross) * curDir;
        curDir.z = 0f;
        curDir.Normalize();
    }

    void Update()
    {
        if(isRun)
        {
            UpdateDir();
            Move();
        }
    }

    float easeInCubic(float start, float end, float value)
    {
        end -= start;
        return end * value * value * value + start;
    }

    IEnumerator DestroyAfterDelay(float _delay)
    {
        yield return new WaitForSeconds(_delay);

        // When a callback is set, it receives the GameObject and this component does not destroy
        // it.
        if(OnComplete != null)
        {
            OnComplete(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
