using System;
using System.Collections.Generic;
using ClientEnum;

namespace ClientStructure
{
    /// <summary>
    /// 지급할 보상 한 줄 (상점, 쿠폰, 타임 이벤트)
    /// </summary>
    public class ShopRewardItemInfo
    {
        public ShopRewardType Type;
        public Int32 Count;
        public Int32 ItemID;                    //Type 이 Item 일 때 tbl_Item id
        public TierType Tier;
        public GradeType Grade;
        public bool IsBonus;
        public Int32 ShopID;
    }

    /// <summary>
    /// 지급된 보상 한 줄 (결과 UI 표시용)
    /// </summary>
    public class ShopResultInfo
    {
        public ShopRewardType Type;
        public Int32 Count;
        public Int32 ShopID;
        public bool IsBonus;
        public UInt64 SerialNo;                 //지급된 아이템 고유번호
    }

    /// <summary>
    /// 진행 중인 구매 정보
    /// </summary>
    public class PurchasedInfo
    {
        public ShopCostType CostType;
        public Int32 CostCount;
        public Int32 ShopTblID;
        public string ProductID;
        public List<ShopRewardItemInfo> RewardList;
    }

    /// <summary>
    /// 상점 광고 상품별 쿨타임, 일일 횟수
    /// </summary>
    [Serializable]
    public class AdTimer
    {
        public DateTime CoolTime;               //다시 볼 수 있는 시각
        public Int32 CoolTimeSec;
        public Int32 MaxCount;                  //하루 최대 횟수
        public Int32 ShowCount;                 //오늘 본 횟수
        public DateTime SaveDate;
        public bool IsCoolTime;
        public bool IsEnable;
        public string CoolTimeStr;

        public AdTimer()
        {
            IsEnable = true;
            CoolTimeStr = string.Empty;
        }
    }
}
