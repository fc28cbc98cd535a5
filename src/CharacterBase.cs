// 모든 캐릭터가 상속하고있는 클래스 생성 , 각종 관련 수치들 초기화 
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Spine;
using Spine.Unity;
using System;
using System.Linq;
using System.Reflection;

/// <summary>
/// Base for every battle character, built on a Spine skeleton. Init must run before anything else,
/// and eventPack and stat must already be set when it does. Init wires the Spine event and end
/// callbacks to OnAnimationEvent and OnAnimationEndEvent. The state coroutines drive attacks, and
/// the damage path is Hit, then TakeDamage, then the Die state.
/// </summary>
public class CharacterBase : MonoBehaviour
{

    [HideInInspector] public SkeletonAnimation skeletonAnim;
    [HideInInspector] public List<BoneFollower> boneFollowerList;
    [HideInInspector] public CharacterBase target;
    [HideInInspector] public List<ClientStructure.EventPack> eventPack;
    [HideInInspector] public List<ClientStructure.EventFx> fxList;
    [HideInInspector] public ShaderManager shaderManager;
    [HideInInspector] public ClientStructure.StatBase stat;
    [HideInInspector] public int Level;
    [HideInInspector] public BattleBase battleMgr;
    /// <summary>
    /// Attack-speed multiplier. Only values above 1 have an effect, and they shorten the interval
    /// between attacks in AttackState.
    /// </summary>
    [HideInInspector] public float AddAtkSpd = 1f;

    protected MeshRenderer meshRender;
    /// <summary>
    /// Maps every Spine animation name to its duration in seconds. Filled by
    /// InitAnimationEventPack.
    /// </summary>
    public Dictionary<string, float> animationDict;
    /// <summary>
    /// Animations whose names contain "attack" and no "."; GetRandomAttackAni picks from this list.
    /// </summary>
    protected List<ClientStructure.AnimationDuration> attackAnimList;
    public Action<ClientStructure.DamageInfo> OnTakeDamage;
    /// <summary>
    /// Time.realtimeSinceStartup when the last attack began. AttackState measures the next wait
    /// from this value.
    /// </summary>
    public float lastAttackStartTime;
    public UpdateInfo OnUpdateInfo;
    public ClientEnum.CharacterState state;
    public Dictionary<ClientEnum.SkillSlotType, ClientStructure.SkillInfo> SkillDict;
    protected ClientEnum.SkillSlotType nextSkillType;
    protected List<ClientStructure.BuffInfo> buffList;
    /// <summary>
    /// Built-in regeneration buffs for HP, and for MP on types at or below Warlock. Created only
    /// when a battle manager is given.
    /// </summary>
    protected List<BuffBase> restoreBuffList;
    public bool isAutoSkill;

    public QuickInfoUI quickInfoUi;
    protected PvpBattleStatusUI pvpUi;

    public delegate void UpdateInfo(CharacterBase a);

    /// <summary>
    /// Order matters here. Components are fetched first, then bones and event data are resolved
    /// from the skeleton, and only then are the Spine callbacks attached. The restore buffs are
    /// created only when _stageManager is not null, which leaves restoreBuffList null outside a
    /// battle.
    /// </summary>
    public virtual void Init(BattleBase _stageManager)
    {
        battleMgr = _stageManager;
        if (skeletonAnim == null)
        {
            skeletonAnim = this.gameObject.GetComponent<SkeletonAnimation>();
        }
        if (meshRender == null)
        {
            meshRender = this.gameObject.GetComponent<MeshRenderer>();
        }
        shaderManager = Client.Util.AttachComponent<ShaderManager>(this.gameObject);
        shaderManager.Init(this.meshRender);
        OnUpdateInfo = null;
        InitBones();
        InitAnimationEventPack();
        lastAttackStartTime = 0;
        target = null;
        skeletonAnim.AnimationState.Event += OnAnimationEvent;
        skeletonAnim.AnimationState.End += OnAnimationEndEvent;
        // Hit and TakeDamage both depend on this handler. Hit does nothing while OnTakeDamage is
        // null.
        OnTakeDamage = SingletonLocal<HitFxManager>.Instance.OnTakeDamage;
        if (_stageManager != null)
        {
            restoreBuffList = new List<BuffBase>();
            BuffBase restoreHp = Client.Util.AttachComponent<BuffBase>(this.gameObject);
            restoreHp.Init(this, ClientEnum.ModType.hpRec, 0, true);
            restoreBuffList.Add(restoreHp);
            // Only types ordered at or below Warlock get MP regeneration.
            if (stat.Type <= ClientEnum.CharacterType.Warlock)
            {
                BuffBase restoreMp = this.gameObject.AddComponent<BuffBase>();
                restoreMp.Init(this, ClientEnum.ModType.mpRec, 0, true);
                restoreBuffList.Add(restoreMp);
            }
        }
        buffList = new List<ClientStructure.BuffInfo>();
    }

    /// <summary>
    /// Creates one BoneFollower for each name in BoneNames, but only for bones that exist in the
    /// skeleton. A child transform with the same name is reused if one is present; otherwise a new
    /// child object is created.
    /// </summary>
    private void InitBones()
    {
        string[] boneArr = Enum.GetNames(typeof(ClientEnum.BoneNames));
        boneFollowerList = new List<BoneFollower>();
        for (int i = 0; i < boneArr.Length; i++)
        {
            Bone skeletonBone = skeletonAnim.skeleton.FindBone(boneArr[i]);
            if (skeletonBone == null)
                continue;
            Transform boneTrans = transform.Find(boneArr[i]);
            BoneFollower boneFollower = null;
            if (boneTrans != null)
            {
                boneFollower = boneTrans.GetComponent<BoneFollower>();
            }
            else
            {
                var obj = new GameObject(boneArr[i]);
                Client.Util.ChangeParent(transform, obj.transform, false);
                boneFollower = obj.AddComponent<BoneFollower>();
            }
            if (boneFollower != null)
            {
                boneFollower.skeletonRenderer = skeletonAnim;
                boneFollower.SetBone(boneArr[i]);
                boneFollowerList.Add(boneFollower);
            }
        }
    }

    /// <summary>
    /// Records the duration of every animation. Each EventTimeline event is then bound to the
    /// eventPack entry with the same animation name, by position: the event at index i goes into
    /// eventList[i]. OnAnimationEvent later finds the configured effects by comparing against these
    /// stored Spine event references.
    /// </summary>
    private void InitAnimationEventPack()
    {
        attackAnimList = new List<ClientStructure.AnimationDuration>();
        animationDict = new Dictionary<string, float>();
        foreach (var item in skeletonAnim.Skeleton.Data.Animations)
        {
            if (item.Name.Contains("attack") && !item.Name.Contains("."))
            {
                attackAnimList.Add(new ClientStructure.AnimationDuration(item.Name, item.Duration));
            }
            animationDict.Add(item.Name, item.Duration);
            foreach (var timelineItem in item.Timelines)
            {
                if (timelineItem.GetType() != typeof(EventTimeline))
                    continue;
                EventTimeline eventTimeLine = (EventTimeline)timelineItem;
                for (int i = 0; i < eventTimeLine.Events.Length; i++)
                {
                    for (int j = 0; j < eventPack.Count; j++)
                    {
                        if (eventPack[j].animationName == item.Name)
                        {
                            eventPack[j].eventList[i].spineEvent = eventTimeLine.Events[i];
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Skill levels are filled in before InitBaseStat so they are part of the final stats.
    /// MaxHealth and MaxMp are then read from FinalDict. Pass false to keep the current Health and
    /// Mp, for example when stats are recalculated in the middle of a battle.
    /// </summary>
    public virtual void InitStat(bool isUpdateHp = true)
    {
        if (stat.Type <= ClientEnum.CharacterType.Warlock)
        {
            InitSkillLevel(SingletonLocal<GameDataManager>.Instance.GetCurStatLevelDict());
            UpdateSkillInfo();
        }
        CalculateUtil.InitBaseStat(stat);
        stat.MaxHealth = (int)stat.FinalDict[ClientEnum.ModType.hp]._val;
        stat.MaxMp = (int)stat.FinalDict[ClientEnum.ModType.mp]._val;
        if (isUpdateHp)
        {
            stat.Health = stat.MaxHealth;
            stat.Mp = stat.MaxMp;
        }
    }

    /// <summary>
    /// Turns stat-level ids into skill levels through the LevelUp table. Rows that are missing or
    /// have skill_id 0 are skipped. When two rows map to the same skill, the first one kept is the
    /// one that stays.
    /// </summary>
    public virtual void InitSkillLevel(Dictionary<int, int> _statLevel)
    {
        stat.SkillLevelDict = new Dictionary<int, int>();
        foreach (var item in _statLevel)
        {
            Table.tbl_LevelUp skill = SingletonLocal<TableData>.Instance.FindLevelup(item.Key);
            if (skill == null)
                continue;
            if (skill.skill_id == 0)
                continue;
            if (stat.SkillLevelDict.ContainsKey(skill.skill_id))
                continue;
            stat.SkillLevelDict.Add(skill.skill_id, item.Value);
        }
    }

    /// <summary>
    /// A buff whose id is already active is only re-initialised with the new type and duration, and
    /// no new UI is created. A new buff is marked Self when its skill targets the player, otherwise
    /// Other. Its mod then overwrites any earlier mod of the same type in BuffDict, and the stats
    /// are recalculated.
    /// </summary>
    public void AddBuffInfo(ClientStructure.BuffInfo _info)
    {
        for (int i = 0; i < buffList.Count; i++)
        {
            if (buffList[i].id == _info.id)
            {
                buffList[i].Init(this, _info.type, _info.duration, false);
                return;
            }
        }
        if (_info.skillInfo.Target == battleMgr.player)
        {
            _info.BuffTarget = ClientEnum.SkillTargetType.Self;
        }
        else
        {
            _info.BuffTarget = ClientEnum.SkillTargetType.Other;
        }
        _info.ui = SingletonLocal<StageUIManger>.Instance.ShowBuffInfo(_info);
        stat.BuffDict[_info.mod.Type] = _info.mod;
        buffList.Add(_info);
        CalculateUtil.InitBaseStat(stat);
        SingletonLocal<StageUIManger>.Instance.UpdateInfo();
    }

    void Update()
    {
        UpdateBuff();
        if (isAutoSkill)
        {
            UpdateAutoSkill();
        }
    }

    /// <summary>
    /// Removes at most one finished buff per frame, because the loop breaks after RemoveAt. The
    /// mod's value is set to 0 rather than its key being removed from BuffDict, and the stats are
    /// then recalculated.
    /// </summary>
    private void UpdateBuff()
    {
        if (buffList == null)
        {
            return;
        }
        for (int i = 0; i < buffList.Count; i++)
        {
            buffList[i].Update();
            if (buffList[i].isFinish)
            {
                Destroy(buffList[i].ui.gameObject);
                stat.BuffDict[buffList[i].type]._val = 0;
                buffList.RemoveAt(i);
                CalculateUtil.InitBaseStat(stat);
                SingletonLocal<StageUIManger>.Instance.GetUI<BuffStatusManagerUI>(UIType.BuffStatusManager).UpdateGrid();
                break;
            }
        }
    }

    public void PauseRestoreBuff(bool _pause)
    {
        if (restoreBuffList == null)
        {
            return;
        }
        for (int i = 0; i < restoreBuffList.Count; i++)
        {
            restoreBuffList[i].Pause(_pause);
        }
    }

    public virtual void UpdateParts(List<ClientStructure.EquipmentItem> _list, bool _all = false)
    {
        stat.EquippedItemList = _list;
        stat.UpdateSetItemDict();
    }

    public void AttachQuickInfoUI(PvpBattleStatusUI _pvpUi = null)
    {
        quickInfoUi = SingletonLocal<StageUIManger>.Instance.AttachInfoUI(this);
    }

    /// <summary>
    /// Health is not capped at MaxHealth here. Nothing happens until a quick info UI is attached.
    /// </summary>
    public void RegenerationHp()
    {
        if (quickInfoUi == null)
        {
            return;
        }
        stat.Health += (int)stat.FinalDict[ClientEnum.ModType.hpRec]._val;
        quickInfoUi.UpdateInfo(this);
    }

    public void RegenerationMp()
    {
        stat.Mp += (int)stat.FinalDict[ClientEnum.ModType.mpRec]._val;
    }

    protected virtual void UpdateAutoSkill()
    {
        if (state != ClientEnum.CharacterState.Attack)
            return;
    }

    /// <summary>
    /// Uses reflection to find a non-public instance coroutine named after the state, for example
    /// Attack becomes AttackState, so overrides in subclasses are picked up. Attack and Skill start
    /// only when there is a living target. Other states not listed in the switch leave isState
    /// false. Either case falls back to a looping idle animation. If no matching method exists,
    /// nothing happens.
    /// </summary>
    public virtual void NextState(ClientEnum.CharacterState _next)
    {
        // Undoes any speed-up that StartAttack applied to the skeleton.
        skeletonAnim.timeScale = 1;
        string stateName = _next.ToString() + "State";
        MethodInfo methodInfo = this.GetType().GetMethod(stateName, BindingFlags.Instance | BindingFlags.NonPublic);
        bool isState = false;
        switch (_next)
        {
            case ClientEnum.CharacterState.None:
            case ClientEnum.CharacterState.Idle:
            case ClientEnum.CharacterState.Die:
                isState = true;
                break;
            case ClientEnum.CharacterState.Attack:
            case ClientEnum.CharacterState.Skill:
                if (target != null && target.state != ClientEnum.CharacterState.Die)
                {
                    isState = true;
                }
                else
                {
                    isState = false;
                }
                break;
        }

        if (methodInfo == null)
        {

        }
        else if (methodInfo != null && isState != false)
        {
            StartCoroutine((IEnumerator)methodInfo.Invoke(this, null));
        }
        else
        {
            PlayAnimation("idle", true);
        }
    }

    protected virtual IEnumerator ReState()
    {
        yield return 0;
    }

    protected virtual IEnumerator NoneState()
    {
        state = ClientEnum.CharacterState.None;
        yield return 0;
    }

    protected virtual IEnumerator IdleState()
    {
        state = ClientEnum.CharacterState.Idle;
        skeletonAnim.AnimationState.TimeScale = 1;
        // Queued behind the current animation with a 0.2-second delay, so whatever is playing
        // finishes first.
        skeletonAnim.AnimationState.AddAnimation(0, "idle", true, 0.2f);
        yield return 0;
    }

    /// <summary>
    /// Loops for as long as state stays Attack. Example: AtkSpeed 2 with AddAtkSpd 1.5 gives 2 -
    /// 0.5 * 2 = 1 second between attacks. With AddAtkSpd 2.5 the result, 2 - 1.5 * 2 = -1, is
    /// clamped up to 0.1.
    /// </summary>
    protected virtual IEnumerator AttackState()
    {
        state = ClientEnum.CharacterState.Attack;
        while (state == ClientEnum.CharacterState.Attack)
        {
            float finalSpd = stat.AtkSpeed;
            if (AddAtkSpd > 1f)
            {
                float temp = stat.AtkSpeed - (AddAtkSpd - 1f) * stat.AtkSpeed;
                finalSpd = Mathf.Clamp(temp, 0.1f, stat.AtkSpeed);
            }
            // Wait time is measured from the previous attack's start, so the time spent in the
            // animation counts toward the interval.
            float remainNextAttackTime = lastAttackStartTime + finalSpd - Time.realtimeSinceStartup;
            yield return new WaitForSeconds(remainNextAttackTime);
            StartAttack(finalSpd);
        }
    }

    protected virtual IEnumerator SkillState()
    {
        yield return 0;
    }

    /// <summary>
    /// Ends the battle and frees the target into Idle before the death animation plays. The wait
    /// uses the "die" entry in animationDict, so that animation must exist. Types above Warlock
    /// then spawn 1 to 3 gamble point effects (the upper bound of the integer Random.Range is
    /// exclusive) and show their drops and coins. After a 1.5-second dissolve, the quick info UI is
    /// returned to the pool and the battle manager is told about the death.
    /// </summary>
    protected virtual IEnumerator DieState()
    {
        if (battleMgr != null)
        {
            battleMgr.EndBattle();
        }
        state = ClientEnum.CharacterState.Die;
        target.NextState(ClientEnum.CharacterState.Idle);
        skeletonAnim.AnimationState.ClearTracks();
        PlayAnimation("die");
        yield return new WaitForSeconds(animationDict["die"]);
        if (stat.Type > ClientEnum.CharacterType.Warlock)
        {
            int count = UnityEngine.Random.Range(1, 4);
            for (int i = 0; i < count; i++)
            {
                GuidedMove obj = SingletonLocal<ObjPoolManager>.Instance.PopObj(ClientEnum.ObjPoolType.GameblePointFx)
                    .GetComponent<GuidedMove>();
                obj.gameObject.SetActive(true);
                obj.Init(SingletonLocal<StageUIManger>.Instance.GetUI<GambleInfoUI>(UIType.GamebleInfo).circleSprite.transform,
                    GetBoneWorldPos(ClientEnum.BoneNames.body));
            }
            ClientStructure.DropItemInfo itemInfo = SingletonLocal<BattleDataManager>.Instance.KillMonster(stat);
            SingletonLocal<StageUIManger>.Instance.ShowDropItem(itemInfo.ItemSerialNo, GetBoneWorldPos(ClientEnum.BoneNames.body));
            SingletonLocal<StageUIManger>.Instance.ShowCoins(GetBoneWorldPos(ClientEnum.BoneNames.body));
            SingletonLocal<StageUIManger>.Instance.UpdateInfo();
        }
        shaderManager.StartDestroyEffect(GetComponent<MeshRenderer>(), 1.5f);
        yield return new WaitForSeconds(1.5f);
        if (stat.Type > ClientEnum.CharacterType.Warlock && quickInfoUi != null)
        {
            SingletonLocal<ObjPoolManager>.Instance.ReturnObj(ClientEnum.ObjPoolType.MonsterQuickInfoUI, quickInfoUi.gameObject);
            quickInfoUi = null;
        }
        battleMgr.CharacterDie(this);
        yield return 0;
    }

    /// <summary>
    /// When the chosen animation is longer than the attack interval, it is sped up to fit. Example:
    /// a 1.5-second animation with _spd 1 gets timeScale 1.5. NextState later resets timeScale to
    /// 1.
    /// </summary>
    private void StartAttack(float _spd)
    {
        if (state != ClientEnum.CharacterState.Attack)
        {
            return;
        }
        lastAttackStartTime = Time.realtimeSinceStartup;
        var randAni = GetRandomAttackAni();
        if (randAni.Duration > _spd)
        {
            skeletonAnim.timeScale = randAni.Duration / _spd;
        }
        PlayAnimationSeq(randAni.Name, "idle");
    }

    public virtual void ReSet()
    {
        if (OnUpdateInfo != null)
        {
            OnUpdateInfo(this);
        }
    }

    public virtual void SetTarget(CharacterBase _target)
    {
        target = _target;
    }

    public virtual void RemoveTarget(CharacterBase _target)
    {
        target = null;
    }

    /// <summary>
    /// Reflected damage goes back to the attacker with IsRft set, which skips the attacker's hit
    /// flash in TakeDamage. HP and MP drain are given to the attacker before this character takes
    /// its own damage.
    /// </summary>
    public virtual void Hit(CharacterBase _attacker)
    {
        if (OnTakeDamage != null)
        {
            ClientStructure.DamageInfo info = CalculateUtil.CalculateDamage(_attacker, this);
            if (info.RftDamage != 0)
            {
                ClientStructure.DamageInfo rftInfo = new ClientStructure.DamageInfo();
                rftInfo.IsRft = true;
                rftInfo.Actor = this;
                rftInfo.Target = _attacker;
                rftInfo.Damage = info.RftDamage;
                _attacker.TakeDamage(rftInfo);
            }
            if (info.HpDrain != 0)
            {
                _attacker.HpDrain(info.HpDrain);
            }
            if (info.MpDrain != 0)
            {
                _attacker.MpDrain(info.MpDrain);
            }
            TakeDamage(info);
        }
    }

    /// <summary>
    /// Health is clamped at 0. Reaching exactly 0 starts the Die state and returns the target to
    /// Idle. When there is no battle manager, health is left unchanged and only the flash effect
    /// runs.
    /// </summary>
    public virtual void TakeDamage(ClientStructure.DamageInfo _info)
    {
        if (battleMgr != null)
        {
            if (state == ClientEnum.CharacterState.Die)
            {
                return;
            }
            stat.Health = Mathf.Clamp(stat.Health - (int)_info.Damage, 0, Int32.MaxValue);
            OnTakeDamage(_info);
            if (OnUpdateInfo != null)
            {
                OnUpdateInfo(this);
            }
            if (stat.Health == 0)
            {
                NextState(ClientEnum.CharacterState.Die);
                if (target != null)
                {
                    target.skeletonAnim.timeScale = 1;
                    target.NextState(ClientEnum.CharacterState.Idle);
                }
                if (stat.Type != ClientEnum.CharacterType.MonsterNormal)
                {
                    // Types other than MonsterNormal trigger HitFxManager.StopTime when they die.
                    SingletonLocal<HitFxManager>.Instance.StopTime();
                }
            }
        }
        if (shaderManager != null && _info.IsRft == false)
        {
            Color color = SingletonLocal<HitFxManager>.Instance.GetHitFlashColor(_info.EleType);
            shaderManager.StartFlashEffect(color, 1, 0.2f);
        }
    }

    /// <summary>
    /// Health is not capped at MaxHealth. The quick info UI must already be attached.
    /// </summary>
    public void HpDrain(int _addHp)
    {
        stat.Health += _addHp;
        quickInfoUi.UpdateInfo(this);
    }

    public void MpDrain(int _addMp)
    {
        stat.Mp += _addMp;
        quickInfoUi.UpdateInfo(this);
    }

    /// <summary>
    /// Quick info UIs of types at or below Warlock are destroyed. Those of higher types go back to
    /// the object pool, but only while the pool instance still exists.
    /// </summary>
    private void OnDestroy()
    {
        if (quickInfoUi != null)
        {
            if (stat.Type <= ClientEnum.CharacterType.Warlock)
            {
                Destroy(quickInfoUi.gameObject);
            }
            else
            {
                if (SingletonLocal<ObjPoolManager>._instance != null)
                {
                    SingletonLocal<ObjPoolManager>.Instance.ReturnObj(ClientEnum.ObjPoolType.MonsterQuickInfoUI, quickInfoUi.gameObject);
                }
            }
            quickInfoUi = null;
        }
        if (buffList != null)
        {
            for (int i = 0; i < buffList.Count; i++)
            {
                if (buffList[i].ui != null && buffList[i].ui.gameObject != null)
                {
                    Destroy(buffList[i].ui.gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Returns Vector3.zero when no follower was created for that bone.
    /// </summary>
    public Vector3 GetBoneWorldPos(ClientEnum.BoneNames _boneName)
    {
        for (int i = 0; i < boneFollowerList.Count; i++)
        {
            if (boneFollowerList[i].boneName == _boneName.ToString())
            {
                return boneFollowerList[i].transform.position;
            }
        }
        return Vector3.zero;
    }

    public ClientStructure.AnimationDuration GetRandomAttackAni()
    {
        // Random.Range with integers excludes the upper bound, so every index is valid as long as
        // the list is not empty.
        int index = UnityEngine.Random.Range(0, attackAnimList.Count);
        return attackAnimList[index];
    }

    public virtual void InitSkillCoolTime(Dictionary<int, DateTime> _coolDict)
    {
        
    }

    public virtual void FinishCoolTime(ClientEnum.SkillSlotType _type)
    {
        if (SkillDict.ContainsKey(_type))
        {
            SkillDict[_type].IsEnable = true;
            SkillDict[_type].IsCoolTime = false;
        }
    }

    public virtual void UseSkill(ClientEnum.SkillSlotType _type)
    {

    }

    public virtual void UpdateSkillInfo()
    {

    }

    public virtual void UpdateSkillLevel(Dictionary<int, int> _statLevelDict)
    {

    }

    protected virtual void SkillHit()
    {
        stat.SkillDmgRate = 0;
    }

    public void PlayAnimation(string _name, bool _isLoop = false)
    {
        skeletonAnim.AnimationState.SetAnimation(0, _name, _isLoop);
    }

    /// <summary>
    /// Plays _name once, then loops _next immediately after it with no delay.
    /// </summary>
    public void PlayAnimationSeq(string _name, string _next)
    {
        skeletonAnim.AnimationState.SetAnimation(0, _name, false);
        skeletonAnim.AnimationState.AddAnimation(0, _next, true, 0);
    }

    /// <summary>
    /// Events whose names contain "attack" apply a hit to the target. Every event is also matched
    /// against eventPack, by animation name and by the Spine event reference, to spawn its effects.
    /// </summary>
    public virtual void OnAnimationEvent(Spine.TrackEntry _entry, Spine.Event _event)
    {
        if (_event.Data.name.Contains("attack"))
        {
            if (state == ClientEnum.CharacterState.Die)
            {
                return;
            }
            // State is captured before Hit. If the hit kills the target and this character is that
            // target's own target, TakeDamage moves this character to Idle. The captured value
            // still lets a skill hit reach SkillHit.
            ClientEnum.CharacterState curState = state;
            if (target != null)
            {
                target.Hit(this);
                switch (curState)
                {
                    case ClientEnum.CharacterState.None:
                    case ClientEnum.CharacterState.Idle:
                    case ClientEnum.CharacterState.Attack:
                        break;
                    case ClientEnum.CharacterState.Skill:
                        SkillHit();
                        break;
                    case ClientEnum.CharacterState.Die:
                        break;
                }
            }
        }

        for (int i = 0; i < eventPack.Count; i++)
        {
            if (eventPack[i].animationName == _entry.Animation.Name)
            {
                for (int j = 0; j < eventPack[i].eventList.Count; j++)
                {
                    if (_event == eventPack[i].eventList[j].spineEvent)
                    {
                        CreateAnimationFx(eventPack[i].eventList[j]);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Finishing "skill1" while in Skill state goes back to attacking.
    /// </summary>
    public virtual void OnAnimationEndEvent(Spine.TrackEntry _entry)
    {
        if (state == ClientEnum.CharacterState.Skill)
        {
            if (_entry.Animation.Name == "skill1")
            {
                NextState(ClientEnum.CharacterState.Attack);
            }
        }
    }

    /// <summary>
    /// Effects are placed on the named bone, or on the root position when attachBone is "none", of
    /// either this character or the target. When the type is Other and there is no target, the
    /// effect is placed at the zero vector. Sounds play only when option info exists and sound is
    /// turned on.
    /// </summary>
    public void CreateAnimationFx(ClientStructure.EventItem _item)
    {
        for (int i = 0; i < _item.eventFxList.Count; i++)
        {
            if (_item.eventFxList[i].fxType == ClientEnum.EventFxType.Fx)
            {
                Vector3 attach = new Vector3();
                if (_item.eventFxList[i].attachBone.ToString() != "none")
                {
                    if (_item.eventFxList[i].targetType == ClientEnum.SkillTargetType.Other && target != null)
                    {
                        attach = target.GetBoneWorldPos(_item.eventFxList[i].attachBone);
                    }
                    else if (_item.eventFxList[i].targetType == ClientEnum.SkillTargetType.Self)
                    {
                        attach = GetBoneWorldPos(_item.eventFxList[i].attachBone);
                    }
                }
                else
                {
                    if (_item.eventFxList[i].targetType == ClientEnum.SkillTargetType.Other && target != null)
                    {
                        attach = target.transform.position;
                    }
                    else if (_item.eventFxList[i].targetType == ClientEnum.SkillTargetType.Self)
                    {
                        attach = transform.position;
                    }
                }
                SingletonLocal<HitFxManager>.Instance.CreateFxObj(_item.eventFxList[i].obj as GameObject, attach);
            }
            else if (_item.eventFxList[i].fxType == ClientEnum.EventFxType.Sound) //// 사운드 재생
            {
                if (SingletonLocal<GameDataManager>.Instance.optionInfo != null && SingletonLocal<GameDataManager>.Instance.optionInfo.IsSound)
                {
                    AudioController.Play(_item.eventFxList[i].soundName);
                }
            }
        }
    }
}
