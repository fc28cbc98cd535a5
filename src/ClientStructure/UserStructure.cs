using System;
using System.Collections.Generic;
using ClientEnum;

namespace ClientStructure
{
    /// <summary>
    /// PVP 상대 / 랭커 정보. UserID ~ SaveDateTime 은 DbStructure.DbPvpUserInfo 와 같은 이름, 같은 형
    /// </summary>
    [Serializable]
    public class PvpUserInfo
    {
        public string UserID;
        public string Name;
        public Int32 Level;
        public double FightPower;
        public Int32 BattlePoint;
        public Int32 WinCount;
        public Int32 LastRank;
        public DateTime SaveDateTime;

        public Int32 Ranking;
        public Int32 RewardHonorPoint;
        public bool IsDetailData;               //스탯, 장비까지 받았는지
        public StatBase Stat;
        public Dictionary<EquipmentType, EquipmentItem> EquippedItemDict;
    }

    /// <summary>
    /// 소셜 로그인으로 찾은 서버 계정. DbStructure.UserInfo 의 FID, GID, Name, Lv, SaveDate
    /// </summary>
    public class SocialLoginResult
    {
        public string FbID;
        public string GID;
        public string Name;
        public Int32 Level;
        public DateTime SaveDate;
    }

    /// <summary>
    /// 하루 사망 횟수 (사망 할인 상품)
    /// </summary>
    [Serializable]
    public class DeadCountInfo
    {
        public Int32 DeadCount;
        public bool IsReady;
        public DateTime SaveTime;
    }

    /// <summary>
    /// 스테이지별 스토리 연출 여부
    /// </summary>
    [Serializable]
    public class StoryInfo
    {
        public bool Opening;
        public bool Ending;

        public StoryInfo()
        {
        }

        public StoryInfo(bool _opening, bool _ending)
        {
            Opening = _opening;
            Ending = _ending;
        }
    }

    /// <summary>
    /// 새 알림 하나
    /// </summary>
    public class NewAlarmInfo
    {
        public object Val;
        public NewAlramState State;

        public NewAlarmInfo(object _val)
        {
            Val = _val;
            State = NewAlramState.None;
        }
    }

    /// <summary>
    /// 옵션 설정
    /// </summary>
    [Serializable]
    public class OptionInfo
    {
        public bool IsMusic;
        public bool IsSound;
    }
}
