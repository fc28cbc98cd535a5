/*
 * Keeps a grid of pooled item buttons in step with GameDataManager's items for the current tab,
 * keyed by serial. UpdateInfo returns buttons whose serials vanished, then creates or re-inits the
 * rest, so an existing button keeps its selected state across refreshes. A tab switch returns
 * every button first. Clicks clear the item's new mark before going to onClick or, when that is
 * unset, to StageUIManger.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ClientEnum;

// 인벤토리 아이템 목록 (장비/소비 탭) - ItemButtonUI 를 풀에서 꺼내 시리얼로 관리한다
public class InventoryListUI : MonoBehaviour
{
    public UIScrollView scrollView;
    public UIGrid itemsRootGrid;
    public UIToggle equipmentToggle;
    public UIToggle consumableToggle;

    // 아이템 클릭 (없으면 아이템 상세/비교 창)
    [NonSerialized] public Action<ItemButtonUI> onClick;
    [NonSerialized] public Action<ItemType> onChangeTap;
    [NonSerialized] public ItemType curTapType = ItemType.Equipment;
    [NonSerialized] public Dictionary<ulong, ItemButtonUI> itemDict = new Dictionary<ulong, ItemButtonUI>();
    // 연출중 갱신 금지
    [NonSerialized] public bool isUpdateLock = false;

    void OnEnable()
    {
        UpdateInfo();
    }

    public void UpdateInfo()
    {
        // Nothing is queued while locked, so changes made during the lock show only on the next
        // call after isUpdateLock is cleared.
        if (isUpdateLock)
        {
            return;
        }

        List<ClientStructure.ItemInfoBase> list = new List<ClientStructure.ItemInfoBase>();
        if (curTapType == ItemType.Equipment)
        {
            Dictionary<ulong, ClientStructure.EquipmentItem> equipDict = SingletonLocal<GameDataManager>.Instance.GetEquipmentItemDict();
            if (equipDict != null)
            {
                list.AddRange(equipDict.Values);
            }
        }
        else
        {
            Dictionary<ulong, ClientStructure.ItemInfoBase> consumeDict = SingletonLocal<GameDataManager>.Instance.GetItemDict();
            if (consumeDict != null)
            {
                list.AddRange(consumeDict.Values);
            }
        }

        // 없어진 아이템 반환
        HashSet<ulong> serialSet = new HashSet<ulong>();
        for (int i = 0; i < list.Count; ++i)
        {
            serialSet.Add(list[i].SerialID);
        }
        // Serials are gathered first and returned afterwards, because ReturnItem removes from
        // itemDict, and doing that while enumerating its keys would throw.
        List<ulong> removeList = new List<ulong>();
        foreach (ulong serial in itemDict.Keys)
        {
            if (serialSet.Contains(serial) == false)
            {
                removeList.Add(serial);
            }
        }
        for (int i = 0; i < removeList.Count; ++i)
        {
            ReturnItem(removeList[i]);
        }

        // 추가 및 갱신 (선택 상태는 유지)
        for (int i = 0; i < list.Count; ++i)
        {
            ItemButtonUI ui = GetItemButtonUI(list[i].SerialID);
            if (ui == null)
            {
                GameObject obj = SingletonLocal<ObjPoolManager>.Instance.PopObj(ObjPoolType.ItemButtonUI, itemsRootGrid.transform);
                if (obj == null)
                {
                    // If the pool yields nothing, the loop stops here and Reposition is skipped.
                    // Items already handled keep their buttons.
                    return;
                }
                ui = obj.GetComponent<ItemButtonUI>();
                obj.SetActive(true);
                itemDict.Add(list[i].SerialID, ui);
            }
            // Existing buttons are re-initialized too, which refreshes counts and flags. Init
            // reapplies the button's stored isSelected.
            ui.Init(list[i], OnClickItem, IsNewItem(list[i].SerialID));
        }

        itemsRootGrid.Reposition();
    }

    bool IsNewItem(ulong _serialNo)
    {
        // Only equipment carries new-item marks, so consumables always show none.
        return curTapType == ItemType.Equipment && SingletonLocal<GameDataManager>.Instance.CheckAlram(NewAlarmType.Item, _serialNo);
    }

    public void OnClickItem(ItemButtonUI _ui)
    {
        // 신규 알림 제거
        if (IsNewItem(_ui.SerialNo))
        {
            SingletonLocal<GameDataManager>.Instance.CheckAlram(NewAlarmType.Item, _ui.SerialNo, true);
            SingletonLocal<GameDataManager>.Instance.RemoveAlram(NewAlarmType.Item);
            // Re-inits this button with the new flag off, so its mark disappears at once instead
            // of waiting for a full refresh.
            _ui.Init(_ui.itemInfo, OnClickItem, false);
            SingletonLocal<StageUIManger>.Instance.UpdateInfo();
        }

        if (onClick != null)
        {
            onClick(_ui);
        }
        else
        {
            SingletonLocal<StageUIManger>.Instance.OnClickItemButton(_ui.SerialNo);
        }
    }

    public void ResetSelectState()
    {
        foreach (ItemButtonUI ui in itemDict.Values)
        {
            ui.SetSelectState(false);
        }
    }

    public void SetTapEnables(bool _isEnable)
    {
        equipmentToggle.enabled = _isEnable;
        consumableToggle.enabled = _isEnable;
    }

    public void ChangeToggle(ItemType _type)
    {
        equipmentToggle.value = _type == ItemType.Equipment;
        consumableToggle.value = _type == ItemType.Consumable;
        ChangeTap(_type);
    }

    // 탭 토글 이벤트
    public void OnClickTap()
    {
        // The change event also fires for the toggle turning off. Only the one turning on switches
        // the tab, so the switch runs once.
        UIToggle toggle = UIToggle.current;
        if (toggle == null || toggle.value == false)
        {
            return;
        }

        // Toggles are matched by GameObject name, so the two must differ; anything other than the
        // consumable toggle picks Equipment.
        ChangeTap(toggle.name == consumableToggle.name ? ItemType.Consumable : ItemType.Equipment);
    }

    void ChangeTap(ItemType _type)
    {
        // Selecting the tab that is already shown does nothing, so no refetch or scroll reset
        // happens.
        if (curTapType == _type)
        {
            return;
        }

        curTapType = _type;

        // Keys are copied into a list first, since ReturnItem removes entries from itemDict.
        List<ulong> serialList = new List<ulong>(itemDict.Keys);
        for (int i = 0; i < serialList.Count; ++i)
        {
            ReturnItem(serialList[i]);
        }

        // With smooth animation off, the new grid snaps into place instead of sliding from the old
        // layout.
        itemsRootGrid.animateSmoothly = false;
        UpdateInfo();
        scrollView.ResetPosition();

        if (onChangeTap != null)
        {
            onChangeTap(_type);
        }
    }

    public ItemButtonUI GetItemButtonUI(ulong _serialNo)
    {
        ItemButtonUI ui = null;
        itemDict.TryGetValue(_serialNo, out ui);
        return ui;
    }

    public void RemoveItem(ulong _serialNo)
    {
        ReturnItem(_serialNo);
        itemsRootGrid.Reposition();
    }

    void ReturnItem(ulong _serialNo)
    {
        ItemButtonUI ui = GetItemButtonUI(_serialNo);
        if (ui == null)
        {
            return;
        }

        // The entry is removed before the pool takes the object back, so later lookups never
        // return a recycled button.
        itemDict.Remove(_serialNo);
        SingletonLocal<ObjPoolManager>.Instance.ReturnObj(ObjPoolType.ItemButtonUI, ui.gameObject);
    }
}
