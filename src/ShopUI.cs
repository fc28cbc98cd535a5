/*
 * Drives the shop screen. Tab toggles pick a ShopTapType, UpdateItemList rebuilds the product rows
 * for that category, and purchase clicks go to ShopDataManager.StartPurchase, with a confirm popup
 * first for Dia, Gold and Hornor prices. Start maps the tab toggles by name and points
 * ShopDataManager's purchase callback at PopupManager. Init then replaces that callback with this
 * screen's OnCallbackPurchase and can open a requested tab. Update shows at most one queued ad
 * reward popup per frame. Most offerwall buttons also show a loading overlay, which
 * OnClosedOfferWall hides.
 */
using UnityEngine;
using ClientEnum;
using System.Collections.Generic;
using Table;
using ClientStructure;
using Client;


public class ShopUI : MonoBehaviour
{
	/// <summary>
	/// The tab last built; UpdateItemList returns early when asked for it again. It starts at the
	/// enum's default value.
	/// </summary>
	private ClientEnum.ShopTapType curShopType;

	public UIScrollView scrollView;
	public UIGrid itemsRootGrid;

	public GameObject offerwallBtnsRoot;
	public ShopListUI shopItemListUIRsc;
	public ShopListUI shopItemListUIRsc2;

	public GameObject adAlramObj;

	public List<ShopListUI> itemObjList = new List<ShopListUI>();

	/// <summary>
	/// Built once, from toggles in toggleGroupID only.
	/// </summary>
	private Dictionary<ClientEnum.ShopTapType, UIToggle> toggleDict;

	public List<GameObject> freeList;
	public UILabel freeLabel;

	public GameObject honorPointRoot;
	public UILabel honorPointLabel;

	/// <summary>
	/// Only toggles with this group number become tabs.
	/// </summary>
	public int toggleGroupID = 30;

	private void Start() {
		SingletonLocal<ShopDataManager>.Instance._onComplete = SingletonLocal<PopupManager>.Instance.OnCallbackPurchase;

		BecomeOfferwallAds.Event_OfferwallClosed = new System.Action(OnClosedOfferWall);

		if(toggleDict == null){
			toggleDict = new Dictionary<ClientEnum.ShopTapType, UIToggle>();
			UIToggle[] toggles = transform.GetComponentsInChildren<UIToggle>();
			for(int i = 0; i < toggles.Length; i ++) {

				if(toggles[i].group != toggleGroupID){
					continue;
				}

				ClientEnum.ShopTapType type = ClientEnum.ShopTapType.None;

				// The tab type comes from a substring of the toggle name, and a name matching none
				// maps to None. Dictionary.Add throws if a second toggle maps to the same type.
				if(toggles[i].name.Contains("_Package")){
					type = ClientEnum.ShopTapType.Package;
				} else if(toggles[i].name.Contains("_Equipment")) {
					type = ClientEnum.ShopTapType.Equipment;
				} else if(toggles[i].name.Contains("_Gold")) {
					type = ClientEnum.ShopTapType.Gold;
				} else if(toggles[i].name.Contains("_Dia")) {
					type = ClientEnum.ShopTapType.Dia;
				} else if(toggles[i].name.Contains("_Hornor")) {
					type = ClientEnum.ShopTapType.Honor;
				} else if(toggles[i].name.Contains("_Etc")) {
					type = ClientEnum.ShopTapType.Etc;
				} 

				toggleDict.Add(type, toggles[i]);
			}
		}

		// The free-offer objects are shown, with string 912 on the label, only when the system
		// language is Afrikaans; otherwise they are hidden and string 809 is used.
		if(Application.systemLanguage == SystemLanguage.Afrikaans) {
			for(int i = 0; i < freeList.Count; i ++) {
				freeList[i].gameObject.SetActive(true);
			}

			freeLabel.text = SingletonLocal<LanguageManager>.Instance.GetStr(912);
		} else {

			for(int i = 0; i < freeList.Count; i ++) {
				freeList[i].gameObject.SetActive(false);
			}
			
			freeLabel.text = SingletonLocal<LanguageManager>.Instance.GetStr(809);
		}

		adAlramObj.SetActive(false);
	}

	//라벨 새로고침
	public void Init() {
		// A pending openTapType on ShopDataManager selects that tab: its toggle is turned on and
		// all others off, the request is reset to None so it acts once, and the list is rebuilt.
		if(SingletonLocal<ShopDataManager>.Instance.openTapType != ClientEnum.ShopTapType.None){
			ClientEnum.ShopTapType openTapType = ClientEnum.ShopTapType.None;

			openTapType = SingletonLocal<ShopDataManager>.Instance.openTapType;

			// Builds the toggle map on demand when Start has not built it yet. This also re-runs
			// Start's callback and label setup.
			if(toggleDict == null) {
				Start();
			}

			if (toggleDict.ContainsKey (openTapType)) {
				UIToggle.current = toggleDict[openTapType];
				UIToggle.current.value = true;
				foreach(UIToggle _toggle in toggleDict.Values){
					if(UIToggle.current == _toggle){
						continue;
					}
					_toggle.value = false;
				}
			} 

			SingletonLocal<ShopDataManager>.Instance.openTapType = ClientEnum.ShopTapType.None;

			UpdateItemList(openTapType);
		}

		UpdateAlram();
		
		// Replaces the callback Start installed, so purchase results go to OnCallbackPurchase
		// after Init.
		SingletonLocal<ShopDataManager>.Instance._onComplete = OnCallbackPurchase;
	}



	private void UpdateAlram() {
		adAlramObj.SetActive(SingletonLocal<ShopDataManager>.Instance.isReadyAd);
	}

	public void UpdateInfo(){
		for(int i = 0; i < itemObjList.Count; i ++) {
			itemObjList[i].UpdateInfo();
		}

		UpdateAlram();

		honorPointLabel.text = SingletonLocal<GameDataManager>. Instance.HonorPoint.ToString("N0");
	}

	public void Update() {
		CheckAdReward();
	}

	/// <summary> 보상 팝업이 비어있으면 보여줌 </summary>
	private void CheckAdReward() {
		// Only one reward is dequeued per frame, so several queued rewards open on successive
		// frames.
		if(SingletonLocal<ShopDataManager>.Instance.adRewardQ.Count > 0){
			SingletonLocal<PopupManager>.Instance.ShowAdRewardPopup(SingletonLocal<ShopDataManager>.Instance.adRewardQ.Dequeue());
		}
	}

	//Tap에 상품 불러오기
	public void UpdateItemList(ClientEnum.ShopTapType type){
		// Selecting the current tab again keeps the existing rows and scroll position.
		if(type == curShopType){
			return;
		}

		curShopType = type;

		for(int i = 0; i < itemObjList.Count; i ++) {
			DestroyImmediate(itemObjList[i].gameObject);
		}
		itemObjList.Clear();

		// The category id is the tab enum's integer value.
		List<tbl_Shop> list = SingletonLocal<TableData>.Instance.GetShopForCategory(((int)type));

		honorPointRoot.SetActive(false);

		switch(type) {
		case ShopTapType.None:
			break;
		case ShopTapType.Package:
			break;
		case ShopTapType.Equipment:
			break;
		case ShopTapType.Gold:
			break;
		case ShopTapType.Dia:
			break;
		case ShopTapType.Honor:
			honorPointRoot.SetActive(true);
			honorPointLabel.text = SingletonLocal<GameDataManager>. Instance.HonorPoint.ToString("N0");
			break;
		case ShopTapType.Etc:
			break;
		}

		//최대 난이도
		int lastChapterID = SingletonLocal<GameDataManager>.Instance.GetLastClearChapterID();

		//0일 경우 1챕터로
		if(lastChapterID == 0){
			lastChapterID = 1;
		}

		// A player who has cleared nothing reports chapter 0, which is treated as chapter 1; that
		// chapter's difficulty sets which products appear.
		tbl_Chapter tbl = SingletonLocal<TableData>.Instance.FindChapter(lastChapterID);

		int maxDiff = tbl.difficulty;

		for(int i = 0; i < list.Count; i ++) {
			// Rows with show 0 are hidden. A min or max limit of 0 means no bound on that side:
			// with maxDiff 3, a row with min 5 is skipped, and a row with min 2 and max 0 is kept.
			if(list[i].show == 0){
				continue;
			}
			
			if(maxDiff < list[i].show_LimitDifficultyMin && list[i].show_LimitDifficultyMin != 0){
				continue;
			}
			
			if(maxDiff > list[i].show_LimitDifficultyMax && list[i].show_LimitDifficultyMax != 0){
				continue;
			}

			ShopListUI itemObj = null;
			
			//UI 기본
			if(list[i].list_type == 1){
				// The grid has one cell height, so the last row added sets it for all rows: 130
				// for list_type 1 and 210 for list_type 2.
				itemsRootGrid.cellHeight = 130f;
				itemObj = Instantiate(shopItemListUIRsc);	
			//미리보기
			} else if(list[i].list_type == 2){
				itemsRootGrid.cellHeight = 210f;
				itemObj = Instantiate(shopItemListUIRsc2);
			}
			itemsRootGrid.transform.ChangeParent(itemObj.transform, false);
			itemObj.Init(list[i]);
			itemObj.gameObject.SetActive(true);
			
			itemObjList.Add(itemObj);	
		}


		//순서 정리
		itemsRootGrid.enabled = true;
		// Reposition lays out the new rows, and ResetPosition then moves the scroll view back to
		// its start.
		itemsRootGrid.Reposition();

		scrollView.ResetPosition();
	}



	//이벤트
	public void OnClickTap() {

		// Only the toggle whose value is now true is handled, so the toggle switching off does
		// nothing. Names must match exactly here, unlike the substring match in Start.
		UIToggle toggle = UIToggle.current;

		if(!toggle.value){
			return;
		}

		ShopTapType newType = ShopTapType.None;

		switch(toggle.name){
		case "Shop_Package_Tap":
			newType = ShopTapType.Package;
			break;
		case "Shop_Equipment_Tap":
			newType = ShopTapType.Equipment;
			break;
		case "Shop_Gold_Tap":
			newType = ShopTapType.Gold;
			break;
		case "Shop_Dia_Tap":
			newType = ShopTapType.Dia;
			break;
		case "Shop_Hornor_Tap":
			newType = ShopTapType.Honor;
			break;
		case "Shop_Etc_Tap":
			newType = ShopTapType.Etc;
			break;
		}


		// Smooth grid animation is turned off before the rebuild.
		itemsRootGrid.animateSmoothly = false;

		if(newType != ShopTapType.None) {
			UpdateItemList(newType);
		}
	}

	//상점 나가기
	public void OnClickClose() {
		SingletonLocal<StageUIManger>.Instance.HideUI(UIType.Shop);
	}


	//상점 item 클릭
	public void OnClickPurchasedItem(Table.tbl_Shop _tbl){
		// Stored so that PopupOk, called later by the confirm popup, buys the same row.
		targetTbl = _tbl;

		if(_tbl.cost_currencyType == (int)ShopCostType.Dia || _tbl.cost_currencyType == (int)ShopCostType.Gold || _tbl.cost_currencyType == (int)ShopCostType.Hornor){
			//다이아로 구입 할 시 구매 확인창을 먼저 보여줌
			SingletonLocal<PopupManager>.Instance.ShowPurchaseConfirmPopup(_tbl, PopupOk);
		} else {
			//실제 구매 하기
			SingletonLocal<ShopDataManager>.Instance.StartPurchase(targetTbl);
		}
	}

	public void OnClickShowAd(Table.tbl_Shop _tbl){
		SingletonLocal<ShopDataManager>.Instance.StartPurchase(_tbl);
	}

	/// <summary>
	/// Set by OnClickPurchasedItem and read by PopupOk; a second click before confirming replaces
	/// it.
	/// </summary>
	private Table.tbl_Shop targetTbl;
	public void PopupOk(){
		//실제 구매 하기
		SingletonLocal<ShopDataManager>.Instance.StartPurchase(targetTbl);
	}

	/// <summary> 아이템 구매 후 보상 확인</summary>
	public void OnCallbackPurchase(ClientEnum.ErrorMessage _result, int _tblID, List<ShopResultInfo> _list){
		// A failure shows a toast and a success shows the reward popup; the stage UI is refreshed
		// in both cases.
		if(_result != ClientEnum.ErrorMessage.Success){
			SingletonLocal<PopupManager>.Instance.ShowToastMsg(_result);
		} else {
			SingletonLocal<PopupManager>.Instance.ShowShopReward(_tblID, _list);
		}

		SingletonLocal<StageUIManger>.Instance.UpdateInfo();
	}
	#region OfferWall

	public void OnClickOfferWall_1(){
		BecomeOfferwallAds.Instance.ShowOfferwallAdpopcorn();
		SingletonLocal<PopupManager>.Instance.ShowLoading(true);
	}

	public void OnClickOfferWall_2(){
		BecomeOfferwallAds.Instance.ShowOfferwallNas();
		SingletonLocal<PopupManager>.Instance.ShowLoading(true);
	}	

	/// <summary>
	/// This provider opens without the loading overlay.
	/// </summary>
	public void OnClickOfferWall_3(){
		BecomeOfferwallAds.Instance.ShowOfferwallTnk();
	}

	public void OnClickOfferWall_4(){
		BecomeOfferwallAds.Instance.ShowOfferwallTapjoy();
		SingletonLocal<PopupManager>.Instance.ShowLoading(true);
	}

	public void OnClosedOfferWall() {
		SingletonLocal<PopupManager>.Instance.ShowLoading(false);
	}

	#endregion
}
