/*
 * Popup where the player picks one of the candidate values from a magic enchant roll and applies
 * it. Init rebuilds one row per candidate, and each row reports its index to OnSelectCallback,
 * which records curSelectIndex and moves the highlight. OnClickOk passes the item serial, the
 * sub-option slot rndIndex and the chosen value to GameDataManager. It then closes the popup and
 * refreshes the enchant and compare screens.
 */
using UnityEngine;
using System.Collections.Generic;

public class MagicEnchantOptionSelectUI : BaseUI
{
	public UIGrid itemsRoot;
	public MagicEnchantStatUI statUiRsc;
	
	private List<MagicEnchantStatUI> uiList = new List<MagicEnchantStatUI>();
	/// <summary>
	/// -1 means nothing is picked; Init resets it so a choice from an earlier roll can't carry
	/// over.
	/// </summary>
	private int curSelectIndex = -1;
	
	private ulong curSerialNo;
	private int rndIndex;
	private List<ClientStructure.ValMod> valList;
	
	public void Init(ulong _serialNo, int _rndIndex, List<ClientStructure.ValMod> list)
	{
		curSerialNo = _serialNo;
		rndIndex = _rndIndex;
		curSelectIndex = -1;
		valList = list;
		
		for(int i = 0; i < uiList.Count; i++)
		{
			DestroyImmediate(uiList[i].gameObject);
		}
		uiList.Clear ();
		
		for(int i = 0; i < list.Count; i++)
		{
			MagicEnchantStatUI obj = Instantiate(statUiRsc);
			Client.Util.ChangeParent(itemsRoot.transform, obj.transform, false);
			obj.Init(list[i], i, OnSelectCallback);
			obj.SetSelect(false);
			obj.gameObject.SetActive(true);
			uiList.Add(obj);
		}
		itemsRoot.Reposition ();
	}
	
	public void OnSelectCallback(int _selectIndex)
	{
		// An index past the last row is ignored, and the previous choice stays.
		if(_selectIndex > uiList.Count - 1) return;
		
		curSelectIndex = _selectIndex;
		for(int i = 0; i < uiList.Count; i++)
		{
			uiList[i].SetSelect(false);
			if(i == _selectIndex)
			{
				uiList[_selectIndex].SetSelect(true);
			}
		}
	}
	
	public void OnClickOk()
	{
		if(curSelectIndex == -1)
		{
			SingletonLocal<StageUIManger>.Instance.ShowTempPopup (SingletonLocal<LanguageManager>.Instance.GetStr(726));
		}
		else
		{
			// A null result means the change was not applied, and the popup stays open.
			ClientStructure.EquipmentItem tmpEquipItem = SingletonLocal<GameDataManager>.Instance.ChangeOptionValue(curSerialNo, rndIndex, valList[curSelectIndex]);
			
			if(tmpEquipItem != null)
			{
				SingletonLocal<StageUIManger>.Instance.HideUI(UIType.MagicEnchantOptionSelect);
				SingletonLocal<StageUIManger>.Instance.GetUI<MagicEnchantUI>(UIType.MagicEnchant).UpdateInfo();
				SingletonLocal<StageUIManger>.Instance.GetUI<ItemCompareUI>(UIType.ItemCompare).UpdateInfo();
				
				// Only an equipped item needs the character's shown parts rebuilt.
				if( tmpEquipItem.IsEuqipped == true )
				{
					SingletonLocal<GameManager>.Instance.UpdateCharacterParts();
				}
			}
		}
	}
}
