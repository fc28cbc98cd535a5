/*
 * Runs a screen that tries to raise one equipment item's tier by one, using other equipment items
 * as materials. Clicks from the inventory list and from slot icons all go to OnClickItem. The
 * first pick becomes the target in destSlot. Later picks toggle materials in and out of the slots
 * kept in dict, and each change recomputes progress with CalculateUtil.ShadowCubeExp. OnClickPlay
 * checks the tier cap, gold and materials, then starts the Direction coroutine, which animates the
 * materials and calls CompleteDirection to apply the result. Init and OnDisable return the pooled
 * icons and empty the slots, and a serialNo of 0 marks an empty slot throughout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ClientEnum;
using ClientStructure;
using DG.Tweening;
using UnityEngine;

public class ShadowCubeUI : MonoBehaviour
{
	/// <summary>
	/// State of one material slot: serialNo is the placed item (0 when empty), slotInUI is the
	/// pooled icon shown inside the slot, and listInUI is the inventory button that was marked
	/// selected for it.
	/// </summary>
	public class SlotInfo
	{
		public int				slotIndex;
		public ulong			serialNo;
		public Transform		slotTrans;
		public ItemButtonUI		slotInUI;
		public ItemButtonUI		listInUI;
	}
	
	[SerializeField]	public Transform						destSlot = null;
	[SerializeField]	public Transform						topRoot = null;
	[SerializeField]	public List<Transform>					slotList = null;
	
	/// <summary>
	/// Keyed by slotList index; entries are created once in Start and only cleared afterwards,
	/// never removed, so Start must run before any slot lookup.
	/// </summary>
	private Dictionary<int, SlotInfo>	dict = new Dictionary<int, SlotInfo>();
	/// <summary>
	/// Pooled icon of the target item; null means no target yet, which is how OnClickItem tells a
	/// target pick from a material pick.
	/// </summary>
	public ItemButtonUI					destItem = null;
	
	[SerializeField]	public UISprite				fromSprite = null;
	[SerializeField]	public UILabel				fromLabel = null;
	[SerializeField]	public UISprite				toSprite = null;
	[SerializeField]	public UILabel				toLabel = null;
						private Color				startColor;
						private Color				targetColor;
	[SerializeField]	public UISlider				percentSlider = null;
	[SerializeField]	public UILabel				percentLabel = null;
	
	[SerializeField]	public UIButton				priceButton = null;
	[SerializeField]	public UILabel				priceLabel = null;
	
	[SerializeField]	public InventoryListUI		inventoryListUI = null;
	
	[SerializeField]	public 	UISprite				directionSprite = null;
	[SerializeField]	public	DOTweenAnimation		directionSpriteAni = null;
	
	[SerializeField]	public 	DOTweenAnimation		destSlotAni = null;
	[SerializeField]	public	DOTweenAnimation		destRootAni = null;
	
	[SerializeField]	public 	GameObject				slotFxRsc = null;
	
	[SerializeField]	public 	Transform				resultRoot = null;
	[SerializeField]	public 	GameObject				resultIconObj;
	[SerializeField]	public 	GameObject				resultObj;
	[SerializeField]	public 	GameObject				successObj;
	[SerializeField]	public 	GameObject				failObj;
	
	[SerializeField]	public  Transform				resultIconRoot = null;
	
	/// <summary>
	/// Cost from ShadowCubeCost for the current target, compared with the player's gold in
	/// OnClickPlay.
	/// </summary>
	private int price = 0;

	public void Start()
	{
		// Routes inventory clicks and tab switches through this component so list selections drive
		// the slots.
		inventoryListUI.onClick = OnClickItem;
		inventoryListUI.onChangeTap = OnChangeTap;

		for (int i = 0; i < slotList.Count; ++i)
		{
			dict.Add(i, new SlotInfo());
			dict[i].slotIndex = i;
			dict[i].slotTrans = slotList[i];
		}
	}
	
	/// <summary>
	/// Puts the screen back to an empty state: closes the tutorial if shown, returns the target and
	/// slot icons to the pool, clears slot data, shows Tier_1 to Tier_1 at 0%, re-enables tabs and
	/// disables the price button.
	/// </summary>
	public void Init()
	{
		if (SingletonLocal<UIManager>.Instance.ExistUI(UIType.Tutorial))
		{
			// 튜토리얼 종료
			SingletonLocal<StageUIManger>.Instance.GetUI<TutorialUI>(UIType.Tutorial).OnClick (Tutorial.ShadowCube);
		}
		
		// 해당 장비 반환
		if (destItem != null)
		{
			SingletonLocal<ObjPoolManager>.Instance.ReturnObj(ObjPoolType.ItemButtonUI, destItem.gameObject);
			destItem = null;
		}

		// 선택창 초기화
		foreach(var iter in dict.Values)
		{
			if (iter.slotInUI != null)
			{
				SingletonLocal<ObjPoolManager>.Instance.ReturnObj(ObjPoolType.ItemButtonUI, iter.slotInUI.gameObject);
			}
			// Slot fields are cleared even when no icon was present, so every slot ends empty;
			// list highlights are handled as a whole by ResetSelectState below.
			iter.slotInUI = null;
			iter.serialNo = 0;
			iter.listInUI = null;
		}
		
		fromLabel.text = Client.Util.GetTierString(TierType.Tier_1);
		fromSprite.color = SingletonLocal<ColorPrefab>.Instance.GetTierColor(TierType.Tier_1);
		
		toLabel.text = Client.Util.GetTierString(TierType.Tier_1);
		toSprite.color = SingletonLocal<ColorPrefab>.Instance.GetTierColor(TierType.Tier_1);
		
		// The percent format multiplies by 100, so 0 shows as 0.00% and an exp of 0.5 would show
		// 50.00%.
		percentLabel.text = String.Format("{0:0.00%}", 0 );
		percentSlider.value = 0f;

		inventoryListUI.ResetSelectState();
		inventoryListUI.SetTapEnables(true);

		priceButton.isEnabled = false;
		priceLabel.text = "0";
		
		directionSprite.gameObject.SetActive(false);
	}
	
	public void UpdateInfo()
	{
		inventoryListUI.UpdateInfo();
	}

	/// <summary>
	/// Switching to a tab of another item type discards the target and materials; switching to the
	/// same type keeps them.
	/// </summary>
	public void OnChangeTap(ItemType _tapType)
	{
		if (destItem != null && destItem.itemInfo.Type != _tapType)
		{
			Init();
		}
	}

	/// <summary>
	/// Preselects an item by serial from outside: an unknown serial returns silently, otherwise the
	/// tab is switched if needed and a coroutine waits for the list button before simulating a
	/// click.
	/// </summary>
	public void SelectItem(ulong _serialNo)
	{
		var item = SingletonLocal<GameDataManager>.Instance.GetEquipmentItemInfo(_serialNo);
		if (item == null)
		{
			return;
		}
		
		if (item.Type != inventoryListUI.curTapType)
		{
			inventoryListUI.ChangeToggle(item.Type);
		}
		
		StartCoroutine(SelectItemCoroutine(_serialNo));
	}
	
	private IEnumerator SelectItemCoroutine(ulong _serialNo)
	{
		// Waiting a frame lets the tab change rebuild the list; the loop then polls every two
		// frames, with no retry limit, until GetItemButtonUI finds the button.
		yield return 0;
		
		while(true)
		{
			var itemUI = inventoryListUI.GetItemButtonUI(_serialNo);
			if (itemUI != null)
			{
				OnClickItem(itemUI);
				yield break;
			}
			yield return 0;
			yield return 0;
		}
	}

	// 인벤이나 슬롯에 있는 아이템 터치
	public void OnClickItem(ItemButtonUI _item)
	{
		// Consumables can be neither target nor material.
		if(_item.itemInfo.Type == ItemType.Consumable)
		{
			return;
		}

		// With no target, the click picks one unless its tier is Tier_12 or above. Clicking the
		// target again resets everything. Any other click toggles a material. Slot icons are
		// created with this method as their callback, so clicking a filled slot finds its serial
		// and removes it.
		if (destItem == null)
		{
			// 티어 12임
			if ( (int)_item.itemInfo.Tier >= (int)TierType.Tier_12 )
			{
				SingletonLocal<PopupManager>.Instance.ShowToastMsg(SingletonLocal<LanguageManager>.Instance.GetStr(740));
				return;
			}
			
			// 처음 비어있을때
			destItem = CreateSlotItem(_item, destSlot);
			// The target icon is widened to 140 after CreateSlotItem set 88.
			destItem.scaler.SetWidth(140f);
			EquipDestItem();
		}
		// 선택된 장비
		else if(destItem.SerialNo == _item.SerialNo)
		{
			Init();
		}
		else
		{
			// 티어 12임
			if ( (int)destItem.itemInfo.Tier >= (int)TierType.Tier_12 )
			{
				SingletonLocal<PopupManager>.Instance.ShowToastMsg(SingletonLocal<LanguageManager>.Instance.GetStr(740));
				// Unlike the first-pick check, a capped target found here also resets the screen.
				Init();
				return;
			}

			// Locked or equipped items are refused as materials with a toast.
			if(SingletonLocal<GameDataManager>.Instance.GetEquipmentItemInfo(_item.SerialNo).IsLock)
			{
				SingletonLocal<PopupManager>.Instance.ShowToastMsg(SingletonLocal<LanguageManager>.Instance.GetStr(741));
				return;
			}

			if(SingletonLocal<GameDataManager>.Instance.GetEquipmentItemInfo(_item.SerialNo).IsEuqipped)
			{
				SingletonLocal<PopupManager>.Instance.ShowToastMsg(SingletonLocal<LanguageManager>.Instance.GetStr(742));
				return;
			}
				
			// 슬롯내에 장비가 있는지 체크
			var slotInfo = FindSlotBySerialNo(_item.SerialNo);
			// 없으면 추가
			if (slotInfo == null)
			{
				// When every slot is full the click does nothing and shows no message, but
				// progress is still recomputed below.
				var emptySlot = FindEmptySlot();
				if (emptySlot != null)
				{
					emptySlot.serialNo = _item.SerialNo;
					emptySlot.listInUI = _item;
					emptySlot.slotInUI = CreateSlotItem(_item, emptySlot.slotTrans);
				}
			}
			// 있으면 제거
			else
			{
				// Zeroing serialNo first lets FindEmptySlot reuse the slot; the list button is
				// deselected so it can be picked again.
				slotInfo.serialNo = 0;
				SingletonLocal<ObjPoolManager>.Instance.ReturnObj(ObjPoolType.ItemButtonUI, slotInfo.slotInUI.gameObject);
				slotInfo.listInUI.SetSelectState(false);
				slotInfo.slotInUI = null;
				slotInfo.listInUI = null;
			}
			
			UpdateExpInfo();
		}
	}
	
	private SlotInfo FindSlotBySerialNo(ulong _serialNo)
	{
		foreach (var dictIter in dict.Values)
		{
			if (dictIter.serialNo == _serialNo)
			{
				return dictIter;
			}
		}
		
		return null;	
	}
	
	/// <summary>
	/// Returns null when all slots are filled, which callers treat as no room.
	/// </summary>
	private SlotInfo FindEmptySlot()
	{
		foreach(var dictIter in dict.Values)
		{
			if (dictIter.serialNo == 0)
			{
				return dictIter;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Takes a pooled button parented under _slot, fills it with fresh item info and OnClickItem as
	/// callback, sets width 88 and marks the source list button selected. The caller keeps the
	/// returned button and must return it to the pool.
	/// </summary>
	private ItemButtonUI CreateSlotItem(ItemButtonUI _item, Transform _slot)
	{
		ItemButtonUI ui = SingletonLocal<ObjPoolManager>.Instance.PopObj(ObjPoolType.ItemButtonUI, _slot).GetComponent<ItemButtonUI>();
		ui.Init(
			SingletonLocal<GameDataManager>.Instance.GetEquipmentItemInfo(_item.SerialNo), 
			OnClickItem, 
			false );
		ui.gameObject.SetActive(true);
		UIScaler scaler = Client.Util.AttachComponent<UIScaler>(ui.gameObject);
		scaler.SetWidth(88f);
		
		_item.SetSelectState(true);
		
		return ui;
	}

	/// <summary>
	/// Shows the target's tier and the next tier (enum value plus one), sets the price and enables
	/// the button. Needs destItem set, and it is also called after a successful upgrade to show the
	/// new tier.
	/// </summary>
	private void EquipDestItem()
	{
		var info = SingletonLocal<GameDataManager>.Instance.GetEquipmentItemInfo(destItem.SerialNo);
		
		fromLabel.text = Client.Util.GetTierString(info.Tier);
		fromSprite.color = SingletonLocal<ColorPrefab>.Instance.GetTierColor( info.Tier );
		toLabel.text = Client.Util.GetTierString( info.Tier+1 );
		toSprite.color = SingletonLocal<ColorPrefab>.Instance.GetTierColor( info.Tier+1 );
		
		price = CalculateUtil.ShadowCubeCost( destItem.SerialNo );
		priceLabel.text = price.ToString("N0");
      	priceButton.isEnabled = true;
		
		UpdateExpInfo();
	}

	private void UpdateExpInfo()
	{
		// One value drives both slider and label; OnClickPlay later reads success from the slider
		// being exactly 1.
		float exp = CalculateUtil.ShadowCubeExp( destItem.SerialNo , dict);
		
		percentSlider.value = exp;
		percentLabel.text = String.Format("{0:0.00%}", exp );
	}
	
	/// <summary>
	/// Serials of occupied slots in dict enumeration order; an empty list means no materials.
	/// </summary>
	private List<ulong> GetMatList()
	{
		List<ulong> matSerial = new List<ulong>();
		
		foreach(var dictIter in dict.Values)
		{
			if(dictIter.serialNo != 0)
			{
				matSerial.Add(dictIter.serialNo);
			}
		}
		
		return matSerial;
	}
	
	/// <summary>
	/// Fills the free slots automatically from the whole inventory list, cheapest first, and toasts
	/// instead when no target is chosen.
	/// </summary>
	private void AutoRegist()
	{
		if(destItem == null)
		{
			SingletonLocal<PopupManager>.Instance.ShowToastMsg(SingletonLocal<LanguageManager>.Instance.GetStr(743));
			return;
		}

		List<ItemButtonUI> list = inventoryListUI.itemDict.Values.ToList();
		// Ascending by itemLevel, then Tier, then Grade; for two level 3 items of tiers 2 and 1,
		// the tier 1 item comes first.
		list.Sort(delegate(ItemButtonUI x, ItemButtonUI y)
		          {
			if (x.itemInfo.ItemTbl.itemLevel < y.itemInfo.ItemTbl.itemLevel)
			{
				return -1;
			}
			else if (x.itemInfo.ItemTbl.itemLevel == y.itemInfo.ItemTbl.itemLevel)
			{
				if (x.itemInfo.Tier < y.itemInfo.Tier)
				{
					return -1;
				}
				else if (x.itemInfo.Tier == y.itemInfo.Tier)
				{
					if (x.itemInfo.Grade < y.itemInfo.Grade)
					{
						return -1;
					}
					else if (x.itemInfo.Grade > y.itemInfo.Grade)
					{
						return 1;
					}
					return 0;
				}
			}
			
			return 1;
		});
		
		for(int i=0; i<list.Count; ++i)
		{
			if(SingletonLocal<GameDataManager>.Instance.GetEquipmentItemInfo(list[i].SerialNo).IsEuqipped)
			{
				continue;
			}
			
			if(SingletonLocal<GameDataManager>.Instance.GetEquipmentItemInfo(list[i].SerialNo).IsLock)
			{
				continue;
			}
			
			// Selected buttons are skipped, and the target is skipped by serial below; the loop
			// stops as soon as no slot is free.
			if(list[i].isSelected)
			{
				continue;
			}
			
			if(list[i].SerialNo == destItem.SerialNo)
			{
				continue;
			}
			
			var emptySlot = FindEmptySlot();
			if (emptySlot == null)
			{
				break;
			}
			else
			{
				emptySlot.serialNo = list[i].SerialNo;
				emptySlot.listInUI = list[i];
				emptySlot.slotInUI = CreateSlotItem(list[i], emptySlot.slotTrans);
			}
		}
		
		UpdateExpInfo();	// 경험치 업데이트
	}

	/// <summary>
	/// Blocks input and freezes list updates, flies each material icon into destSlot, then plays
	/// the target animation. isSuccess only picks the timing path; the real outcome comes from
	/// CompleteDirection. Input is unblocked afterwards, and the list is unlocked and refreshed
	/// 0.5s later.
	/// </summary>
	IEnumerator Direction(bool isSuccess)
	{
		SingletonLocal<StageUIManger>.Instance.SetBlockPanel(true);
		inventoryListUI.isUpdateLock = true;
		
		int count = 0;
		float delay = 0f;
		float duration = 0.7f;
		float nextDelay = 0f;
		
		var matList = GetMatList();
		
		foreach (var iter in dict.Values)
		{
			if (iter.serialNo == 0)
			{
				continue;
			}

			// SetUpdate(true) runs the tweens on unscaled time, matching the realtime waits and
			// the alpha tween's ignoreTimeScale.
			var sequence = iter.slotInUI.transform.DOMove(destSlot.transform.position, duration).SetEase(Ease.InBack, 1.3f).SetUpdate(true);
			sequence.SetDelay(delay + 0.2f);
			sequence.onComplete = () =>
			{
				// 재료 슬롯 피해지는 이펙트
				var slotFxObj = UnityEngine.Object.Instantiate(slotFxRsc);
				Client.Util.ChangeParent(destSlot, slotFxObj.transform, false);
				slotFxObj.SetActive(true);
				
				// The slot's serial is still set here because the wait below outlasts every tween,
				// and CompleteDirection clears the slots only after it.
				inventoryListUI.RemoveItem(iter.serialNo);
				iter.slotInUI.gameObject.SetActive(false);
				
				// destSlot 용광로 연출
				destSlotAni.DORestart(false);
			};

			var seq2 = iter.slotInUI.transform.DOScale(0.8f, duration).SetEase(Ease.InBack, 1.7f).SetUpdate(true);
			seq2.SetDelay(delay);
			// Restarts with its delay kept (-1 leaves the delay just set unchanged).
			seq2.Restart(true, -1);
			
			// 색변경.
			var alphaTween = Client.Util.AttachComponent<TweenAlpha>(iter.slotInUI.gameObject);
			alphaTween.to = 0.8f;
			alphaTween.from = 1.0f;
			alphaTween.duration = duration;
			alphaTween.delay = delay;
			alphaTween.ignoreTimeScale = true;
			alphaTween.PlayForward();
			
			++count;
			// With 3 materials and duration 0.7, the delays run 0, then (3-1)*0.3*0.7 = 0.42, then
			// 0.21, so later slots start earlier. nextDelay keeps the largest, 0.42, making the
			// wait 0.42+0.2+0.7+1.0 = 2.32s.
			delay = (matList.Count-count)*0.3f*duration;
			nextDelay = Mathf.Max( delay, nextDelay );
		}

		yield return new WaitForSecondsRealtime(nextDelay + 0.2f + duration + 1.0f );
		
		destRootAni.DORestart(false);
		
		// 성공, 실패에 대한 처리
		if (isSuccess)
		{
			yield return new WaitForSecondsRealtime(1.4f);
			
			// 원래 모습으로 되돌리기
			destRootAni.tween.SmoothRewind();
			
			yield return new WaitForSecondsRealtime(1.0f );
		}
		else
		{
			// 컬러변경
			startColor = SingletonLocal<ColorPrefab>.Instance.GetTierColor(destItem.itemInfo.Tier);
			targetColor = SingletonLocal<ColorPrefab>.Instance.GetTierColor(destItem.itemInfo.Tier + 1);
			
			yield return new WaitForSecondsRealtime(1.0f );
		}
		
		var prevTier = destItem.itemInfo.Tier;
		// The result is applied while the block panel is still up.
		var resultEquip = CompleteDirection();

		SingletonLocal<StageUIManger>.Instance.SetBlockPanel(false);
		
		yield return new WaitForSecondsRealtime(0.5f);
		
		inventoryListUI.isUpdateLock = false;
		inventoryListUI.UpdateInfo();
	}
	
	/// <summary>
	/// Applies the upgrade through GameDataManager.ShadowCube and empties every material slot. A
	/// result with an unchanged tier counts as failure. On success the target icon is
	/// re-initialised and EquipDestItem refreshes labels and price. A pooled copy of the target is
	/// then shown under resultIconRoot until the popup's close callback returns it.
	/// </summary>
	private EquipmentItem CompleteDirection()
	{
		// Must run before the loop below, because ShadowCube receives dict itself and the loop
		// empties it.
		var result = SingletonLocal<GameDataManager>.Instance.ShadowCube(destItem.SerialNo, dict);
		
		// 재료들 풀에 반환
		foreach( var v in dict.Values )
		{
			if(v.serialNo != 0)
			{
				v.serialNo = 0;
				SingletonLocal<ObjPoolManager>.Instance.ReturnObj(ObjPoolType.ItemButtonUI, v.slotInUI.gameObject);
				v.slotInUI = null;
				v.listInUI = null;
			}
		}
		
		// Result
		if (result.Tier == destItem.itemInfo.Tier)
		{
			var obj = UnityEngine.Object.Instantiate(failObj);
			Client.Util.ChangeParent(resultRoot, obj.transform, false);
			// The copy is placed at the template's own local offset under resultRoot.
			obj.transform.localPosition = failObj.transform.localPosition;
			obj.SetActive(true);
			resultObj = obj;
			
			// 성공실패 연출 종료시 콜백
			if (obj.GetComponent<DestroyDelay>() != null)
			{
				obj.GetComponent<DestroyDelay>().OnDisableCallBack = OnCallBackCloseResult;
			}
			
			// The slots are empty by now, so progress is recomputed with no materials.
			UpdateExpInfo();
		}
		else
		{
			var obj = UnityEngine.Object.Instantiate(successObj);
			Client.Util.ChangeParent(resultRoot, obj.transform, false);
			obj.transform.localPosition = successObj.transform.localPosition;
			obj.SetActive(true);
			resultObj = obj;
			
			// 티어 변경에 따른 초기화
			destItem.Init(result, OnClickItem   , false);
			
			// 성공실패 연출 종료시 콜백
			if (obj.GetComponent<DestroyDelay>() != null)
			{
				obj.GetComponent<DestroyDelay>().OnDisableCallBack = OnCallBackCloseResult;
			}

			EquipDestItem();
		}
		
		var iconObj = SingletonLocal<ObjPoolManager>.Instance.PopObj(ObjPoolType.ItemButtonUI, resultIconRoot).GetComponent<ItemButtonUI>();
		iconObj.Init(SingletonLocal<GameDataManager>.Instance.GetEquipmentItemInfo(destItem.SerialNo), OnClickResultIcon, false);
		iconObj.gameObject.SetActive(true);
		UIScaler scaler = Client.Util.AttachComponent<UIScaler>(iconObj.gameObject);
		scaler.SetWidth(150);
		resultIconObj = iconObj.gameObject;

		return result;
	}
	
	public void OnClickResultIcon(ItemButtonUI _ui)
	{

	}
	
	/// <summary>
	/// Runs when the result popup's DestroyDelay disables, returning the result icon to the pool.
	/// </summary>
	public void OnCallBackCloseResult()
	{
        SingletonLocal<ObjPoolManager>.Instance.ReturnObj(ObjPoolType.ItemButtonUI, resultIconObj);
		resultIconObj = null;
	}

	public void OnClickAuto()
	{
		AutoRegist();
	}
	
	/// <summary>
	/// Relies on destItem being set; the play button is enabled only by EquipDestItem and disabled
	/// by Init. Checks run in order: tier cap, gold, then materials.
	/// </summary>
	public void OnClickPlay()
	{
		// 티어 12임
		if ( (int)destItem.itemInfo.Tier >= (int)TierType.Tier_12 )
		{
			SingletonLocal<PopupManager>.Instance.ShowToastMsg(SingletonLocal<LanguageManager>.Instance.GetStr(740));
			return;
		}

		// 골드 부족하면 끝
		if (price > SingletonLocal<GameDataManager>.Instance.GetCurGold() )
		{
			// Not enough gold opens an OK/Cancel popup whose confirm action opens the gold shop.
			string title = string.Format(SingletonLocal<LanguageManager>.Instance.GetStr(1028), SingletonLocal<LanguageManager>.Instance.GetStr(1029));
			string message = SingletonLocal<LanguageManager>.Instance.GetStr(744) + "\n" + SingletonLocal<LanguageManager>.Instance.GetStr(1027);
			SingletonLocal<PopupManager>.Instance.ShowOkCancelPopup(title, message, OnClickShowGoldShop);
			return;
		}
		
		List<ulong> matList = GetMatList();
		if (matList.Count == 0)
		{
			SingletonLocal<PopupManager>.Instance.ShowToastMsg(SingletonLocal<LanguageManager>.Instance.GetStr(745));
			return;
		}
		
		StartCoroutine(Direction(percentSlider.value == 1f));
	}
	
	public void OnClickShowGoldShop()
	{
		SingletonLocal<ShopDataManager>.Instance.openTapType = ShopTapType.Gold;
		SingletonLocal<StageUIManger>.Instance.ShowUI( UIType.Shop );
		SingletonLocal<StageUIManger>.Instance.GetUI<ShopUI>(UIType.Shop).Init();
	}
	
	/// <summary>
	/// Destroys the result popup at once.
	/// </summary>
	public void OnClickResult()
	{
		if(resultObj != null)
		{
	        UnityEngine.Object.DestroyImmediate(resultObj);
		}
	}

	public void OnClickClose()
	{
		SingletonLocal<StageUIManger>.Instance.HideUI(UIType.ShadowCube);
	}

	/// <summary>
	/// The pool null check covers shutdown. Icons are returned and slots emptied, but labels and
	/// list state are left for Init to reset.
	/// </summary>
	public void OnDisable()
	{
		if (SingletonLocal<ObjPoolManager>.Instance == null)
		{
			return;
		}
		
		// 슬롯 초기화
		if (destItem != null)
		{
			SingletonLocal<ObjPoolManager>.Instance.ReturnObj(ObjPoolType.ItemButtonUI, destItem.gameObject);
			destItem = null;
		}
		
		// 재료 슬롯 초기화
		foreach( var v in dict.Values )
		{
			if(v.slotInUI == null)
			{
	      		continue;
			}
			
			SingletonLocal<ObjPoolManager>.Instance.ReturnObj(ObjPoolType.ItemButtonUI, v.slotInUI.gameObject);
			v.serialNo = 0;
			v.slotInUI = null;
			v.listInUI = null;
		}
		
		UIToggle.current = null;
	}
}
