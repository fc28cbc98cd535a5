/*
 * Shows one PvP user's level, name, fight power, equipped items and stat details, reading either
 * ranking data or the current target's data. Item slots are gathered once from the children and
 * filled per user, and clicking a filled slot opens an item comparison against that user's stats.
 * Two buttons switch between the detail and set item panels, and slot items are returned when the
 * panel is disabled.
 */
using UnityEngine;

public class PvpUserInfoUI : MonoBehaviour
{
    public UILabel nameLabel;
    public UILabel fightPowerLabel;
    public Transform detailInfoRoot;
    public CharacterPreviewer characterViewr;
    public PlayerDetailStatInfoUI detailInfoUI;
    public SetItemInfoUI setItemInfoUI;

    private ClientStructure.PvpUserInfo info;
    private ItemSlotUI[] slotArray;

    private string UserID;
    private bool IsRanker;

    private void Awake()
    {
        FindSlot();
    }

    /// <summary>
    /// Runs from both Awake and Init, since Init can be called before Awake; the null check limits
    /// the search to one pass, and inactive children are included.
    /// </summary>
    private void FindSlot()
    {
        if (slotArray != null)
            return;

        slotArray = transform.GetComponentsInChildren<ItemSlotUI>(true);
        for (int i = 0; i < slotArray.Length; i++)
        {
            slotArray[i].isAutoUpdate = false;
        }
    }

    public void Init(string _id, bool _isRankUser)
    {
        UserID = _id;
        IsRanker = _isRankUser;

        FindSlot();

        // Ranking users and the battle target are read from separate data sets in PvpDataManager.
        if (_isRankUser)
            info = SingletonLocal<PvpDataManager>.Instance.GetRankUserData(_id);
        else
            info = SingletonLocal<PvpDataManager>.Instance.GetTargetUserData(_id);

        // With no data, the labels and slots keep what the previous user left.
        if (info == null)
            return;

        nameLabel.text = "Lv." + info.Level + " " + info.Name;
        fightPowerLabel.text = info.FightPower.ToString("N0");

        for (int i = 0; i < slotArray.Length; i++) {
            // Slots whose type has no item for this user are not touched here.
            if (info.EquippedItemDict.ContainsKey(slotArray[i].type))
                slotArray[i].CreateItem(info.EquippedItemDict[slotArray[i].type], OnClickItemSlot);
        }

        if (info.Stat != null)
            characterViewr.UpdateParts(info.Stat.EquippedItemList, false); 

        detailInfoUI.UpdateInfo(info.Stat);

        // Each open starts on the detail stats tab.
        OnClickDetailInfo();
    }

    public void OnClickDetailInfo()
    {
        detailInfoUI.gameObject.SetActive(true);
        setItemInfoUI.gameObject.SetActive(false);
    }

    public void OnClickSetItemInfo()
    {
        detailInfoUI.gameObject.SetActive(false);
        setItemInfoUI.gameObject.SetActive(true);
        setItemInfoUI.Init(info.Stat.SetItemDict);
    }

    public void OnClickItemSlot(ItemButtonUI _ui)
    {
        // The clicked item's equipType is cast to an equipment type and looked up in this user's
        // equipment.
        if (info.EquippedItemDict.ContainsKey((ClientEnum.EquipmentType)_ui.itemInfo.ItemTbl.equipType))
        {
            SingletonLocal<UIManager>.Instance.GetUIRoot<ItemCompareUI>(UIType.ItemCompare).InitOtherUserItemInfo(info.Stat, info.EquippedItemDict[(ClientEnum.EquipmentType)_ui.itemInfo.ItemTbl.equipType]);
            SingletonLocal<UIManager>.Instance.ShowUI(UIType.ItemCompare);
        }
    }
    
    public void OnClickClose()
    {
        SingletonLocal<StageUIManger>.Instance.HideUI(UIType.PvpUserInfo);
    }

    public void OnDisable()
    {
        // Hands each slot's item back through ReturnObj when the panel turns off.
        for(int i = 0; i < slotArray.Length; i++) {
            slotArray[i].ReturnObj();
        }
    }
}
