using System;
using System.Collections.Generic;
using ClientEnum;

namespace ClientStructure
{
    /// <summary>
    /// 캐릭터가 가진 스킬 정보
    /// </summary>
    public class SkillInfo
    {
        public Int32 Id;                        //tbl_HeroSkill id
        public Int32 Level;
        public Int32 NeedMp;
        public bool IsEnable;
        public bool IsCoolTime;
        public DateTime CoolTimeEnd;
        public SkillSlotType SlotType;
        public SkillTargetType TargetType;      //스킬 대상
        public SkillTargetType BuffTarget;      //버프 대상
        public SkillType Type;
        public SkillBuffType BuffType;
        public Table.tbl_HeroSkill Tbl;
        public Table.tbl_SkillBuff TblBuff;
        public CharacterBase Target;            //버프를 받는 캐릭터

        /// <summary>
        /// MemberwiseClone is shallow. Tbl, TblBuff and Target stay shared with the original, while
        /// value fields such as CoolTimeEnd are copied.
        /// </summary>
        public SkillInfo Clone()
        {
            return (SkillInfo)MemberwiseClone();
        }
    }

    /// <summary>
    /// 스킬 쿨타임 표시 정보
    /// </summary>
    public class SkillCoolTimeInfo
    {
        public Int32 Id;
        public CharacterBase Player;
        public SkillSlotType SlotType;
        public DateTime EndTime;
        public Int32 CoolTime;                  //초
        public float fillAmount;                //남은 비율 (1 -> 0)
        public Int32 remainSec;
    }

    /// <summary>
    /// 한 번의 공격 결과
    /// </summary>
    public class DamageInfo
    {
        public CharacterBase Actor;
        public CharacterBase Target;
        public double Damage;
        public double EleDamage;
        public double[] EleDamageArr;           //속성별 피해량
        public ElementType EleType;
        public bool IsCri;
        public bool IsBlock;
        public bool IsRft;                      //반사 피해
        public Int32 HpDrain;
        public Int32 MpDrain;
        public Int32 RftDamage;

        public DamageInfo()
        {
            // The length is 6 (ElementType.Max), indexed by (int)ElementType. Slot 0 is None, and
            // Max itself is out of range.
            EleDamageArr = new double[(int)ElementType.Max];
        }
    }

    /// <summary>
    /// 캐릭터에 걸린 스킬 버프
    /// </summary>
    public class BuffInfo
    {
        public Int32 id;                        //tbl_SkillBuff id
        public SkillInfo skillInfo;
        public ValMod mod;
        public ModType type;
        public float duration;                  //지속 시간 (초)
        public CharacterBase character;
        public bool isFinish;
        public BuffIconUI ui;
        public SkillTargetType BuffTarget;

        private float remainTime;
        private bool isInfinite;

        /// <summary>
        /// 버프 시작 (다시 부르면 지속 시간이 처음부터)
        /// </summary>
        public void Init(CharacterBase _character, ModType _type, float _duration, bool _isInfinite = false)
        {
            character = _character;
            type = _type;
            duration = _duration;
            // remainTime restarts from the full duration even if the buff was still running.
            remainTime = _duration;
            isInfinite = _isInfinite;
            isFinish = false;
        }

        /// <summary>
        /// 매 프레임 남은 시간을 줄이고, 끝나면 isFinish
        /// </summary>
        public void Update()
        {
            // A finished or infinite buff never counts down and never refreshes its icon again.
            if (isFinish || isInfinite)
            {
                return;
            }
            // Time.deltaTime follows Time.timeScale, so the countdown stops while timeScale is 0.
            remainTime -= UnityEngine.Time.deltaTime;
            if (remainTime <= 0f)
            {
                // The clamp at 0 makes the icon's last rate 0, not negative.
                remainTime = 0f;
                isFinish = true;
            }
            if (ui != null)
            {
                // This is the remaining share, e.g. 2.5 s left of 10 s gives 0.25. A duration of 0
                // gives 0 instead of dividing by zero.
                ui.UpdateRate(duration > 0f ? remainTime / duration : 0f);
            }
        }
    }

    /// <summary>
    /// 다음에 나올 몬스터
    /// </summary>
    public class NextMonsterInfo
    {
        public Int32 Id;                        //tbl_MonsterBasic id
        public CharacterType Type;
        public string prefabName;
    }

    /// <summary>
    /// 스파인 애니메이션 길이
    /// </summary>
    public class AnimationDuration
    {
        public string Name;
        public float Duration;

        public AnimationDuration(string _name, float _duration)
        {
            Name = _name;
            Duration = _duration;
        }
    }

    /// <summary>
    /// 애니메이션별 이벤트 연출 (인스펙터 설정)
    /// </summary>
    [Serializable]
    public class EventPack
    {
        public string animationName;
        public List<EventItem> eventList;
    }

    [Serializable]
    public class EventItem
    {
        [NonSerialized]
        public Spine.Event spineEvent;          //런타임에 애니메이션 데이터에서 연결
        public List<EventFx> eventFxList;
    }

    [Serializable]
    public class EventFx
    {
        public EventFxType fxType;
        public BoneNames attachBone;
        public SkillTargetType targetType;
        public UnityEngine.Object obj;          //이펙트 프리팹
        public string soundName;
    }
}
