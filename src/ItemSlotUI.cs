/*
 * Shows the item equipped in one equipment slot as a pooled icon, and refreshes it on each enable
 * when isAutoUpdate is set. CreateItem always returns the current icon to the pool before popping
 * a new one, and a null item leaves the slot empty.
 */
using UnityEngine;

public class ItemSlotUI : MonoBehaviour
{
    public ClientEnum.EquipmentType type;

    private ItemButtonUI curItem;

    public bool isAutoUpdate = true;

    public void OnEnable()
    {
        if (isAutoUpdate == false)
            return;

        ClientStructure.EquipmentItem itemInfo = SingletonLocal<GameDataManager>.Instance.GetEquippedItemOfType(type);

        //아이템 정보없으면 지우자
        if (itemInfo == null)
        {
            CreateItem(null);
        }

        if (curItem == null)
        {
            CreateItem(itemInfo);
        }
        else
        {
            // The icon is rebuilt only when the equipped serial differs from the one shown.
            if (curItem.SerialNo != itemInfo.SerialID)
            {
                CreateItem(itemInfo);
            }
        }
    }

    public void CreateItem(ClientStructure.EquipmentItem item, System.Action<ItemButtonUI> _onClick = null)
    {
        ReturnObj();

        if (item == null)
            return;

        curItem = SingletonLocal<ObjPoolManager>.Instance.PopObj(ClientEnum.ObjPoolType.ItemButtonUI, this.transform).GetComponent<ItemButtonUI>();
        curItem.Init(item, _onClick, false);
        curItem.gameObject.SetActive(true);
        curItem.scaler.SetWidth(80);

    }

    public void ReturnObj()
    {
        if (curItem != null)
        {
            SingletonLocal<ObjPoolManager>.Instance.ReturnObj(ClientEnum.ObjPoolType.ItemButtonUI, curItem.gameObject);
        }

        // Cleared even when there was nothing to return, so a null curItem always means an empty
        // slot.
        curItem = null;
    }

    public void OnClickSlot()
    {
        
    }
}
