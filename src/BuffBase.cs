/*
 * Once Init has run, an enabled component adds up frame time and every tickTime seconds calls the
 * owner's HP or MP regeneration, chosen by its stat type; it stops ticking while paused, without
 * an owner or stat, or while the owner is dead, and turns itself off after one tick when not
 * looping or once duration has passed.
 */
using UnityEngine;

// 캐릭터의 HP/MP 자연 회복 (일정 간격마다 CharacterBase 의 회복 함수를 부른다)
public class BuffBase : MonoBehaviour
{
    // 회복 간격 (초)
    public float tickTime = 1f;

    private CharacterBase owner;
    private ClientEnum.ModType type;
    private float duration;     // 0 이하면 끝나지 않는다
    private bool isLoop;        // false 면 한 번만 적용
    private bool isPause;
    private float tickTimer;
    private float elapsedTime;

    public void Init(CharacterBase _owner, ClientEnum.ModType _type, float _duration, bool _isLoop)
    {
        owner = _owner;
        type = _type;
        duration = _duration;
        isLoop = _isLoop;
        isPause = false;
        tickTimer = 0f;
        elapsedTime = 0f;
        enabled = true;
    }

    public void Pause(bool _isPause)
    {
        isPause = _isPause;
    }

    void Update()
    {
        // Elapsed time does not grow while paused or dead, so those spells use no duration.
        if (owner == null || isPause || owner.stat == null || owner.state == ClientEnum.CharacterState.Die)
        {
            return;
        }

        tickTimer += Time.deltaTime;
        elapsedTime += Time.deltaTime;

        if (tickTimer >= tickTime)
        {
            // Subtracting keeps the leftover, e.g. a 1.3 s frame with tickTime 1 leaves 0.3; at
            // most one tick happens per frame.
            tickTimer -= tickTime;
            Apply();

            if (isLoop == false)
            {
                enabled = false;
                return;
            }
        }

        if (duration > 0f && elapsedTime >= duration)
        {
            enabled = false;
        }
    }

    void Apply()
    {
        // Types missing from FinalDict, and types other than hpRec and mpRec, do nothing.
        if (owner.stat.FinalDict == null || owner.stat.FinalDict.ContainsKey(type) == false)
        {
            return;
        }

        switch (type)
        {
            case ClientEnum.ModType.hpRec:
                owner.RegenerationHp();
                break;
            case ClientEnum.ModType.mpRec:
                owner.RegenerationMp();
                break;
        }
    }
}
