/*
 * Screen for re-rolling one sub-option of an equipment item. Init shows the item's pooled icon,
 * its current sub-options as selectable rows, the options it could roll, and either the remaining
 * free enchants or the cash price. Picking a row stores its index through ChangeOptionCallback.
 * OnClickEnchant then builds three candidates (the current value plus two new rolls), charges a
 * free use or cash, and opens the option select popup with them. UpdateInfo re-runs Init for the
 * same serial once a change is applied.
 */
using UnityEngine;
using System.Collections.Generic;

public class MagicEnchantUI : MonoBehaviour 
{
	#region MemberVariables
	public UILabel itemNameLabel;
	public Transform iconUIRootTrans;
	
	public MagicEnchantOptionListUI curOptionListUI;
	public MagicEnchantOptionListUI resultOptionListUI;
	
	public GameObject diaBtnObj;
	public GameObject freeBtnObj;
	public UILabel priceLabel;
	public UILabel freeLabel;
	
	private ClientStructure.EquipmentItem curItem;
	private ItemButtonUI curItemUI;
	private int curSelectIndex = -1;
	#endregion
	
	public void Init(ulong _serialNo)
	{
		// Reset so a selection made on an earlier item is not reused.
		curSelectIndex = -1;
		
		// The old icon goes back to the pool before a new one is popped, so repeated Init calls
		// don't stack icons.
		if(curItemUI != null)
		{
			SingletonLocal<ObjPoolManager>.Instance.ReturnObj(ClientEnum.ObjPoolType.ItemButtonUI, curItemUI.gameObject);
			curItemUI = null;
		}
		
		// curItem is a clone. MagicEnchantStart therefore lowers the free count on it and on the
		// stored item separately.
		curItem = SingletonLocal<GameDataManager>.Instance.GetEquipmentItemInfo(_serialNo).Clone();
		if(curItem == null) return;
		
		Table.tbl_ItemTierGrade tierInfo = SingletonLocal<TableData>.Instance.FindTierGrade(curItem.Tier);
		
		if(curItem.FreeEnchantRemainCount > 0)
		{
			freeLabel.text = SingletonLocal<LanguageManager>.Instance.GetStr(1018) + " [" + curItem.FreeEnchantRemainCount.ToString() + " / " 
					+ g_Arg.freeEnchantCount.ToString() + "]";
			freeBtnObj.SetActive(true);
			diaBtnObj.SetActive(false);
		}
		else
		{
			// Price = opChange_Cost × tier gold rate, truncated toward zero. For example, 100 ×
			// 0.335 = 33.5 shows as 33. MagicEnchantStart recomputes it the same way.
			float tempPrice = curItem.ItemTbl.opChange_Cost * tierInfo.opChange_goldRate;
			int intPrice = (int)tempPrice;
			
			priceLabel.text = intPrice.ToString ("N0");
			freeBtnObj.SetActive(false);
			diaBtnObj.SetActive(true);
		}
		
		ItemButtonUI itemUi = SingletonLocal<ObjPoolManager>.Instance.PopObj(ClientEnum.ObjPoolType.ItemButtonUI, iconUIRootTrans).GetComponent<ItemButtonUI>();
		itemUi.Init(curItem, null, false);
		itemUi.scaler.SetWidth (140);
		curItemUI = itemUi;
		itemUi.gameObject.SetActive(true);
		
		curOptionListUI.Init(curItem, ChangeOptionCallback);
		// -1 clears any highlight.
		curOptionListUI.UpdateSelectState(-1);
		
		itemNameLabel.text = SingletonLocal<LanguageManager>.Instance.GetStr(curItem.ItemTbl.itemName);
		itemNameLabel.color = SingletonLocal<ColorPrefab>.Instance.GetTierColor(curItem.Tier);
		
		resultOptionListUI.InitRandomList(curItem);
	}
	
	public void UpdateInfo()
	{
		Init(curItem.SerialID);
	}
	
	public void ChangeOptionCallback(int _randomIndex)
	{
		curSelectIndex = _randomIndex;
		curOptionListUI.UpdateSelectState(_randomIndex);
	}
	
	public void OnClickEnchant()
	{
		if(curSelectIndex == -1)
		{
			SingletonLocal<StageUIManger>.Instance.ShowTempPopup (SingletonLocal<LanguageManager>.Instance.GetStr(727));
			return;
		}
		
		MagicEnchantStart();
	}
	
	private void MagicEnchantStart()
	{
		ClientEnum.ErrorMessage errorCode = ClientEnum.ErrorMessage.None;
		
		// A selected index past the sub-option list is reported as a generic error.
		if(curSelectIndex > curItem.SubOptList.Count - 1)
		{
			errorCode = ClientEnum.ErrorMessage.Error;
			SingletonLocal<StageUIManger>.Instance.ShowTempPopup(Client.Util.GetErrorMessage(errorCode));
			return;
		}
		
		List<ClientStructure.ValMod> tempModList = new List<ClientStructure.ValMod>();
		// The chosen slot's current value comes first, so keeping it is one of the choices.
		tempModList.Add(curItem.SubOptList[curSelectIndex]);
		
		// Two new options are rolled for the item's tier, level and part, then each is scaled by
		// grade and tier.
		List<ClientStructure.ValMod> tempReRandomList = SingletonLocal<GameDataManager>.Instance.CreateRandomOption(curItem.Tier, curItem.ItemTbl.itemLevel, 2, curItem.EquipPartsType);
		if(tempReRandomList == null)
		{
			errorCode = ClientEnum.ErrorMessage.Error;
			SingletonLocal<StageUIManger>.Instance.ShowTempPopup(Client.Util.GetErrorMessage(errorCode));
			return;
		}
		
		for(int i = 0; i < tempReRandomList.Count; i++)
		{
			Table.tbl_ItemNamingGrade gradeInfo = SingletonLocal<TableData>.Instance.FindItemNamingGradeForDifficulty(curItem.Grade);
			tempReRandomList[i] = SingletonLocal<GameDataManager>.Instance.SetTierGradeValueRatio(tempReRandomList[i], gradeInfo, curItem.Tier, true);
		}
		
		tempModList.AddRange(tempReRandomList);
		// Exactly three candidates are needed (current plus two rolls); anything else stops before
		// the player is charged.
		if(tempModList.Count != 3)
		{
			errorCode = ClientEnum.ErrorMessage.Error;
			SingletonLocal<StageUIManger>.Instance.ShowTempPopup(Client.Util.GetErrorMessage(errorCode));
			return;
		}
			
		Table.tbl_ItemTierGrade tierInfo = SingletonLocal<TableData>.Instance.FindTierGrade(curItem.Tier);
		float tempPrice = curItem.ItemTbl.opChange_Cost * tierInfo.opChange_goldRate;
		int intPrice = (int)tempPrice;
		// Cash is checked only when no free enchant is left.
		if( curItem.FreeEnchantRemainCount <= 0 &&  intPrice > SingletonLocal<GameDataManager>.Instance.GetCurCash() )
		{
			errorCode = ClientEnum.ErrorMessage.NotEnoughCash;
			SingletonLocal<StageUIManger>.Instance.ShowTempPopup(Client.Util.GetErrorMessage(errorCode));
			return;
		}
		
		// A free use lowers the count on both copies and saves item data. Otherwise the price is
		// logged, cash is deducted and the account is saved. Either way, charging happens before
		// the popup opens.
		if(curItem.FreeEnchantRemainCount > 0)
		{
			curItem.FreeEnchantRemainCount--;
			SingletonLocal<GameDataManager>.Instance.GetEquipmentItemInfo(curItem.SerialID).FreeEnchantRemainCount--;
			
			SingletonLocal<GameDataManager>.Instance.SaveEquipItemData();
		}
		else
		{
			SingletonLocal<GameManager>.Instance.SendLogDiaEnchant(intPrice);
			SingletonLocal<GameDataManager>.Instance.AddCash(-intPrice);
			
			SingletonLocal<GameDataManager>.Instance.SaveAccountInfo();
		}
		
		// The popup is shown before its Init. It receives curSelectIndex as the slot to replace.
		SingletonLocal<StageUIManger>.Instance.ShowUI(UIType.MagicEnchantOptionSelect);
		SingletonLocal<StageUIManger>.Instance.GetUI<MagicEnchantOptionSelectUI>(UIType.MagicEnchantOptionSelect).Init(curItem.SerialID, curSelectIndex, tempModList);
		SingletonLocal<AchieveDataManager>.Instance.AddCount(ClientEnum.AchieveType.MagicEnchant);
	}
	
	public void OnClickClose()
	{
		SingletonLocal<StageUIManger>.Instance.HideUI(UIType.MagicEnchant);
	}
}
