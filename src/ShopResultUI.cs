/*
 * Builds the reward popup shown after a purchase, a mission clear, an ad, a coupon or a timed
 * event. Every Init variant first calls ClearChild, then clones a template ShopRewardItemUI for
 * each reward, hands it to itemsRootGrid's transform, calls Init on the clone, and ends with
 * Reposition so the grid lays out the new rows. Cloned rows are tracked in objList and destroyed
 * on the next clear. Equipment rows come from the object pool and are tracked in itemBtnList, so
 * they can be returned to the pool instead of destroyed. OnDisable runs the same clear, so a
 * hidden popup keeps no reward rows.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using ClientStructure;
using ClientEnum;
using Client;

public class ShopResultUI : PopupBase
{
	public UILabel titleLabel;
	public UILabel descLabel;
	
	/// <summary>
	/// Parent of every reward row; each fill ends with Reposition, so rows added here are laid out
	/// together.
	/// </summary>
	public UIGrid itemsRootGrid;
	//리소스
	public ShopRewardItemUI goldIcon;
	public ShopRewardItemUI diaIcon;
	public ShopRewardItemUI honorIcon;
	public ShopRewardItemUI inventory;
	public ShopRewardItemUI gamblePoint;
	public ShopRewardItemUI gambleBoxCount;
	/// <summary>
	/// Template used for an Item reward whose serial number matches no equipment item.
	/// </summary>
	public ShopRewardItemUI consumeItemUI;


	public Action onClickOk;

	/// <summary>
	/// Rows made with Instantiate; ClearChild destroys them.
	/// </summary>
	public List<GameObject> objList = new List<GameObject>();
	/// <summary>
	/// Pooled equipment buttons; ClearChild returns these to ObjPoolManager instead of destroying
	/// them.
	/// </summary>
	public List<ItemButtonUI> itemBtnList = new List<ItemButtonUI>();
	

	/// <summary>
	/// The callback is kept for OnClickOk, and the title comes from the shop table row's name key.
	/// </summary>
	public void Init(int _tblID, List<ShopResultInfo> _list, Action _onClickOk = null){
		ClearChild();

		onClickOk = _onClickOk;
		
		Table.tbl_Shop tbl = SingletonLocal<TableData>.Instance.FindShop(_tblID);

		titleLabel.text = SingletonLocal<LanguageManager>.Instance.GetStr(tbl.name);

		string bonusStr = string.Empty;

		for(int i = 0; i < _list.Count; i ++){
			ShopRewardItemUI rsc = null;
			ShopRewardType type = _list[i].Type;

			// Currency and capacity rewards pick a template here. An Item reward either becomes a
			// pooled equipment button, with rsc left null so no template row is added, or falls
			// back to consumeItemUI. A type with no case leaves rsc null and adds nothing.
			switch(type){
			case ShopRewardType.Gold:
				rsc = goldIcon;
				break;
			case ShopRewardType.Dia:
				rsc = diaIcon;
				break;
			case ShopRewardType.Hornor:
				rsc = honorIcon;
				break;
			case ShopRewardType.GamblePoint:
				rsc = gamblePoint;
				break;
			case ShopRewardType.GambleBoxMaxCount:
				rsc = gambleBoxCount;
				break;
			case ShopRewardType.Inventory:
				rsc = inventory;
				break;
			case ShopRewardType.Item:
				// The serial number is tried as an equipment item first.
				EquipmentItem equip = SingletonLocal<GameDataManager>.Instance.GetEquipmentItemInfo(_list[i].SerialNo);

				if(equip != null){
					var item = SingletonLocal<ObjPoolManager>.Instance.PopObj(ObjPoolType.ItemButtonUI, itemsRootGrid.transform);
					ItemButtonUI itemui = item.GetComponent<ItemButtonUI>();
					
					itemui.Init(equip, OnClickItemBtn, true);
					itemui.scaler.SetWidth(110f);
					itemui.gameObject.SetActive(true);
					
					itemBtnList.Add(itemui);

				} else {
					rsc = consumeItemUI;
				}

				break;
			}


			if(rsc != null){
				ShopRewardItemUI ui = GameObject.Instantiate(rsc);
				itemsRootGrid.transform.ChangeParent(ui.transform, false);

				ui.Init(_list[i]);

				ui.gameObject.SetActive(true);
				objList.Add(ui.gameObject);
			}
		}

		itemsRootGrid.Reposition();

		descLabel.text = bonusStr;
	}

	/// <summary> 미션 클리어시 나머지 자투리 골드 </summary>
	public void InitRestReward(int _count){
		// Drops any callback so OK only closes the popup, then builds one gold row from a
		// ShopResultInfo made here with only Type and Count set.
		ClearChild();

		onClickOk = null;

		ShopRewardItemUI rsc = goldIcon;

		// The title and row are set only when the gold template is assigned; the grid is
		// repositioned and the description cleared either way.
		if(rsc != null){
			ShopResultInfo info = new ShopResultInfo();
			info.Type = ShopRewardType.Gold;
			info.Count = _count;

			titleLabel.text = SingletonLocal<LanguageManager>.Instance.GetStr(1040);
			
			ShopRewardItemUI ui = GameObject.Instantiate(rsc);
			itemsRootGrid.transform.ChangeParent(ui.transform, false);
			
			ui.Init(info);
			
			ui.gameObject.SetActive(true);
			objList.Add(ui.gameObject);
		}

		itemsRootGrid.Reposition();
		
		descLabel.text = string.Empty;
	}

	/// <summary>미션 클리어시 다이아 보상용</summary>
	public void InitLikeReward(int _count) {
		// Same flow as InitRestReward, but it uses the diamond template and a Dia-typed info.
		ClearChild();
		
		onClickOk = null;
		
		ShopRewardItemUI rsc = diaIcon;
		
		if(rsc != null){
			ShopResultInfo info = new ShopResultInfo();
			info.Type = ShopRewardType.Dia;
			info.Count = _count;
			
			titleLabel.text = SingletonLocal<LanguageManager>.Instance.GetStr(913);
			
			ShopRewardItemUI ui = GameObject.Instantiate(rsc);
			itemsRootGrid.transform.ChangeParent(ui.transform, false);
			
			ui.Init(info);
			
			ui.gameObject.SetActive(true);
			objList.Add(ui.gameObject);
		}
		
		itemsRootGrid.Reposition();
		
		descLabel.text = string.Empty;	
	}

	/// <summary>
	/// The row always comes from the diamond template, while the label text still depends on
	/// _info.Type inside ShopRewardItemUI.Init.
	/// </summary>
	public void InitAdReward(ShopResultInfo _info) {
		ClearChild();
		
		onClickOk = null;
		
		ShopRewardItemUI rsc = diaIcon;
		
		if(rsc != null){
			titleLabel.text = SingletonLocal<LanguageManager>.Instance.GetStr(1026);
			
			ShopRewardItemUI ui = GameObject.Instantiate(rsc);
			itemsRootGrid.transform.ChangeParent(ui.transform, false);
			
			ui.Init(_info);
			
			ui.gameObject.SetActive(true);
			objList.Add(ui.gameObject);
		}
		
		itemsRootGrid.Reposition();
		
		descLabel.text = string.Empty;	
	}

	/// <summary>
	/// Each server reward becomes a ShopResultInfo by casting compIdx to ShopRewardType and taking
	/// compCnt as the count. Types without a template, including Item, are passed over by the
	/// continue below.
	/// </summary>
	public void InitCouponReward(CouponServerData.Reward[] _list){
		ClearChild();

		onClickOk = null;

		for(int i = 0; i < _list.Length; i ++){
			ShopResultInfo info = new ShopResultInfo();
			// An index with no matching enum member still casts; it just matches no case and is
			// skipped.
			info.Type = (ShopRewardType)_list[i].compIdx;
			info.Count = _list[i].compCnt;

			ShopRewardItemUI rsc  = null;
			//Type 별로 리소스 설정
			switch(info.Type){
			case ShopRewardType.Gold:
				rsc = goldIcon;
				break;
			case ShopRewardType.Dia:
				rsc = diaIcon;
				break;
			case ShopRewardType.Hornor:
				rsc = honorIcon;
				break;
			case ShopRewardType.GamblePoint:
				rsc = gamblePoint;
				break;
			case ShopRewardType.GambleBoxMaxCount:
				rsc = gambleBoxCount;
				break;
			case ShopRewardType.Inventory:
				rsc = inventory;
				break;
			}
			if(rsc == null) continue;

			ShopRewardItemUI ui = GameObject.Instantiate(rsc);
			itemsRootGrid.transform.ChangeParent(ui.transform, false);
			
			ui.Init(info);
			
			ui.gameObject.SetActive(true);
			objList.Add(ui.gameObject);
		}
		
		itemsRootGrid.Reposition();
		
		descLabel.text = string.Empty;	
	}

	/// <summary>
	/// Builds rows the same way as InitCouponReward; only the title logic differs.
	/// </summary>
	public void InitTimeEventReward(CouponServerData.Reward[] _list){
		ClearChild();
		
		onClickOk = null;
		
		for(int i = 0; i < _list.Length; i ++){
			ShopResultInfo info = new ShopResultInfo();
			info.Type = (ShopRewardType)_list[i].compIdx;
			info.Count = _list[i].compCnt;
			
			ShopRewardItemUI rsc  = null;
			//Type 별로 리소스 설정
			switch(info.Type){
			case ShopRewardType.Gold:
				rsc = goldIcon;
				break;
			case ShopRewardType.Dia:
				rsc = diaIcon;
				break;
			case ShopRewardType.Hornor:
				rsc = honorIcon;
				break;
			case ShopRewardType.GamblePoint:
				rsc = gamblePoint;
				break;
			case ShopRewardType.GambleBoxMaxCount:
				rsc = gambleBoxCount;
				break;
			case ShopRewardType.Inventory:
				rsc = inventory;
				break;
			}
			if(rsc == null) continue;
			
			ShopRewardItemUI ui = GameObject.Instantiate(rsc);
			itemsRootGrid.transform.ChangeParent(ui.transform, false);
			
			ui.Init(info);
			
			ui.gameObject.SetActive(true);
			objList.Add(ui.gameObject);
		}
		
		itemsRootGrid.Reposition();

		// The title defaults to string id 733. If the first reward's compDesc parses as an
		// integer, that number is used instead: compDesc "1205" selects id 1205, while "abc" keeps
		// 733.
		if(titleLabel != null) {
			int id = 733;
			int descId;
			if(_list != null && _list.Length >= 1 && int.TryParse(_list[0].compDesc, out descId)){
				id = descId;
			}
			titleLabel.text = SingletonLocal<LanguageManager>.Instance.GetStr(id);
		}
		descLabel.text = string.Empty;	
	}

	/// <summary>
	/// DestroyImmediate removes the rows at once, so a Reposition in the same frame lays out only
	/// the new children.
	/// </summary>
	private void ClearChild() {
		for(int i = 0; i < objList.Count; i ++){
			DestroyImmediate(objList[i]);
		}
		objList.Clear();



		// Pooled buttons are returned only when the pool singleton's _instance already exists;
		// itemBtnList is cleared either way.
		if(SingletonLocal<ObjPoolManager>._instance != null) {
			for(int i = 0; i < itemBtnList.Count; i ++){
				SingletonLocal<ObjPoolManager>.Instance.ReturnObj(ObjPoolType.ItemButtonUI, itemBtnList[i].gameObject);
			}
		}

		itemBtnList.Clear();
	}

	#region OnClick

	public void OnClickItemBtn(ItemButtonUI _ui) {

	}
	/// <summary> 확인 버튼  </summary>
	public void OnClickOk(){
		// Runs the caller's callback first, then deactivates the popup for reuse or destroys it,
		// depending on the inherited isDestroy flag.
		if(onClickOk != null){
			onClickOk();
		}
		
		if(!isDestroy) {
			gameObject.SetActive(false);
		} else {
			Destroy(gameObject);
		}
	}

	#endregion

	/// <summary>
	/// Deactivating from OnClickOk lands here, which also returns pooled buttons to the pool.
	/// </summary>
	public void OnDisable() {
		ClearChild();
	}
}
