/*
 * Plays hit feedback in battle: it picks a flash colour per element, shows a pooled damage number
 * at the target, restarts the tween on the target's parent, and on critical hits shakes the camera
 * and briefly slows battle time. Effects spawned here are parented under this object, muted when
 * the sound option is off, and put on the "Fx" layer.
 */
using DG.Tweening;
using UnityEngine;
using ClientEnum;
using ClientStructure;
using Client;

public class HitFxManager : SingletonLocal<HitFxManager>
{
    [SerializeField]
    public Color hitFlashColorNormal;
    [SerializeField]
    public Color hitFlashColorFire;
    [SerializeField]
    public Color hitFlashColorIce;
    [SerializeField]
    public Color hitFlashColorWind;
    [SerializeField]
    public Color hitFlashColorDark;
    [SerializeField]
    public Color hitFlashColorLight;

    public Shader fillShader;
    public Shader destroyShader;

    Transform uiRootTrans;
    public DamageUI damageUI;
    public DOTweenAnimation camShakeTween;

    [SerializeField]
    public float stopDieTimeScale = 0.1f;
    [SerializeField]
    public float stopDieDelay = 0.1f;
    [SerializeField]
    public float stopDieTimeDur = 1f;
    [SerializeField]
    public float stopCriTimeScale = 0.1f;
    [SerializeField]
    public float stopCriDelay = 0.1f;
    [SerializeField]
    public float stopCriTimeDur = 1f;
    [SerializeField]
    public float hitKnockBackDistance = 0.1f;

    /// <summary>
    /// The root is looked up by name only while unset; if no "InstanceRoot" object exists it stays
    /// null and is passed as the parent to PopObj.
    /// </summary>
    public void OnEnable()
    {
        if (uiRootTrans == null)
        {
            GameObject _go = GameObject.Find("InstanceRoot");
            if (_go != null)
                uiRootTrans = _go.transform;
        }
    }

    public Color GetHitFlashColor(ElementType _type)
    {
        switch (_type)
        {
            case ElementType.Fire:
                return hitFlashColorFire;
            case ElementType.Ice:
                return hitFlashColorIce;
            case ElementType.Wind:
                return hitFlashColorWind;
            case ElementType.Dark:
                return hitFlashColorDark;
            case ElementType.Light:
                return hitFlashColorLight;
            default:
                return hitFlashColorNormal;

        }
    }

    public void OnTakeDamage(DamageInfo _info)
    {
        DamageUI _ui = SingletonLocal<ObjPoolManager>.Instance.PopObj(ObjPoolType.DamageUI, uiRootTrans).GetComponent<DamageUI>();
        _ui.gameObject.SetActive(true);
        Vector3 _headWorldPos = _info.Target.GetBoneWorldPos(BoneNames.head);
        _headWorldPos.y += 0.5f;
        // The label sits 0.4 above the target's pivot, and the Vector2 conversion zeroes z: a
        // target at (3, 1, 5) gives (3, 1.4, 0).
        _ui.transform.position = new Vector2(_info.Target.transform.position.x, _info.Target.transform.position.y + 0.4f);
        _ui.ShowDamage(_info);

        // Target must have a parent transform, because the hit tween is read from the parent.
        DOTweenAnimation _animCtrl = _info.Target.transform.parent.GetComponent<DOTweenAnimation>();
        if (_animCtrl != null)
            _animCtrl.DORestart();

        if (_info.IsCri)
        {
            camShakeTween.DORestart();
            // With the default critical settings, battle time drops to 0.1 after 0.1 seconds and
            // returns to 1 after one real second.
            StopTime(stopCriDelay, stopCriTimeDur, stopCriTimeScale);
        }
    }

    public void CreateFxObj(GameObject _obj, Vector3 _worldPos)
    {
        GameObject _effect = Instantiate<GameObject>(_obj);
        Util.ChangeParent(this.transform, _effect.transform, false);
        _effect.transform.position = _worldPos;

        if (!SingletonLocal<GameDataManager>.Instance.optionInfo.IsSound)
        {
            AudioSource _soundSource = _effect.GetComponent<AudioSource>();
            if (_soundSource != null)
                _soundSource.enabled = false;
        }

        NGUITools.SetChildLayer(_effect.transform, LayerMask.NameToLayer("Fx"));
    }

    /// <summary>
    /// This overload uses the death settings instead of the critical ones.
    /// </summary>
    public void StopTime()
    {
        StartCoroutine(StopFrame(stopDieDelay, stopDieTimeDur, stopDieTimeScale));
    }
    public void StopTime(float _delay, float _stopTime, float _timeScale)
    {
        StartCoroutine(StopFrame(_delay, _stopTime, _timeScale));
    }
    System.Collections.IEnumerator StopFrame(float _delay, float _stopTime, float _timeScale)
    {
        // WaitForSeconds counts scaled time, so the delay stretches if Time.timeScale is already
        // low.
        yield return new WaitForSeconds(_delay);
        SingletonLocal<TimeScaleManager>.Instance.SetBattleTimeScale(_timeScale);
        // The realtime wait keeps the slowdown's length independent of time scale. Each run resets
        // the scale to 1, so when runs overlap, the first one to finish restores normal speed.
        yield return new WaitForSecondsRealtime(_stopTime);
        SingletonLocal<TimeScaleManager>.Instance.SetBattleTimeScale(1f);
    }


    /// <summary>
    /// Polls the unscaled clock each frame until the delay has passed.
    /// </summary>
    static System.Collections.IEnumerator WaitForRealTime(float _delay)
    {
        float pauseEndTime = Time.realtimeSinceStartup + _delay;
        while (Time.realtimeSinceStartup < pauseEndTime)
        {
            yield return 0;
        }
    }
}
