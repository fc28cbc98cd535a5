/*
 * Fills the inventory screen from GameDataManager: the item list, the count as current/max, the
 * extend cost and button state, and each equipment slot with the item equipped in that slot's part
 * type. It then refreshes the character preview from BattleDataManager's player stat. FindSlot
 * caches the slot array the first time it runs, and Awake, Init and UpdateInfo all call it, so
 * whichever runs first fills the array. The player detail stat panel and the set item panel share
 * detailInfoRoot, and the buttons keep at most one of them open; both are hidden when this
 * component is disabled.
 */
using UnityEngine;

// 인벤토리 (UIType.Inventory) : 아이템 목록, 장착 슬롯, 보유 수/최대 수, 확장, 일괄 판매, 상세 스탯/세트 정보
public class InventoryUI : MonoBehaviour
{
    public InventoryListUI inventoryListUI;
    public CharacterPreviewer characterViewr;
    public Transform detailInfoRoot;

    public UILabel countLabel;
    public UILabel extendCostLabel;
    public UIButton extendButton;

    private ItemSlotUI[] slotArray;

    void Awake()
    {
        FindSlot();
    }

    void FindSlot()
    {
        // Slots are searched only once. GetComponentsInChildren with true also finds slots on
        // inactive children, but slots added later are not picked up.
        if (slotArray != null)
        {
            return;
        }

        // 슬롯은 클릭 콜백을 붙여 직접 갱신한다
        slotArray = transform.GetComponentsInChildren<ItemSlotUI>(true);
        for (int i = 0; i < slotArray.Length; i++)
        {
            slotArray[i].isAutoUpdate = false;
        }
    }

    public void Init()
    {
        FindSlot();
        inventoryListUI.ResetSelectState();
        inventoryListUI.SetTapEnables(true);
    }

    public void UpdateInfo()
    {
        FindSlot();
        inventoryListUI.UpdateInfo();

        GameDataManager dataMgr = SingletonLocal<GameDataManager>.Instance;
        countLabel.text = dataMgr.GetCurInvenCount() + "/" + dataMgr.GetMaxInvenCount();
        // The cost grows with each extension as (extensions so far + 1) × invenBuyCostRate. For
        // example, after 2 extensions a rate of 100 shows 300, with N0 adding group separators.
        extendCostLabel.text = ((dataMgr.GetInvenExtendCount() + 1) * g_Arg.invenBuyCostRate).ToString("N0");
        // The button is disabled once the extension count reaches invenExtendLimit.
        extendButton.isEnabled = dataMgr.GetInvenExtendCount() < g_Arg.invenExtendLimit;

        for (int i = 0; i < slotArray.Length; i++)
        {
            slotArray[i].CreateItem(dataMgr.GetEquippedItemOfType(slotArray[i].type), OnClickSlotItem);
        }

        ClientStructure.StatBase stat = SingletonLocal<BattleDataManager>.Instance.playerStat;
        if (stat != null && stat.EquippedItemList != null)
        {
            characterViewr.UpdateParts(stat.EquippedItemList, false);
        }
    }

    public void OnClickSlotItem(ItemButtonUI _ui)
    {
        SingletonLocal<StageUIManger>.Instance.OnClickItemButton(_ui.SerialNo);
    }

    public void OnClickDetailButton()
    {
        if (SingletonLocal<StageUIManger>.Instance.IsShowUI(UIType.PlayerDetailStatInfo))
        {
            SingletonLocal<StageUIManger>.Instance.HideUI(UIType.PlayerDetailStatInfo);
        }
        else
        {
            // Opening one panel first hides the other, since both are placed under detailInfoRoot.
            SingletonLocal<StageUIManger>.Instance.HideUI(UIType.SetItemInfo);
            SingletonLocal<StageUIManger>.Instance.ShowDetailUI(detailInfoRoot, UIType.Inventory);
        }
    }

    public void OnClickSetItemButton()
    {
        if (SingletonLocal<StageUIManger>.Instance.IsShowUI(UIType.SetItemInfo))
        {
            SingletonLocal<StageUIManger>.Instance.HideUI(UIType.SetItemInfo);
        }
        else
        {
            SingletonLocal<StageUIManger>.Instance.HideUI(UIType.PlayerDetailStatInfo);
            SingletonLocal<StageUIManger>.Instance.ShowSetItemInfoUI(detailInfoRoot);
        }
    }

    // 일괄 판매
    public void OnClickSellButton()
    {
        SingletonLocal<StageUIManger>.Instance.ShowUI(UIType.ItemSellInfo);
    }

    // 인벤토리 확장 (다이아)
    public void OnClickExtendButton()
    {
        // Any result other than ErrorMessage.None is shown as a popup, and the method returns
        // before the account is saved or the UI is refreshed.
        ClientEnum.ErrorMessage result = SingletonLocal<GameDataManager>.Instance.AddInventoryMaxCount();
        if (result != ClientEnum.ErrorMessage.None)
        {
            SingletonLocal<StageUIManger>.Instance.ShowTempPopup(result);
            return;
        }

        SingletonLocal<GameDataManager>.Instance.SaveAccountInfo();
        SingletonLocal<StageUIManger>.Instance.UpdateInfo();
    }

    public void OnClickCloseButton()
    {
        SingletonLocal<StageUIManger>.Instance.HideUI(UIType.Inventory);
    }

    void OnDisable()
    {
        if (SingletonLocal<StageUIManger>.Instance != null)
        {
            SingletonLocal<StageUIManger>.Instance.HideUI(UIType.PlayerDetailStatInfo);
            SingletonLocal<StageUIManger>.Instance.HideUI(UIType.SetItemInfo);
        }
    }
}
