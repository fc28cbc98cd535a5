/*
 * Fills an item detail panel for either an equipment item or a consumable, and sends its lock,
 * sell, equip, enchant and shadow cube buttons to the game managers. Equipment reaches the panel
 * through one of two public Init overloads: one takes item objects directly, and the other looks
 * items up by serial number and clones them. A serial that resolves to a consumable goes to the
 * private Init instead, which shows a description and hides every button. Both equipment paths
 * rebuild the stat rows, reuse one pooled icon, and then settle the lock and sell button states.
 * UpdateInfo replays the serial Init from the stored fields.
 */
using Parse;
using System;
using System.Collections.Generic;
using UnityEngine;


public class ItemDetailInfoUI : MonoBehaviour
{
    public Transform iconRootTrans;
    public UIGrid statRootGrid;

    public UILabel nameLabel;
    public UILabel descLabel;
    public UILabel typeLabel;
    public UIButton lockButton;

    public UIButton sellButton;
    public UILabel lockButtonLabel;
    public UILabel equipButtonLabel;
    public UILabel enchantButtonLabel;

    public UISprite freeSprite;

    public UILabel priceLabel;

    public SetItemDetailInfoUI setItemInfoUI;

    public UIWidget buttonsRootWidget;

    public List<UIButton> btnList;

    public ItemStatUI statUIRsc;

    public UIButton shadowBtn;
    public UISprite shadowLockIconSprite;

    /// <summary>
    /// Serial of the consumable on display; only the consumable path sets it, and UpdateInfo reads
    /// it.
    /// </summary>
    private ulong serialNo;

    /// <summary>
    /// Item on display; the serial Init stores a clone, so OnClickLock flips its lock flag itself
    /// after GameDataManager accepts the change.
    /// </summary>
    private ClientStructure.EquipmentItem itemInfo;
    /// <summary>
    /// Item being compared against; when set, each stat row also shows the difference to this
    /// item's value for the same stat type.
    /// </summary>
    private ClientStructure.EquipmentItem destInfo;

    /// <summary>
    /// Pooled icon popped on first use and reused by every later Init.
    /// </summary>
    private ItemButtonUI itemButtonUI;

    /// <summary>
    /// Chooses which branch UpdateInfo takes to rebuild the panel.
    /// </summary>
    private ClientEnum.ItemType itemType;


    /// <summary>
    /// Remembers whether function buttons were allowed so UpdateInfo can rebuild with the same
    /// setting; the consumable path sets it to false.
    /// </summary>
    private bool isEnableFunc = true;

    /// <summary>
    /// Shows an equipment item passed in directly, without cloning it; set-item data comes from
    /// _stat.SetItemDict, so _stat must hold an entry for the item's SetId whenever that id is
    /// non-zero.
    /// </summary>
    public void Init(ClientStructure.StatBase _stat, ClientStructure.EquipmentItem _item, ClientStructure.EquipmentItem _destItem = null, bool _isEnableFuncBtns = true)
    {
        if (descLabel != null)
        {
            descLabel.gameObject.SetActive(false);
        }
        itemType = ClientEnum.ItemType.Equipment;
        itemInfo = _item;
        destInfo = null;

        isEnableFunc = true;

        freeSprite.gameObject.SetActive(false);

        destInfo = _destItem;

        // Stat rows from the previous item are destroyed before new ones are created below.
        NGUITools.DestroyChildren(statRootGrid.transform);

        //이름
        nameLabel.text = SingletonLocal<LanguageManager>.Instance.GetStr(itemInfo.ItemTbl.itemName);
        nameLabel.color = SingletonLocal<ColorPrefab>.Instance.GetTierColor(itemInfo.Tier);

        //부위와 등급
        string str = Client.Util.ColorString(Client.Util.GetGradeString(itemInfo.Grade), SingletonLocal<ColorPrefab>.Instance.GetGradeColor(itemInfo.Grade));
        typeLabel.text = "(" + str + " " + Client.Util.GetEquipmentTypeString(itemInfo.EquipPartsType) + ")";

        //판매 비용!
        priceLabel.text = itemInfo.ItemTbl.sellCost.ToString("N0");

        //버튼들은 초기화할때 보이도록하는게 약간 그렇지만....못꺼주는건 아니니까 일단 안꺼준다!

        for (int i = 0; i < btnList.Count; ++i)
        {
            btnList[i].gameObject.SetActive(true);
            btnList[i].isEnabled = true;
        }

        if (itemInfo.IsEuqipped == true)
        {
            equipButtonLabel.text = SingletonLocal<LanguageManager>.Instance.GetStr(715);
        }
        else
        {
            equipButtonLabel.text = SingletonLocal<LanguageManager>.Instance.GetStr(716);
        }

        enchantButtonLabel.text = SingletonLocal<LanguageManager>.Instance.GetStr(783);

        // Runs after the loop above has re-enabled every button, so a locked or equipped item ends
        // with its sell button disabled; calling it before the loop would be undone by it.
        UpdateSellState();



        //별도!
        {
            // The main option row is created first and tinted with the tier colour; SetBGColor
            // must follow CreateValue because ItemStatUI.Init hides the background.
            ItemStatUI ui = CreateValue(itemInfo.MainOpt, destInfo);

            ui.SetBGColor(SingletonLocal<ColorPrefab>.Instance.GetTierColor(itemInfo.Tier));

            for (int i = 0; i < itemInfo.SubOptList.Count; ++i)
            {
                CreateValue(itemInfo.SubOptList[i], destInfo);
            }
            // Lays out the grid only after every row exists.
            statRootGrid.Reposition();
            if (itemButtonUI == null)
            {
                itemButtonUI = SingletonLocal<ObjPoolManager>.Instance.PopObj(ClientEnum.ObjPoolType.ItemButtonUI, iconRootTrans).GetComponent<ItemButtonUI>();
                itemButtonUI.gameObject.SetActive(true);
            }
            itemButtonUI.Init(itemInfo, null, false);
            // The icon is display-only here, so its collider is turned off.
            itemButtonUI.SetEnableCollider(false);

            UpdateLockState();

            if (itemInfo.SetId != 0)
            {
                setItemInfoUI.Init(itemInfo.SetId, _stat.SetItemDict[itemInfo.SetId], null);
                setItemInfoUI.gameObject.SetActive(true);
            }
            else
            {
                setItemInfoUI.gameObject.SetActive(false);
            }

            // Disabling comes last so it overrides both the loop that enabled every button and the
            // sell state.
            if (_isEnableFuncBtns == false)
            {
                isEnableFunc = false;
                for (int i = 0; i < btnList.Count; ++i)
                {
                    btnList[i].isEnabled = false;
                }
            }

            // This path always hides the shadow lock icon, whereas the serial path decides from
            // the tutorial state.
            shadowLockIconSprite.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Looks the serial up as a consumable first; only when that lookup returns null is it treated
    /// as equipment, fetched and cloned together with the optional comparison item (0 means none).
    /// </summary>
    public void Init(ulong _serialNo, ulong _destSerialNo = 0, bool _isEnableFuncBtns = true)
    {
        SingletonLocal<TutorialDataManager>.Instance.CheckTuto(ClientEnum.Tutorial.Enchant);

        ClientStructure.ItemInfoBase info = SingletonLocal<GameDataManager>.Instance.GetItemInfo(_serialNo);

        if (info != null)
        {
            serialNo = _serialNo;
            itemType = ClientEnum.ItemType.Consumable;
            // The consumable view returns early, so none of the equipment steps below run.
            Init(info);
            return;
        }

        if (descLabel != null)
        {
            descLabel.gameObject.SetActive(false);
        }
        itemType = ClientEnum.ItemType.Equipment;
        itemInfo = SingletonLocal<GameDataManager>.Instance.GetEquipmentItemInfo(_serialNo).Clone();
        destInfo = null;

        isEnableFunc = true;

        if (_destSerialNo != 0)
        {
            destInfo = SingletonLocal<GameDataManager>.Instance.GetEquipmentItemInfo(_destSerialNo).Clone();
        }
        NGUITools.DestroyChildren(statRootGrid.transform);

        //이름
        nameLabel.text = SingletonLocal<LanguageManager>.Instance.GetStr(itemInfo.ItemTbl.itemName);
        nameLabel.color = SingletonLocal<ColorPrefab>.Instance.GetTierColor(itemInfo.Tier);

        //부위와 등급
        string str = Client.Util.ColorString(Client.Util.GetGradeString(itemInfo.Grade), SingletonLocal<ColorPrefab>.Instance.GetGradeColor(itemInfo.Grade));
        typeLabel.text = "(" + str + " " + Client.Util.GetEquipmentTypeString(itemInfo.EquipPartsType) + ")";

        //판매 비용!
        priceLabel.text = itemInfo.ItemTbl.sellCost.ToString("N0");

        //버튼들은 초기화할때 보이도록하는게 약간 그렇지만....못꺼주는건 아니니까 일단 안꺼준다!

        for (int i = 0; i < btnList.Count; ++i)
        {
            btnList[i].gameObject.SetActive(true);
            btnList[i].isEnabled = true;
        }

        if (itemInfo.IsEuqipped == true)
        {
            equipButtonLabel.text = SingletonLocal<LanguageManager>.Instance.GetStr(785);
        }
        else
        {
            equipButtonLabel.text = SingletonLocal<LanguageManager>.Instance.GetStr(784);
        }

        // A positive free-enchant count shows the free marker and swaps the enchant label;
        // otherwise both are reset, because this component may still show the previous item's
        // state.
        if (itemInfo.FreeEnchantRemainCount > 0)
        {
            freeSprite.gameObject.SetActive(true);
            enchantButtonLabel.text = SingletonLocal<LanguageManager>.Instance.GetStr(1015);
        }
        else
        {
            freeSprite.gameObject.SetActive(false);
            enchantButtonLabel.text = SingletonLocal<LanguageManager>.Instance.GetStr(783);
        }

        UpdateSellState();



        //별도!
        {
            ItemStatUI ui = CreateValue(itemInfo.MainOpt, destInfo);

            ui.SetBGColor(SingletonLocal<ColorPrefab>.Instance.GetTierColor(itemInfo.Tier));

            for (int i = 0; i < itemInfo.SubOptList.Count; ++i)
            {
                CreateValue(itemInfo.SubOptList[i], destInfo);
            }
            statRootGrid.Reposition();
            if (itemButtonUI == null)
            {
                itemButtonUI = SingletonLocal<ObjPoolManager>.Instance.PopObj(ClientEnum.ObjPoolType.ItemButtonUI, iconRootTrans).GetComponent<ItemButtonUI>();
                itemButtonUI.gameObject.SetActive(true);
            }
            itemButtonUI.Init(itemInfo, null, false);
            itemButtonUI.SetEnableCollider(false);

            UpdateLockState();

            if (itemInfo.SetId != 0)
            {
                // Set data comes from the current player stat here, not from a dictionary supplied
                // by the caller.
                setItemInfoUI.Init(itemInfo.SetId, null, SingletonLocal<BattleDataManager>.Instance.playerStat);
                setItemInfoUI.gameObject.SetActive(true);
            }
            else
            {
                setItemInfoUI.gameObject.SetActive(false);
            }

            if (_isEnableFuncBtns == false)
            {
                isEnableFunc = false;
                for (int i = 0; i < btnList.Count; ++i)
                {
                    btnList[i].isEnabled = false;
                }
            }

            // Checked after the enable loop, so the lock icon shows whenever the ShadowCube
            // tutorial is unfinished or the shadow button ended up disabled, for example when
            // _isEnableFuncBtns is false and the button is in btnList.
            if (SingletonLocal<TutorialDataManager>.Instance.IsComplete(ClientEnum.Tutorial.ShadowCube) == true && shadowBtn.isEnabled == true)
                shadowLockIconSprite.gameObject.SetActive(false);
            else
                shadowLockIconSprite.gameObject.SetActive(true);
        }

    }

    /// <summary>
    /// Consumable view: shows the localized description, clears the price, hides the set panel and
    /// the shadow lock icon, and deactivates every button in btnList; the grid is still emptied and
    /// repositioned so no old stat rows remain.
    /// </summary>
    void Init(ClientStructure.ItemInfoBase _info)
    {
        isEnableFunc = false;

        NGUITools.DestroyChildren(statRootGrid.transform);

        //이름
        nameLabel.text = SingletonLocal<LanguageManager>.Instance.GetStr(_info.ItemTbl.itemName);

        //부위와 등급
        string str = Client.Util.ColorString(Client.Util.GetGradeString(_info.Grade), SingletonLocal<ColorPrefab>.Instance.GetGradeColor(_info.Grade));
        typeLabel.text = "(" + SingletonLocal<LanguageManager>.Instance.GetStr(717) + ")";

        //판매 비용!
        priceLabel.text = string.Empty;

        descLabel.text = SingletonLocal<LanguageManager>.Instance.GetStr(_info.ItemTbl.itemDesc);
        descLabel.gameObject.SetActive(true);

        setItemInfoUI.gameObject.SetActive(false);

        statRootGrid.Reposition();

        enchantButtonLabel.text = SingletonLocal<LanguageManager>.Instance.GetStr(783);
        equipButtonLabel.text = SingletonLocal<LanguageManager>.Instance.GetStr(715);

        if (itemButtonUI == null)
        {
            itemButtonUI = SingletonLocal<ObjPoolManager>.Instance.PopObj(ClientEnum.ObjPoolType.ItemButtonUI, iconRootTrans).GetComponent<ItemButtonUI>();
            itemButtonUI.gameObject.SetActive(true);
        }

        freeSprite.gameObject.SetActive(false);

        itemButtonUI.Init(_info, null, false);
        itemButtonUI.SetEnableCollider(false);

        shadowLockIconSprite.gameObject.SetActive(false);

        for (int i = 0; i < btnList.Count; ++i)
        {
            btnList[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Rebuilds the panel through the serial Init and carries over the comparison item and the
    /// button setting, so equipment first shown through the object overload is re-read from
    /// GameDataManager by its SerialID. Consumables are rebuilt with buttons enabled, although the
    /// consumable view hides them anyway.
    /// </summary>
    public void UpdateInfo()
    {
        if (itemType == ClientEnum.ItemType.Equipment)
        {
            if (destInfo != null)
            {
                Init(itemInfo.SerialID, destInfo.SerialID, isEnableFunc);
            }
            else
            {
                Init(itemInfo.SerialID, 0, isEnableFunc);
            }
        }
        else
        {
            Init(serialNo, 0, true);
        }
    }

    /// <summary>
    /// Pushes the current lock flag to the icon and the lock button label, then re-derives the sell
    /// state because locking changes whether selling is allowed.
    /// </summary>
    void UpdateLockState()
    {
        itemButtonUI.SetLockState(itemInfo.IsLock);

        if (itemInfo.IsLock == true)
        {
            lockButtonLabel.text = SingletonLocal<LanguageManager>.Instance.GetStr(718);
        }
        else
        {
            lockButtonLabel.text = SingletonLocal<LanguageManager>.Instance.GetStr(719);
        }

        UpdateSellState();
    }

    /// <summary>
    /// Selling is allowed only when the item is neither locked nor equipped.
    /// </summary>
    void UpdateSellState()
    {
        if (itemInfo.IsLock == true || itemInfo.IsEuqipped == true)
            sellButton.isEnabled = false;
        else
            sellButton.isEnabled = true;


    }

    /// <summary>
    /// Instantiates one stat row from statUIRsc under the grid; the comparison value is passed only
    /// when _dest holds a value of the same stat type, otherwise the row shows no difference.
    /// </summary>
    ItemStatUI CreateValue(ClientStructure.ValMod _mod, ClientStructure.EquipmentItem _dest)
    {
        ItemStatUI ui = Instantiate<ItemStatUI>(statUIRsc);
        Client.Util.ChangeParent(statRootGrid.transform, ui.transform, true);
        if (_dest != null && _dest.ValueDict.ContainsKey(_mod.Type))
        {
            ui.Init(_mod, _dest.ValueDict[_mod.Type]);
        }
        else
        {
            ui.Init(_mod);
        }
        ui.gameObject.SetActive(true);
        return ui;
    }

    public void OnClickLock()
    {
        // Requests the toggled lock state; only when the call returns true are the local copy and
        // the stage UI updated. UpdateLockState runs either way, so after a failure the labels
        // simply redraw the unchanged state.
        if (SingletonLocal<GameDataManager>.Instance.SetItemLock(itemInfo.SerialID, !itemInfo.IsLock) == true)
        {
            itemInfo.IsLock = !itemInfo.IsLock;
            SingletonLocal<StageUIManger>.Instance.UpdateInfo();
        }

        UpdateLockState();
    }

    public void OnClickMagicEnchant()
    {
        // Passes the enchant click to the tutorial UI, if one is open, before opening the enchant
        // screen.
        if (SingletonLocal<UIManager>.Instance.ExistUI(UIType.Tutorial))
        {
            SingletonLocal<StageUIManger>.Instance.GetUI<TutorialUI>(UIType.Tutorial).OnClick(ClientEnum.Tutorial.Enchant);
        }

        SingletonLocal<StageUIManger>.Instance.ShowMagicEnchantUI(itemInfo.SerialID);
    }

    public void OnClickShadowCube()
    {
        // Until the ShadowCube tutorial is complete, a toast built with the level from TutoLevel
        // is shown instead of opening the screen.
        if (!SingletonLocal<TutorialDataManager>.Instance.IsComplete(ClientEnum.Tutorial.ShadowCube))
        {
            SingletonLocal<PopupManager>.Instance.ShowToastMsg(string.Format(SingletonLocal<LanguageManager>.Instance.GetStr(1100), SingletonLocal<TutorialDataManager>.Instance.TutoLevel(ClientEnum.Tutorial.ShadowCube)));

            return;
        }
        SingletonLocal<StageUIManger>.Instance.ShowShadowCubeUI(itemInfo.SerialID);
    }

    public void OnClickSell()
    {
        // Hides the ItemCompare UI only when SellItem reports success; on failure the panel stays
        // open.
        if (SingletonLocal<GameManager>.Instance.SellItem(itemInfo.SerialID) == true)
        {
            SingletonLocal<StageUIManger>.Instance.HideUI(UIType.ItemCompare);
        }
    }

    public void OnClickEquip()
    {
        if (itemInfo != null)
        {
            SingletonLocal<GameManager>.Instance.EquippedChange(itemInfo.SerialID);
        }
    }

    public void OnClickClose()
    {
        SingletonLocal<StageUIManger>.Instance.OnClickItemDetailInfo();
    }

    /// <summary>
    /// Closes the enchant tutorial step whenever this panel is disabled while the tutorial UI
    /// exists.
    /// </summary>
    public void OnDisable()
    {
        if (SingletonLocal<UIManager>.Instance.ExistUI(UIType.Tutorial) && SingletonLocal<StageUIManger>.Instance != null)
        {
            SingletonLocal<StageUIManger>.Instance.GetUI<TutorialUI>(UIType.Tutorial).CloseUI(ClientEnum.Tutorial.Enchant);
        }
    }
}
