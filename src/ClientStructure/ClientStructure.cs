/*
 * Defines the client's data records: account state, achievement progress, PvP timers, stat
 * modifiers and per-character in-game stats. The ISerializable types write each field under a
 * string key in GetObjectData and read the same keys back in a protected constructor, so a key
 * renamed on one side must be renamed on the other. AccountInfo holds gold, cash and honor point
 * in obscured int fields behind plain int properties. ValMod clamps each assigned value into a
 * range chosen by its Type from g_Arg. StatBase gathers modifier dictionaries, equipment and set
 * data for one character and flags a replaced equipment list through IsDirty.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using ClientEnum;
using System.Linq;

namespace ClientStructure
{
    #region Interface
    /// <summary>
    /// 전역에서 데이터를 리프레쉬해야할 경우에 사용
    /// </summary>
    public interface IStatDataRefreshable
    {
        /// <summary>
        /// Takes no arguments and returns nothing, so a refresh works only from state the
        /// implementer already holds.
        /// </summary>
        void RefreshUnitStatData();
    }
    #endregion

    /// <summary>
    /// 계정 정보
    /// </summary>
    [Serializable]
    public class AccountInfo : ISerializable
    {
        public string NickName; //캐릭터명
        
        /// <summary>
        /// These three values are reached only through the Gold, Cash and HonorPoint properties,
        /// which convert between int and the obscured type on every get and set.
        /// </summary>
        private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _hideGold; //금액
        private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _hideCash; //보유한 다이아
        private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _hideHonorPoint; //명예의 전당의 점수

        public int LastPlayChapter; //최근 챕터
        public int InvenEx; //인벤토리 확장 횟수
        public int InvenExCount; //인벤토리 확장 해줄 수 있는 수
        public int GPoint;  //겜블 포인트

        public int GBoxCount;  //겜블 박스 재료
        public int GBoxEx; //겜블 박스 확장한 횟수

        public int FailedBossChapterID; //시전중지에서 실패한 보스 기록
        
        public String HonPoint; //명예의 전당 배포일시
        public string FbID; //페이스북 ID
        public string GpID; //GooglePlay ID
        public bool IsFbLike; //페이스북 좋아요 유무
        public bool IsKStory;
        public bool IsKPlus;
        public bool IsRemoveAd;//광고제거 상품결제 여부

        public int LastClearChapter; //최근 클리어 챕터
        public int LastPlayStageIndex;//마지막 플레이한 스테이지
        public GradeType LastPlayDifficulty;
 
        public int Level;//캐릭터 렙
        public Int64 Exp;//경험치

        public Dictionary<int, DateTime> SkillCoolTimeDict;
        

        public int Gold
        {
            get
            {
                // Each read converts the obscured value back to a plain int, and the setter below
                // replaces the whole obscured value.
                return (int)_hideGold;
            }
            set
            {
                _hideGold = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)value;
            }
        }

        public int Cash
        {
            get
            {
                return (int)_hideCash;
            }
            set
            {
                _hideCash = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)value;
            }
        }


        public int HonorPoint
        {
            get
            {
                return (int)_hideHonorPoint;
            }
            set
            {
                _hideHonorPoint = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)value;
            }
        }

        

        /// <summary>
        /// A new account starts at level 1 with LastClearChapter and LastPlayStageIndex at 1,
        /// LastPlayChapter at 0 and Normal difficulty.
        /// </summary>
        public AccountInfo() : base()
        {
            this.NickName = string.Empty;

            this._hideGold = 0;
            this._hideCash = 0;
            this._hideHonorPoint = 0;

            this.InvenEx = 0;
            this.InvenExCount = 0;
            this.GBoxCount = 0;
            this.GBoxEx = 0;


            this.LastPlayChapter = 0;
            this.GPoint = 0;
            this.FailedBossChapterID = 0;
            this.HonPoint = string.Empty;
            this.FbID = string.Empty;
            this.GpID = string.Empty;
            this.IsFbLike = false;
            this.IsKStory = false;
            this.IsKPlus = false;
            this.IsRemoveAd = false;

            this.LastClearChapter = 1;
            this.LastPlayStageIndex = 1;
            this.LastPlayDifficulty = ClientEnum.GradeType.Normal;
            
            this.Level = 1;
            this.Exp = 0;
            this.SkillCoolTimeDict = new Dictionary<int, DateTime>();
        }


        /// <summary>
        /// Reads the keys written by GetObjectData. A key missing from the stream makes its Get
        /// call throw, except for the three keys read inside the try blocks below.
        /// </summary>
        protected AccountInfo(SerializationInfo info, StreamingContext context) : base()
        {

            this.NickName = info.GetString("NickName");


            // These are stored as plain ints under the hide* keys and wrapped into obscured values
            // again here.
            this._hideGold = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)info.GetInt32("hideGold");
            this._hideCash = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)info.GetInt32("hideCash");
            this._hideHonorPoint = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)info.GetInt32("hideHonorPoint");



            this.LastPlayChapter = info.GetInt32("LastPlayChapter");
            this.GPoint = info.GetInt32("GPoint");
            this.GBoxCount = info.GetInt32("GBoxCount");
            this.InvenEx = info.GetInt32("InvenEx");
            this.FailedBossChapterID = info.GetInt32("FailedBossChapterID");
            this.GBoxEx = info.GetInt32("GBoxEx");
            this.HonPoint = info.GetString("HonPoint");
            this.FbID = info.GetString("FbID");
            this.IsFbLike = info.GetBoolean("IsFbLike");
            this.IsKStory = info.GetBoolean("IsKStory");
            this.IsKPlus = info.GetBoolean("IsKPlus");
            this.LastClearChapter = info.GetInt32("LastClearChapter");
            this.LastPlayStageIndex = info.GetInt32("LastPlayStageIndex");
            // The value written as a GradeType enum is read back with GetByte, which converts it,
            // so GradeType values must fit in a byte.
            this.LastPlayDifficulty = (ClientEnum.GradeType)info.GetByte("LastPlayDifficulty");

            this.Level = info.GetInt32("Level");
            this.Exp = info.GetInt64("Exp");
            this.SkillCoolTimeDict = (Dictionary<int, DateTime>)info.GetValue("SkillCoolTimeDict", typeof(Dictionary<int, DateTime>));
            
            
            // IsRemoveAd, GpID and InvenExCount fall back to false, empty and 0 when their key is
            // absent, so a stream written without them still loads.
            try
            {
                this.IsRemoveAd = info.GetBoolean("IsRemoveAd");
            }
            catch
            {
                this.IsRemoveAd = false;
            }

            try
            {
                this.GpID = info.GetString("GpID");
            }
            catch
            {
                this.GpID = string.Empty;
            }
            
            try
            {
                this.InvenExCount = info.GetInt32("InvenExCount");
            }
            catch
            {
                this.InvenExCount = 0;
            }
        }

        /// <summary>
        /// Writes every field, including the three optional ones, so data saved here loads without
        /// the fallbacks.
        /// </summary>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("NickName", this.NickName);

            // The casts to int match the GetInt32 reads in the deserialization constructor.
            info.AddValue("hideGold", (int)this._hideGold);
            info.AddValue("hideCash", (int)this._hideCash);
            info.AddValue("hideHonorPoint", (int)this._hideHonorPoint);


            info.AddValue("LastPlayChapter", this.LastPlayChapter);
            info.AddValue("GPoint", this.GPoint);
            info.AddValue("GBoxCount", this.GBoxCount);
            info.AddValue("GBoxEx", this.GBoxEx);
            info.AddValue("InvenEx", this.InvenEx);
            info.AddValue("InvenExCount", this.InvenExCount);

            info.AddValue("FailedBossChapterID", this.FailedBossChapterID);
            info.AddValue("HonPoint", this.HonPoint);
            info.AddValue("FbID", this.FbID);
            info.AddValue("GpID", this.GpID);
            info.AddValue("IsFbLike", this.IsFbLike);
            info.AddValue("IsKStory", this.IsKStory);
            info.AddValue("IsKPlus", this.IsKPlus);

            info.AddValue("IsRemoveAd", this.IsRemoveAd);

            info.AddValue("LastClearChapter", this.LastClearChapter);
            info.AddValue("LastPlayStageIndex", this.LastPlayStageIndex);
            info.AddValue("LastPlayDifficulty", this.LastPlayDifficulty);

            info.AddValue("Level", this.Level);
            info.AddValue("Exp", this.Exp);
            info.AddValue("SkillCoolTimeDict", this.SkillCoolTimeDict);
        }

        public AccountInfo Clone()
        {
            // MemberwiseClone copies field values only, so the clone shares the same
            // SkillCoolTimeDict instance. A change made to that dictionary through either object
            // shows in both.
            AccountInfo clone = (AccountInfo)MemberwiseClone();

            return clone;
        }
    }


    /// <summary>
    /// 업적 데이터
    /// </summary>
    [Serializable]
    public class AchieveData : ISerializable
    {
        /// <summary>
        /// Both dictionaries map an int key to an AchieveInfo. They start empty and are restored
        /// whole on deserialization.
        /// </summary>
        public Dictionary<int, AchieveInfo> MissionDict;
        public Dictionary<int, AchieveInfo> DailyDict;
        public DateTime LastTime;   //데일리 업적 리셋 체크용 쿨타임

        public AchieveData() : base()
        {
            this.MissionDict = new Dictionary<int, AchieveInfo>();
            this.DailyDict = new Dictionary<int, AchieveInfo>();
            // default(DateTime) is DateTime.MinValue, which LastTime keeps until a value is
            // assigned.
            this.LastTime = default(DateTime);
        }

        protected AchieveData(SerializationInfo info, StreamingContext context) : base()
        {
            // GetValue returns object, so the cast must match the type that GetObjectData wrote
            // under the same key.
            this.MissionDict = (Dictionary<int, AchieveInfo>)info.GetValue("MissionDict", typeof(Dictionary<int, AchieveInfo>));
            this.DailyDict = (Dictionary<int, AchieveInfo>)info.GetValue("DailyDict", typeof(Dictionary<int, AchieveInfo>));
            this.LastTime = info.GetDateTime("LastTime");
        }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("MissionDict", this.MissionDict);
            info.AddValue("DailyDict", this.DailyDict);
            info.AddValue("LastTime", this.LastTime);
        }
    }
    [Serializable]
    public class PvpDataInfo : ISerializable
    {
        public Int32 TicketCount;
        public Int32 RefreshCount;
        public DateTime TicketFullChargeTime;
        public DateTime TargetRefreshTime;
        public DateTime RankRefreshTime;

        /// <summary>
        /// Both counters start at 0 and all three times at DateTime.MinValue, so
        /// IsRankRefreshEnable returns true until RankRefreshTime is set.
        /// </summary>
        public PvpDataInfo() : base()
        {
            this.TicketCount = 0;
            this.RefreshCount = 0;
            this.TicketFullChargeTime = default(DateTime);
            this.TargetRefreshTime = default(DateTime);
            this.RankRefreshTime = default(DateTime);
        }

        protected PvpDataInfo(SerializationInfo info, StreamingContext context) : base()

        {
            // Keys are read in a different order than they are written. SerializationInfo looks
            // values up by name, so the order has no effect.
            this.RefreshCount = info.GetInt32("RefreshCount");
            this.TicketCount = info.GetInt32("TicketCount");
            this.TicketFullChargeTime = info.GetDateTime("TicketFullChargeTime");
            this.TargetRefreshTime = info.GetDateTime("TargetRefreshTime");
            this.RankRefreshTime = info.GetDateTime("RankRefreshTime");
        }
        /// <summary>
        /// 타겟을 갱신하는게 가능하냐?
        /// </summary>
        public bool IsTargetRefreshEnable
        {
            get
            {
                // Returns true only once strictly more than g_Arg.matchRefresh_time seconds have
                // passed since TargetRefreshTime. A TargetRefreshTime later than Now gives a
                // negative span and false.
                if ((SingletonLocal<TimeManager>.Instance.Now - TargetRefreshTime).TotalSeconds > g_Arg.matchRefresh_time)
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// 랭크를 갱신하는게 가능하냐?
        /// </summary>
        public bool IsRankRefreshEnable
        {
            get
            {
                // Fixed 300-second window. If RankRefreshTime is t, Now at t + 300 s gives false
                // because the test is strict, and t + 301 s gives true.
                if ((SingletonLocal<TimeManager>.Instance.Now - RankRefreshTime).TotalSeconds > 5 * 60)
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// ISerializable Logic
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("RefreshCount", this.RefreshCount);
            info.AddValue("TicketCount", this.TicketCount);
            info.AddValue("TicketFullChargeTime", this.TicketFullChargeTime);
            info.AddValue("TargetRefreshTime", this.TargetRefreshTime);
            info.AddValue("RankRefreshTime", this.RankRefreshTime);
        }
    }


    /// <summary>
    /// 업적 정보
    /// </summary>
    [Serializable]
    public class AchieveInfo : ISerializable
    {
        public AchieveType Type;                //업적종류
        public Int32 Count;                       //업적달성 횟수
        public Int32 Level;
        public AchieveStatus Status;            //업적의 단계 (달성 or 보상완료)

        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="_type">업적종류</param>
        public AchieveInfo(AchieveType _type) : base()
        {
            // A new entry starts at Level 1 with Count 0 and Status None.
            this.Type = _type;
            this.Count = 0;
            this.Level = 1;
            this.Status = AchieveStatus.None;
        }

        protected AchieveInfo(SerializationInfo info, StreamingContext context) : base()
        {
            // Type and Status are stored as bytes, as GetObjectData writes them, so both enums
            // need values that fit in a byte.
            this.Type = (AchieveType)info.GetByte("Type");
            this.Count = info.GetInt32("Count");
            this.Level = info.GetInt32("Level");
            this.Status = (AchieveStatus)info.GetByte("Status");
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Type", (byte)Type);
            info.AddValue("Count", this.Count);
            info.AddValue("Level", this.Level);
            info.AddValue("Status", (byte)this.Status);
        }
    }
    #region Client

    public class StatLevelUpInfo
    {
        public Int32 Id;
        public Int32 Level;
    }
    

    /// <summary>
    /// 캐릭터별 모드 별 증감치 정보 (ex. [광역기] 수치 += 수치 * UP%)
    /// </summary>
    [Serializable]
    public class ValMod
    {
        public ClientEnum.ModType Type;
        public ValueModuleVarType VarType;

        /// <summary>
        /// JsonFx leaves this field out of its JSON output, yet Clone still copies it.
        /// </summary>
        [JsonFx.Json.JsonIgnore]
        public int changeCount;
        
        /// <summary>
        /// Backing value for _val. The _val setter clamps it according to Type, so Type must be set
        /// before _val, or the clamp for the earlier Type applies.
        /// </summary>
        private double val;
        public double _val
        {
            set
            {
                this.val = value;
                // A Type with no case here, including None, keeps the assigned value as given,
                // even when it is negative.
                switch(Type)
                {
                    case ModType.stageRedRate:
                    case ModType.battleRedRate:
                        {
                            // For example, a stageRedRate of -0.2 becomes 0, and a value above
                            // g_Arg.maxContentDmgRdc becomes that maximum. Clamped values pass
                            // through float, so they keep only float precision.
                            val = UnityEngine.Mathf.Clamp((float)val, 0f, g_Arg.maxContentDmgRdc);
                        }
                        break;
                    case ModType.fireRedRate:
                        {
                            val = UnityEngine.Mathf.Clamp((float)val, 0f, g_Arg.maxFireRdc);
                        }
                        break;
                    case ModType.iceRedRate:
                        {
                            val = UnityEngine.Mathf.Clamp((float)val, 0f, g_Arg.maxIceRdc);
                        }
                        break;
                    case ModType.windRedRate:
                        {
                            val = UnityEngine.Mathf.Clamp((float)val, 0f, g_Arg.maxWindRdc);
                        }
                        break;
                    case ModType.darkRedRate:
                        {
                            val = UnityEngine.Mathf.Clamp((float)val, 0f, g_Arg.maxDarkRdc);
                        }
                        break;
                    case ModType.lightRedRate:
                        {
                            val = UnityEngine.Mathf.Clamp((float)val, 0f, g_Arg.maxLightRdc);
                        }
                        break;
                    case ModType.coolRedRate:
                        {
                            val = UnityEngine.Mathf.Clamp((float)val, 0f, g_Arg.maxCoolRdc);
                        }
                        break;
                    case ModType.mpRedRate:
                        {
                            val = UnityEngine.Mathf.Clamp((float)val, 0f, g_Arg.maxMpCostRdc);
                        }
                        break;
                    //0~1000.0f
                    case ModType.dropRate:
                        {
                            val = UnityEngine.Mathf.Clamp((float)val, 0f, g_Arg.maxDrop);
                        }
                        break;
                    //0~1.0f
                    case ModType.gamblePoint:
                        {
                            val = UnityEngine.Mathf.Clamp((float)val, 0f, g_Arg.maxGamblePointRate);
                        }
                        break;
                    //0~1.0f
                    case ModType.criRate:
                        {
                            val = UnityEngine.Mathf.Clamp((float)val, 0f, g_Arg.maxCri);
                        }
                        break;
                    case ModType.blcRate:
                        {
                            val = UnityEngine.Mathf.Clamp((float)val, 0f, g_Arg.maxGad);
                        }
                        break;
                    //0~0.5f
                    case ModType.blcDmgRate:
                        {
                            val = UnityEngine.Mathf.Clamp((float)val, 0f, g_Arg.maxGadRdc);
                        }
                        break;
                    case ModType.defPrcRate:
                        {
                            val = UnityEngine.Mathf.Clamp((float)val, 0f,g_Arg.maxDefPrc );
                        }
                        break;
                    case ModType.rftDmgRate:
                        {
                            val = UnityEngine.Mathf.Clamp((float)val, 0f, g_Arg.maxDmgRft);
                        }
                        break;
                }
            }
            get
            {
                return this.val;
            }
        }

        /// <summary>
        /// Type starts as None, so a _val assigned before Type is set is stored without clamping.
        /// </summary>
        public ValMod()
        {
            this.Type = ModType.None;
        }

        public ValMod Clone()
        {
            ValMod clone = new ValMod();
            clone.changeCount = this.changeCount;
            clone.Type = this.Type;
            clone.VarType = this.VarType;
            // Type is copied before _val, so the clone's setter applies the same clamp as the
            // source's Type.
            clone._val = this._val;

            return clone;
        }
    }

    /// <summary>
    /// 인게임 캐릭터 스탯
    /// </summary>
    [Serializable]
    public class StatBase
    {
        public Int32 SerialNo;                    //인게임 구매한 유닛 고유번호
        public Int32 Id;                          //기본 캐릭터 아이디
        public Int32 GradeId;                     //기본 캐릭터 Grade Id
        public ClientEnum.CharacterType Type;       //타입 (보통/영웅)
        public String Name;                       //이름
        public Int32 Level;                       //레벨
        public Int32 RequireExp;                  //필요 경험치

        //각 확률 * (정수,소수 2자리 return) 
        public Int64 Exp;                         //현재경험치
        public Int32 Gold;                        //현재금액
        public Int32 GamblePoint;                 //겜블 포인트
        
        private Int32 health;                     //현재 체력
        /// <summary>
        /// The setter caps the value at MaxHealth, so MaxHealth must be set first. For example,
        /// with MaxHealth 100, assigning 150 stores 100. Negative values are not raised, and
        /// lowering MaxHealth later does not shrink an existing Health.
        /// </summary>
        public Int32 Health
        {
            get
            {
                return health;
            }
            set
            {
                health = value;
                if (this.health > this.MaxHealth)
                    this.health = MaxHealth;
            }
        }
        public Int32 MaxHealth;            //최대 체력(구매시점의 기매레벨까지를 반영한)
        private Int32 mp;                         //현재 마나
        /// <summary>
        /// Mp is capped at MaxMp in the same way as Health, so MaxMp must be set first.
        /// </summary>
        public Int32 Mp
        {
            get
            {
                return mp;
            }
            set
            {
                mp = value;
                if (this.mp > this.MaxMp)
                    this.mp = MaxMp;
            }
        }
        public Int32 MaxMp;                //최대 마나(구매시점의 기매레벨까지를 반영한)
        public float AtkSpeed;                 //공속
        public float SkillDmgRate;
        public Int32 SkillLevel;                    //스킬 레벨
        public ModType MainStatType;             //주스탯 (Str,Dex,Int,Wis,Phy중 하나)
        public float ReqDef;                   //필요방어력 ( 방어력 => (1 - (1/ (2 - 방어력/필요방어력))) 로 계산 0.00~0.75)
        public float levelDefRate;             //레벨에 따른 방어력 비율
        public float levelDmgRate;             //레벨에 따른 피해량 비율
        public float ContentsDmgRate;          //인게임 캐릭터 스킬피해량(스킬데이터의 스킬피해 +-PercentValue)
        public float ContentsRedDmgRate;          //인게임 캐릭터 스킬피해량(스킬데이터의 스킬피해 +-PercentValue)
        public ElementType ElementType; //Client Style
        public Double EleRate; //캐릭터 속성별 확률
        /// <summary>
        /// No constructor is declared, so these arrays and every dictionary and list below stay
        /// null until assigned.
        /// </summary>
        public Double[] EleDamageArr;           //캐릭터 속성별 피해량
        public Double[] EleDamageRedRateArr;     //캐릭터 속성별 피해 감소율

       
        /// <summary>
        /// These dictionaries are keyed by ModType, holding at most one ValMod per type each.
        /// </summary>
        public Dictionary<ModType, ValMod> TableStatDict;
        

        //totalStat, battle, item 3개로 sum가능
        public Dictionary<ModType,ValMod> ItemDict;

        //세트효과로 생성되는 모드
        //totalStat, battle, item 3개로 sum가능
        public Dictionary<ModType, ValMod> SetItemModDict;

        public Dictionary<ModType, ValMod> BuffDict;
        public Dictionary<ModType, ValMod> FinalDict;

        public Dictionary<Int32, Int32> StatLevelDict; //캐릭터 종류별 레벨
        public Dictionary<Int32, Int32> SkillLevelDict; //캐릭터 종류별 스킬레벨
        public Dictionary<Int32, SetItemInfo> SetItemDict; //장착한 세트 개수 (반지, WON)
        private List<EquipmentItem> equippedItemList;
        /// <summary>
        /// Only assigning a new list sets IsDirty. Adding to or removing from the current list
        /// leaves the flag unchanged.
        /// </summary>
        public List<EquipmentItem> EquippedItemList
        {
            get
            {
                return equippedItemList;
            }
            set
            {
                this.equippedItemList = value;
                IsDirty = true;
            }
        }

        public double FightPowerAll;
        public double FightPowerBase;

        public bool IsDmgDebugging;
        public bool IsDmgDebugPause;

        




        /// <summary>
        /// ItemDict 재계산
        /// </summary>
        public void UpdateSetItemDict()
        {
            // Replaces SetItemDict with the dictionary CalculateUtil.CreateSetItemInfoDict builds
            // from EquippedItemList. It does not clear IsDirty, so that call must follow any
            // change to the equipped items.
            SetItemDict = CalculateUtil.CreateSetItemInfoDict(this.EquippedItemList);
        }

        /// <summary>
        /// Set by the EquippedItemList setter. Nothing in this class clears it.
        /// </summary>
        public bool IsDirty;

        public StatBase Clone()
        {
            // This is a shallow copy. Value fields such as Health and Level are copied, but the
            // clone shares every dictionary, both arrays and the equipped list with the original.
            return (StatBase)MemberwiseClone();
        }
    }
    public class DropItemInfo
    {
        public int Gold;
        public UInt64 ItemSerialNo;
        public int GamblePoint;

    }
    #endregion
    public class RewardInfo
    {
        public ClientEnum.RewardType Type;
        public int Count;
        public ItemInfoBase ItemInfo;

        /// <summary>
        /// A new reward starts as RewardType.None with Count 0 and no ItemInfo.
        /// </summary>
        public RewardInfo()
        {
            Type = RewardType.None;
            Count = 0;
            ItemInfo = null;
        }
    }
}
