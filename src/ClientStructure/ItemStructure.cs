using System;
using System.Collections.Generic;
using ClientEnum;

namespace ClientStructure
{
    /// <summary>
    /// 아이템 정보 (소비 아이템, 장비 아이템의 기본)
    /// </summary>
    [Serializable]
    public class ItemInfoBase
    {
        public UInt64 SerialID;                 //아이템 고유번호
        public Int32 ItemTblId;                 //tbl_Item id
        public Table.tbl_Item ItemTbl;
        public Int32 Count;
        public ItemType Type;
        public TierType Tier;
        public GradeType Grade;

        public ItemInfoBase Clone()
        {
            return CloneItem();
        }

        protected virtual ItemInfoBase CloneItem()
        {
            return (ItemInfoBase)MemberwiseClone();
        }
    }

    /// <summary>
    /// 장비 아이템 정보
    /// </summary>
    [Serializable]
    public class EquipmentItem : ItemInfoBase
    {
        public EquipmentType EquipPartsType;
        public ValMod MainOpt;                  //고유 옵션
        public List<ValMod> SubOptList;         //랜덤 옵션
        public Int32 SetId;                     //세트 id (0 = 세트 아님)
        public Int32 RandomCount;               //랜덤 옵션 갯수
        public Int32 FreeEnchantRemainCount;    //무료 마법부여 남은 횟수
        public bool IsEuqipped;
        public bool IsLock;
        public bool IsDummy;
        public string IconPath;
        public string ImagePath;

        /// <summary>
        /// 고유 옵션 + 랜덤 옵션을 종류별로 합친 값 (복사본)
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public Dictionary<ModType, ValMod> ValueDict
        {
            get
            {
                Dictionary<ModType, ValMod> dict = new Dictionary<ModType, ValMod>();
                AddValue(dict, MainOpt);
                if (SubOptList != null)
                {
                    for (int i = 0; i < SubOptList.Count; i++)
                    {
                        AddValue(dict, SubOptList[i]);
                    }
                }
                return dict;
            }
        }

        static void AddValue(Dictionary<ModType, ValMod> _dict, ValMod _mod)
        {
            if (_mod == null || _mod.Type == ModType.None)
            {
                return;
            }
            if (_dict.ContainsKey(_mod.Type))
            {
                _dict[_mod.Type]._val += _mod._val;
            }
            else
            {
                _dict.Add(_mod.Type, _mod.Clone());
            }
        }

        public new EquipmentItem Clone()
        {
            return (EquipmentItem)CloneItem();
        }

        protected override ItemInfoBase CloneItem()
        {
            EquipmentItem clone = (EquipmentItem)base.CloneItem();
            clone.MainOpt = MainOpt == null ? null : MainOpt.Clone();
            if (SubOptList != null)
            {
                clone.SubOptList = new List<ValMod>();
                for (int i = 0; i < SubOptList.Count; i++)
                {
                    clone.SubOptList.Add(SubOptList[i] == null ? null : SubOptList[i].Clone());
                }
            }
            return clone;
        }
    }

    /// <summary>
    /// 장착한 세트 아이템 정보
    /// </summary>
    public class SetItemInfo
    {
        public List<EquipmentType> TypeList;        //장착한 세트 부위
        public Dictionary<ModType, ValMod> ValueDict; //발동한 세트 효과

        public SetItemInfo()
        {
            TypeList = new List<EquipmentType>();
            ValueDict = new Dictionary<ModType, ValMod>();
        }
    }

    /// <summary>
    /// 랜덤 옵션 범위 (tbl_EquipRandomOption 의 한 열)
    /// </summary>
    public class RandomOptionValues
    {
        public ModType type;
        public int[] intValue;
        public float[] floatValue;
    }

    /// <summary>
    /// 일괄 판매 결과
    /// </summary>
    public class ItemSellResult
    {
        public Int32 Count;
        public Int64 Price;
    }

    /// <summary>
    /// 겜블 상자 정보
    /// </summary>
    [Serializable]
    public class GambleInfo
    {
        public EquipmentItem ItemInfo;
        public bool IsGoldEnable;
        public bool IsDiaEnable;
        public bool IsAdEnable;
    }
}
