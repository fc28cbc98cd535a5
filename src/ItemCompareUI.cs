/*
 * Shows a selected item beside the item equipped in the same part, with one ItemDetailInfoUI for
 * each, and hides the equipped panel when there is nothing to compare. Init handles the player's
 * own items by serial number. InitOtherUserItemInfo handles an item passed in together with its
 * owner's stat. UpdateInfo replays whichever of the two was called last, using the stored
 * arguments.
 */
using System.Collections.Generic;
using UnityEngine;
using ClientStructure;

// 아이템 상세/비교 (UIType.ItemCompare) : 선택한 아이템과 같은 부위에 장착중인 아이템을 ItemDetailInfoUI 두 개로 보여준다
public class ItemCompareUI : MonoBehaviour
{
    public ItemDetailInfoUI itemInfoUI;     // 선택한 아이템 (장착 아이템과의 차이 표시)
    public ItemDetailInfoUI equipInfoUI;    // 같은 부위에 장착중인 아이템

    private ulong serialNo;
    private bool isCompare = true;
    private bool isEnableFuncBtns = true;

    // 다른 유저(또는 아직 받지 않은 겜블) 아이템
    private StatBase otherStat;
    private EquipmentItem otherItem;

    public void Init(ulong _serialNo, bool _isCompare = true, bool _isEnableFuncBtns = true)
    {
        serialNo = _serialNo;
        isCompare = _isCompare;
        isEnableFuncBtns = _isEnableFuncBtns;
        // Clearing the other-user item makes later UpdateInfo calls take the own-item path.
        otherStat = null;
        otherItem = null;

        EquipmentItem item = SingletonLocal<GameDataManager>.Instance.GetEquipmentItemInfo(_serialNo);
        // Only a serial that matches no item at all returns early; a non-equipment item goes on
        // with no comparison panel.
        if (item == null && SingletonLocal<GameDataManager>.Instance.GetItemInfo(_serialNo) == null)
        {
            return;
        }

        EquipmentItem equipped = null;
        if (item != null && _isCompare)
        {
            equipped = SingletonLocal<GameDataManager>.Instance.GetEquippedItemOfType(item.EquipPartsType);
            // When the selected item is the equipped one, there is nothing to compare, so equipped
            // is cleared and 0 is passed as the compare serial.
            if (equipped != null && equipped.SerialID == _serialNo)
            {
                equipped = null;
            }
        }

        // 비교창을 먼저 정리해야 꺼질 때 강화 튜토리얼 화살표를 닫지 않는다
        ShowEquipInfo(equipped);
        itemInfoUI.Init(_serialNo, equipped != null ? equipped.SerialID : 0, _isEnableFuncBtns);
    }

    public void InitOtherUserItemInfo(StatBase _stat, EquipmentItem _item)
    {
        otherStat = _stat;
        otherItem = _item;
        if (_item == null)
        {
            return;
        }

        EquipmentItem equipped = SingletonLocal<GameDataManager>.Instance.GetEquippedItemOfType(_item.EquipPartsType);

        ShowEquipInfo(equipped);
        itemInfoUI.Init(GetSetItemStat(_stat, _item), _item, equipped, false);
    }

    public void UpdateInfo()
    {
        if (otherItem != null)
        {
            InitOtherUserItemInfo(otherStat, otherItem);
        }
        else
        {
            Init(serialNo, isCompare, isEnableFuncBtns);
        }
    }

    void ShowEquipInfo(EquipmentItem _equipped)
    {
        equipInfoUI.gameObject.SetActive(_equipped != null);
        if (_equipped != null)
        {
            equipInfoUI.Init(_equipped.SerialID, 0, false);
        }
    }

    // ItemDetailInfoUI 는 _stat.SetItemDict[SetId] 를 바로 읽으므로, 그 세트가 없으면 빈 세트 정보를 넣은 사본을 넘긴다
    StatBase GetSetItemStat(StatBase _stat, EquipmentItem _item)
    {
        // For example, an item with SetId 5 and a stat without key 5 gets a copy holding an empty
        // SetItemInfo under 5. SetId 0, or a key that already exists, returns _stat itself.
        if (_item.SetId == 0 || (_stat != null && _stat.SetItemDict != null && _stat.SetItemDict.ContainsKey(_item.SetId)))
        {
            return _stat;
        }

        StatBase stat = _stat != null ? _stat.Clone() : new StatBase();
        // The dictionary is copied before the key is added, so _stat's own dictionary stays
        // unchanged.
        stat.SetItemDict = stat.SetItemDict != null ? new Dictionary<int, SetItemInfo>(stat.SetItemDict) : new Dictionary<int, SetItemInfo>();
        stat.SetItemDict.Add(_item.SetId, new SetItemInfo());
        return stat;
    }
}
