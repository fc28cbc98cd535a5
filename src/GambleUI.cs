/*
 * Runs the item gamble screen. Init loads the saved gamble state from GameDataManager, or drops
 * and saves a new item if there is none. It then shows the current item, a next-tier preview, the
 * costs and the success rate. The gold, cash and ad handlers call UpgradeTier, which decides the
 * outcome immediately, and then StartTween plays a fill animation. OnFillTweenFinish calls
 * ShowResult, which reloads the saved state, shows a success or fail panel with a copy of the item
 * display, and re-enables input. The isBlock flag keeps every try, save and receive handler inert
 * between StartTween and ShowResult.
 */
using UnityEngine;
using ClientEnum;
using ClientStructure;
using Table;

public class GambleUI : MonoBehaviour
{
	public GambleItemInfoUI curItemInfoUI;
	public GambleItemInfoUI nextItemInfoUI;
	public GameObject percentRoot;
	public UIButton goldButton;
	public UIButton cashButton;
	public UIButton adButton;
	public UIButton saveButton;
	public UILabel goldCostLabel;
	public UILabel cashCostLabel;
	public UILabel rateLabel;
	public UISprite fillSprite;
	public TweenFill fillTween;

	/// <summary>
	/// Next-tier preview built by NextTierItemInfo; it is only displayed in nextItemInfoUI and is
	/// never passed to the upgrade.
	/// </summary>
	public EquipmentItem dummyItem;
	/// <summary>
	/// Tier-grade row for the current tier, used for the cash cost and both rates; Init must set it
	/// before any try handler runs.
	/// </summary>
	private tbl_ItemTierGrade tbl;

	public Transform resultRoot;
	public GameObject FailObj;
	public Transform FailItemRoot;
	public GameObject SuccessObj;
	public Transform SuccessItemRoot;

	/// <summary>
	/// Copy of the current item display placed in the result panel; ShowResult creates it and
	/// OnClickCloseResult destroys it.
	/// </summary>
	private GambleItemInfoUI tempResultUI;

	private int goldCost;

	private bool isSuccess;
	/// <summary>
	/// Set by StartTween and cleared by ShowResult or Init, so taps during the fill animation are
	/// ignored.
	/// </summary>
	private bool isBlock;

	private ShopCostType costType;

	private GambleInfo gambleInfo;

	public void Init()
	{
		// If a saved gamble exists it is resumed. Otherwise a fresh item is dropped, gold and cash
		// tries are enabled (the ad flag keeps its default), and the state is saved at once so
		// reopening the screen shows the same item.
		gambleInfo = SingletonLocal<GameDataManager>.Instance.LoadGambleInfo();
		if (gambleInfo == null)
		{
			gambleInfo = new GambleInfo();
			gambleInfo.ItemInfo = SingletonLocal<GameDataManager>.Instance.DropItemGamble();
			// No item could be dropped, so the screen closes before any widget is set up.
			if (gambleInfo.ItemInfo == null)
			{
				SingletonLocal<StageUIManger>.Instance.HideUI(UIType.Gameble);
				return;
			}
			gambleInfo.IsGoldEnable = true;
			gambleInfo.IsDiaEnable = true;
			SingletonLocal<GameDataManager>.Instance.SaveGambleData(gambleInfo);
		}

		//Init UI
		curItemInfoUI.Init(gambleInfo.ItemInfo, OnClickItemBtn, true);
		fillSprite.gameObject.SetActive(false);

		// Tier_12 has no next tier, so the preview, the rate and all three try buttons are hidden;
		// Receive and Save still work.
		if (gambleInfo.ItemInfo.Tier == TierType.Tier_12)
		{
			nextItemInfoUI.gameObject.SetActive(false);
			percentRoot.SetActive(false);

			goldButton.gameObject.SetActive(false);
			cashButton.gameObject.SetActive(false);
			adButton.gameObject.SetActive(false);
		}
		else
		{
			nextItemInfoUI.gameObject.SetActive(true);
			percentRoot.SetActive(true);

			dummyItem = SingletonLocal<GameDataManager>.Instance.NextTierItemInfo(gambleInfo.ItemInfo);
			nextItemInfoUI.Init(dummyItem, null, false);

			tbl = SingletonLocal<TableData>.Instance.FindTierGrade(gambleInfo.ItemInfo.Tier);
			goldCost = CalculateUtil.GambleGoldCost(gambleInfo.ItemInfo);

			// N0 adds group separators and no decimals, so 12345 shows as "12,345", with the
			// separator depending on culture.
			goldCostLabel.text = goldCost.ToString("N0");
			cashCostLabel.text = tbl.gamble_cashCost.ToString("N0");

			// The gold rate is shown by default. P1 multiplies by 100 and keeps one decimal, so
			// 0.355 shows as "35.5 %".
			rateLabel.text = tbl.gameble_goldRate.ToString("P1");

			goldButton.gameObject.SetActive(gambleInfo.IsGoldEnable);
			cashButton.gameObject.SetActive(gambleInfo.IsDiaEnable);
			adButton.gameObject.SetActive(gambleInfo.IsAdEnable);
		}
		isSuccess = false;
		isBlock = false;
	}

	public void OnClickClose()
	{
		SingletonLocal<StageUIManger>.Instance.HideUI(UIType.Gameble);
	}

	public void OnClickReceive()
	{
		if (isBlock)
			return;

		// Commits the item to equipment, opens quick-equip for it and clears the saved gamble so
		// the next Init drops a new item; the log call afterwards still reads the in-memory copy.
		SingletonLocal<GameDataManager>.Instance.SaveNewEquipmentItem(gambleInfo.ItemInfo, true);
		SingletonLocal<StageUIManger>.Instance.ShowFastEquipUI(gambleInfo.ItemInfo.SerialID);
		SingletonLocal<GameDataManager>.Instance.SaveGambleData(null);
		SingletonLocal<StageUIManger>.Instance.HideUI(UIType.Gameble);

		SingletonLocal<GameManager>.Instance.SendLogItem(DataLogType.Item_Gamble_Grade, gambleInfo.ItemInfo);
	}

	public void OnClickGoldGamble()
	{
		if (isBlock)
			return;

		// Not enough gold: an OK/Cancel popup is shown whose OK opens the gold shop tab, and no
		// try is made.
		if (goldCost > SingletonLocal<GameDataManager>.Instance.GetCurGold())
		{
			var title = string.Format(SingletonLocal<LanguageManager>.Instance.GetStr(1028)
				, SingletonLocal<LanguageManager>.Instance.GetStr(1029));
			var desc = SingletonLocal<LanguageManager>.Instance.GetStr(744) + "\n" + SingletonLocal<LanguageManager>.Instance.GetStr(1027);

			SingletonLocal<PopupManager>.Instance.ShowOkCancelPopup
			(title, desc, OnClickShopGold, null);
			return;
		}

		// The gold rate is restored here because an earlier cash try leaves the cash rate in the
		// label.
		rateLabel.text = tbl.gameble_goldRate.ToString("P1");
		// The outcome is decided here, before any animation; StartTween only delays showing it.
		isSuccess = SingletonLocal<GameDataManager>.Instance.UpgradeTier(gambleInfo, ShopCostType.Gold);
		costType = ShopCostType.Gold;
		StartTween();
	}

	public void OnClickCashGamble()
	{
		if (isBlock)
			return;

		if (tbl.gamble_cashCost > SingletonLocal<GameDataManager>.Instance.GetCurCash())
		{
			var title = string.Format(SingletonLocal<LanguageManager>.Instance.GetStr(1028)
				, SingletonLocal<LanguageManager>.Instance.GetStr(1030));
			var desc = SingletonLocal<LanguageManager>.Instance.GetStr(696) + "\n" + SingletonLocal<LanguageManager>.Instance.GetStr(1027);

			SingletonLocal<PopupManager>.Instance.ShowOkCancelPopup
			(title, desc, OnClickShopDia, null);
			return;
		}

		rateLabel.text = tbl.gameble_cashRate.ToString("P1");
		isSuccess = SingletonLocal<GameDataManager>.Instance.UpgradeTier(gambleInfo, ShopCostType.Dia);
		costType = ShopCostType.Dia;
		StartTween();
	}

	public void OnClickShopGold()
	{
		SingletonLocal<ShopDataManager>.Instance.openTapType = ShopTapType.Gold;
		SingletonLocal<StageUIManger>.Instance.ShowUI(UIType.Shop);
		SingletonLocal<StageUIManger>.Instance.GetUI<ShopUI>(UIType.Shop).Init();
	}

	public void OnClickShopDia()
	{
		SingletonLocal<ShopDataManager>.Instance.openTapType = ShopTapType.Dia;
		SingletonLocal<StageUIManger>.Instance.ShowUI(UIType.Shop);
		SingletonLocal<StageUIManger>.Instance.GetUI<ShopUI>(UIType.Shop).Init();
	}

	public void OnClickShowAd()
	{
		if (isBlock)
			return;
		
		// The upgrade waits for the ShowAdComplete callback. If the ad cannot be shown, a toast
		// appears and nothing else changes.
		costType = ShopCostType.Ad;
		if (!SA.Common.Pattern.Singleton<Day7VideoAdManager>.Instance.ShowVideoAd(ShowAdComplete))
		{
			SingletonLocal<PopupManager>.Instance.ShowToastMsg(
				SingletonLocal<LanguageManager>.Instance.GetStr(906));
		}
	}

	public void OnClickSave()
	{
		if (isBlock)
			return;

		// Persists the current state so the same item and remaining tries resume on the next Init.
		SingletonLocal<GameDataManager>.Instance.SaveGambleData(gambleInfo);
		SingletonLocal<StageUIManger>.Instance.HideUI(UIType.Gameble);
	}

	public void OnClickCloseResult(GameObject _obj)
	{
		// Requires an earlier ShowResult, since that is the only place tempResultUI is created.
		Destroy(tempResultUI.gameObject);
		tempResultUI = null;
		_obj.SetActive(false);
	}

	public void OnClickItemBtn(ItemButtonUI _itemBtn)
	{
		SingletonLocal<UIManager>.Instance.GetUIRoot<ItemCompareUI>(UIType.ItemCompare).InitOtherUserItemInfo(SingletonLocal<BattleDataManager>.Instance.playerStat, gambleInfo.ItemInfo);
		SingletonLocal<UIManager>.Instance.ShowUI(UIType.ItemCompare);
	}

	private void StartTween()
	{
		isBlock = true;
		fillSprite.gameObject.SetActive(true);
		// The fill is set to empty and the tween rewound, so every try animates from zero.
		fillSprite.fillAmount = 0;
		fillTween.enabled = true;
		fillTween.ResetToBeginning();
		fillTween.PlayForward();
	}

	public void OnFillTweenFinish()
	{
		// ShowResult has no other caller in this class, so showing the result and unblocking input
		// both depend on this method running.
		ShowResult();
	}

	public void ShowAdComplete()
	{
		isSuccess = SingletonLocal<GameDataManager>.Instance.UpgradeTier(gambleInfo, ShopCostType.Ad);
		StartTween();
	}

	private void ShowResult()
	{
		// The in-memory object is replaced by the saved state before its enable flags are read.
		gambleInfo = SingletonLocal<GameDataManager>.Instance.LoadGambleInfo();
		fillSprite.gameObject.SetActive(false);
		if (isSuccess)
		{
			gambleInfo.IsDiaEnable = true;
			gambleInfo.IsGoldEnable = true;
			SingletonLocal<GameDataManager>.Instance.SaveGambleData(gambleInfo);
			// Init redraws curItemInfoUI from the reloaded item before it is cloned, so the
			// success panel shows the upgraded item. Init also clears isSuccess and isBlock.
			Init();

			SuccessObj.SetActive(true);
			tempResultUI = Instantiate(curItemInfoUI);
			tempResultUI.InitItemButtonCallBack(OnClickResultItemBtn);
			Client.Util.ChangeParent(SuccessItemRoot, tempResultUI.transform, false);
		}
		else
		{
			FailObj.SetActive(true);
			// On failure the copy shows the unchanged item, and only the tries still enabled get
			// their buttons back.
			tempResultUI = Instantiate(curItemInfoUI);
			Client.Util.ChangeParent(FailItemRoot, tempResultUI.transform, false);
			tempResultUI.InitItemButtonCallBack(OnClickResultItemBtn);

			goldButton.gameObject.SetActive(gambleInfo.IsGoldEnable);
			cashButton.gameObject.SetActive(gambleInfo.IsDiaEnable);
			adButton.gameObject.SetActive(gambleInfo.IsAdEnable);

			// When no try is left, the saved gamble is cleared, so the next Init starts with a new
			// drop.
			if (!gambleInfo.IsGoldEnable && !gambleInfo.IsDiaEnable && !gambleInfo.IsAdEnable)
			{
				SingletonLocal<GameDataManager>.Instance.SaveGambleData(null);
			}
		}
		fillSprite.fillAmount = 0;
		isSuccess = false;
		isBlock = false;
	}

	public void OnClickResultItemBtn(ItemButtonUI _itemBtn)
	{
		SingletonLocal<UIManager>.Instance.GetUIRoot<ItemCompareUI>(UIType.ItemCompare).InitOtherUserItemInfo(SingletonLocal<BattleDataManager>.Instance.playerStat, gambleInfo.ItemInfo);
		SingletonLocal<UIManager>.Instance.ShowUI(UIType.ItemCompare);
	}
}
