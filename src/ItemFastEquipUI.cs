/*
 * Shows a single equipment item as a pooled icon with equip and close buttons, and tapping the
 * icon opens the comparison UI for that item. The pooled object is held in obj; OnDisable returns
 * it to the pool, and Init returns any previous object before popping a new icon.
 */
using UnityEngine;

public class ItemFastEquipUI : MonoBehaviour
{
    public GameObject obj;
    public Transform itemRoot;
    public ItemButtonUI itemBtn;

    public void Init(ulong _serialNo)
    {
        // Re-initialising returns the current icon first, so repeated Init calls keep only one
        // pooled object.
        if (obj != null)
        {
            OnDisable();
        }

        obj = SingletonLocal<ObjPoolManager>.Instance.PopObj(ClientEnum.ObjPoolType.ItemButtonUI, itemRoot);
        itemBtn = obj.GetComponent<ItemButtonUI>();
        itemBtn.Init(SingletonLocal<GameDataManager>.Instance.GetEquipmentItemInfo(_serialNo), null, true);
        itemBtn.scaler.SetWidth(150);
        itemBtn.onClick = OnClickItem;
        obj.SetActive(true);
    }

    public void OnClickItem(ItemButtonUI _ui)
    {
        SingletonLocal<StageUIManger>.Instance.ShowUI(UIType.ItemCompare);
        SingletonLocal<StageUIManger>.Instance.GetUI<ItemCompareUI>(UIType.ItemCompare).Init(_ui.SerialNo, false, true);
    }

    public void OnClickEquip()
    {
        ClientStructure.EquipmentItem itemInfo = SingletonLocal<GameDataManager>.Instance.GetEquipmentItemInfo(itemBtn.SerialNo);

        // Equips the item only when it is not already equipped; the panel is hidden in every case.
        if (itemInfo != null && itemInfo.IsEuqipped == false)
        {
            SingletonLocal<GameManager>.Instance.EquippedChange(itemBtn.SerialNo);
        }

        SingletonLocal<StageUIManger>.Instance.HideUI(UIType.ItemFastEquip);
    }

    public void OnClickClose()
    {
        SingletonLocal<StageUIManger>.Instance.HideUI(UIType.ItemFastEquip);
    }

    public void OnDisable()
    {
        if (obj != null && SingletonLocal<ObjPoolManager>.Instance != null)
        {
            SingletonLocal<ObjPoolManager>.Instance.ReturnObj(ClientEnum.ObjPoolType.ItemButtonUI, obj);
        }
        // Cleared so that a later Init or disable cannot return the same object twice.
        obj = null;
    }
}
