/*
 * Shows one equipment set: its name and icon, its 3-, 5- and 7-piece bonuses, and which of its
 * slots are worn. Init dims all three bonus rows to half alpha and fills them from the set option
 * table. It then lights the state icons whose equipmentType is in the set's worn type list, and
 * restores full alpha for each threshold the worn count reaches. The worn list comes from _info,
 * or, when that is null, from _stat's set dictionary.
 */
using UnityEngine;
using System.Collections.Generic;

public class SetItemDetailInfoUI : MonoBehaviour
{
	#region MemberVariables
	public UILabel nameLabel;
	public UISprite setIconSprite;
	public List<ItemStatUI> statUiList;
	public List<UIWidget> statUiWidgetList;
	
	private SetItemStateIconUI[] stateIconArray;
	#endregion
	
	public void Awake()
	{
		stateIconArray = GetComponentsInChildren<SetItemStateIconUI>();
	}
	
	public void Init(int _setId, ClientStructure.SetItemInfo _info, ClientStructure.StatBase _stat)
	{
		// Icons are gathered again here because SetItemInfoUI calls Init before activating the
		// clone, when Awake may not have run.
		stateIconArray = GetComponentsInChildren<SetItemStateIconUI>();
		
		for(int i = 0; i < statUiWidgetList.Count; i++)
		{
			statUiWidgetList[i].alpha = 0.5f;
		}
		
		Table.tbl_SetOption optionInfo = SingletonLocal<TableData>.Instance.FindSetOption(_setId);
		// An unknown set id leaves every bonus dimmed and the previous name and icon in place.
		if(optionInfo == null) return;
		
		nameLabel.text = SingletonLocal<LanguageManager>.Instance.GetStr(optionInfo.name);
		setIconSprite.spriteName = optionInfo.iconName;
		
		ClientEnum.ModType tmp3OptionType = (ClientEnum.ModType)optionInfo.set3Option_type;
		ClientStructure.ValMod tmp3ValMod = new ClientStructure.ValMod();
		tmp3ValMod.Type = tmp3OptionType;
		tmp3ValMod._val = optionInfo.set3Option_value;
		// Sets the value's view type from its option type before the row formats it.
		CalculateUtil.SetValueModuleVarType(ref tmp3ValMod);
		statUiList[0].Init(tmp3ValMod, null);
		
		ClientEnum.ModType tmp5OptionType = (ClientEnum.ModType)optionInfo.set5Option_type;
		ClientStructure.ValMod tmp5ValMod = new ClientStructure.ValMod();
		tmp5ValMod.Type = tmp5OptionType;
		tmp5ValMod._val = optionInfo.set5Option_value;
		CalculateUtil.SetValueModuleVarType(ref tmp5ValMod);
		statUiList[1].Init(tmp5ValMod, null);
		
		ClientEnum.ModType tmp7OptionType = (ClientEnum.ModType)optionInfo.set7Option_type;
		ClientStructure.ValMod tmp7ValMod = new ClientStructure.ValMod();
		tmp7ValMod.Type = tmp7OptionType;
		tmp7ValMod._val = optionInfo.set7Option_value;
		CalculateUtil.SetValueModuleVarType(ref tmp7ValMod);
		statUiList[2].Init(tmp7ValMod, null);
		
		ClientStructure.SetItemInfo tempInfo = _info;
		// _stat is read only when _info is null. SetItemInfoUI always passes a non-null _info with
		// a null _stat.
		if(tempInfo == null && _stat.SetItemDict.ContainsKey(_setId))
		{
			tempInfo = _stat.SetItemDict[_setId];
		}
		if(stateIconArray != null)
		{
			for(int i = 0; i < stateIconArray.Length; i++)
			{
				stateIconArray[i].SetState(false);
				
				if(tempInfo == null) continue;
				
				if(tempInfo.TypeList.Contains(stateIconArray[i].equipmentType) == true)
				{
					stateIconArray[i].SetState(true);
				}
			}
		}
		
		if(tempInfo != null)
		{
			// Thresholds count worn types. For example, 5 worn lights the 3- and 5-piece rows and
			// leaves the 7-piece row dimmed.
			if(tempInfo.TypeList.Count >= 3)
			{
				statUiWidgetList[0].alpha = 1f;
			}
			if(tempInfo.TypeList.Count >= 5)
			{
				statUiWidgetList[1].alpha = 1f;
			}
			if(tempInfo.TypeList.Count >= 7)
			{
				statUiWidgetList[2].alpha = 1f;
			}
		}
	}
}
