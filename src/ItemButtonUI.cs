/*
 * Displays one item as a pooled button. Init switches between an equipment layout (texture icon,
 * tier frame, equipped and lock marks) and a consumable layout (atlas sprite and count). Because
 * the object is reused from a pool, each Init resets the click handler and the collider flag,
 * while isSelected carries over and is reapplied. Clicks arrive through OnClick and are dropped
 * while that flag is off.
 */
using System;
using UnityEngine;

// 아이템 아이콘 버튼 (아이콘, 티어 테두리, 등급, 장착/잠금/선택/신규 표시) - ObjPoolType.ItemButtonUI 로 풀링된다
public class ItemButtonUI : MonoBehaviour
{
    public UITexture iconTexture;   // 장비 아이콘 (EquipmentItem.IconPath)
    public UISprite iconSprite;     // 소비 아이템 아이콘 (아틀라스)
    public UISprite tierSprite;
    public UISprite gradeSprite;
    public UILabel levelLabel;
    public UILabel countLabel;

    public GameObject equipObj;
    public GameObject lockObj;
    public GameObject selectObj;
    public GameObject newObj;

    [NonSerialized] public ClientStructure.ItemInfoBase itemInfo;
    [NonSerialized] public Action<ItemButtonUI> onClick;
    [NonSerialized] public bool isSelected;

    private bool isEnableCollider = true;

    public ulong SerialNo
    {
        // A button with no itemInfo reports serial 0.
        get { return itemInfo != null ? itemInfo.SerialID : 0; }
    }

    public UIScaler scaler
    {
        // The first access adds a UIScaler, and later accesses return that same one.
        get { return Client.Util.AttachComponent<UIScaler>(gameObject); }
    }

    /// <param name="_isNew"> 새로 얻은 아이템 표시 </param>
    public void Init(ClientStructure.ItemInfoBase _info, Action<ItemButtonUI> _onClick = null, bool _isNew = false)
    {
        itemInfo = _info;
        onClick = _onClick;
        // Reset on every Init so a disabled state from an earlier pooled use does not carry over.
        isEnableCollider = true;

        if (_info == null)
        {
            // With null info, only the fields are set; the visuals keep whatever the previous use
            // left.
            return;
        }

        ClientStructure.EquipmentItem equip = _info as ClientStructure.EquipmentItem;
        bool isEquipment = equip != null;

        iconTexture.gameObject.SetActive(isEquipment);
        iconSprite.gameObject.SetActive(isEquipment == false);
        tierSprite.gameObject.SetActive(isEquipment);
        countLabel.gameObject.SetActive(isEquipment == false);

        if (isEquipment)
        {
            if (string.IsNullOrEmpty(equip.IconPath) == false)
            {
                // Icons load from Resources by path, and an empty path leaves the previous texture
                // in place.
                iconTexture.mainTexture = Resources.Load(equip.IconPath) as Texture;
            }
            tierSprite.spriteName = SingletonLocal<ColorPrefab>.Instance.GetTierSprite(equip.Tier);
            tierSprite.color = SingletonLocal<ColorPrefab>.Instance.GetTierColor(equip.Tier);
        }
        else
        {
            iconSprite.spriteName = _info.ItemTbl.itemIconImageName;
            // N0 adds group separators and no decimals, so 1500 shows as "1,500".
            countLabel.text = _info.Count.ToString("N0");
        }

        gradeSprite.color = SingletonLocal<ColorPrefab>.Instance.GetGradeColor(_info.Grade);
        levelLabel.text = "Lv." + _info.ItemTbl.itemLevel;

        equipObj.SetActive(isEquipment && equip.IsEuqipped);
        SetLockState(isEquipment && equip.IsLock);
        // The stored selection is reapplied, so refreshing a button does not clear it.
        SetSelectState(isSelected);
        newObj.SetActive(_isNew);
    }

    public void SetSelectState(bool _isSelect)
    {
        isSelected = _isSelect;
        selectObj.SetActive(_isSelect);
    }

    public void SetLockState(bool _isLock)
    {
        lockObj.SetActive(_isLock);
    }

    public void SetEnableCollider(bool _isEnable)
    {
        // This flag only gates OnClick; no collider component is touched.
        isEnableCollider = _isEnable;
    }

    // NGUI 클릭 이벤트
    public void OnClick()
    {
        if (isEnableCollider == false)
        {
            return;
        }

        if (onClick != null)
        {
            onClick(this);
        }
    }
}
