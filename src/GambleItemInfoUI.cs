/*
 * Fills a gamble result panel for one equipment item. It shows a pooled ItemButtonUI under
 * iconRootTrans, the localized name and tier tinted by tier colour, and a grade-coloured grade
 * word beside the equipment part name.
 */
using System;
using UnityEngine;

// 겜블 아이템 정보 (아이템 버튼 + 이름/티어/등급)
public class GambleItemInfoUI : MonoBehaviour
{
    public Transform iconRootTrans;
    public ItemButtonUI itemButtonUI;

    public UILabel nameLabel;
    public UILabel typeLabel;
    public UILabel tierLabel;

    public void Init(ClientStructure.EquipmentItem _item, Action<ItemButtonUI> _onClick, bool _isNew)
    {
        // A button assigned in the inspector or by an earlier Init is reused rather than popping
        // another from the pool.
        if (itemButtonUI == null)
        {
            itemButtonUI = SingletonLocal<ObjPoolManager>.Instance.PopObj(ClientEnum.ObjPoolType.ItemButtonUI, iconRootTrans).GetComponent<ItemButtonUI>();
            itemButtonUI.gameObject.SetActive(true);
        }
        itemButtonUI.Init(_item, _onClick, _isNew);

        //이름
        nameLabel.text = SingletonLocal<LanguageManager>.Instance.GetStr(_item.ItemTbl.itemName);
        nameLabel.color = SingletonLocal<ColorPrefab>.Instance.GetTierColor(_item.Tier);

        //부위와 등급
        string str = Client.Util.ColorString(Client.Util.GetGradeString(_item.Grade), SingletonLocal<ColorPrefab>.Instance.GetGradeColor(_item.Grade));
        typeLabel.text = "(" + str + " " + Client.Util.GetEquipmentTypeString(_item.EquipPartsType) + ")";

        //티어
        tierLabel.text = Client.Util.GetTierString(_item.Tier);
        tierLabel.color = SingletonLocal<ColorPrefab>.Instance.GetTierColor(_item.Tier);
    }

    // 복제된 결과 UI 의 아이템 버튼 클릭 연결
    public void InitItemButtonCallBack(Action<ItemButtonUI> _onClick)
    {
        if (itemButtonUI != null)
        {
            // Only the click handler is replaced; the icon and labels stay as Init set them.
            itemButtonUI.onClick = _onClick;
        }
    }
}
