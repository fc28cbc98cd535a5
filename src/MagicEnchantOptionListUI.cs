/*
 * Builds a scrollable list of MagicEnchantStatUI rows cloned from statUIRsc, in one of two modes.
 * Init shows an item's current sub-options with a selection callback, and UpdateSelectState
 * highlights one of them. InitRandomList shows every option type the item's equipment part can
 * roll, with its value range at the item level. Both modes first destroy the rows held in list,
 * and both end by repositioning the grid and resetting the scroll view.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;

public class MagicEnchantOptionListUI : MonoBehaviour
{
	#region MemberVariables
	public UIGrid itemsRootGrid;
	public UIScrollView scrollView;
	public MagicEnchantStatUI statUIRsc;
	
	public List<MagicEnchantStatUI> list;
	#endregion
	
	public void Init(ClientStructure.EquipmentItem _item, System.Action<int> _onSelect)
	{
		ClearChild();
		
		list = new List<MagicEnchantStatUI>();
		for(int i = 0; i < _item.SubOptList.Count; i++)
		{
			// Each row keeps its index i and passes it back through _onSelect when clicked.
			MagicEnchantStatUI obj = Instantiate(statUIRsc);
			obj.Init(_item.SubOptList[i], i, _onSelect);
			Client.Util.ChangeParent(itemsRootGrid.transform, obj.transform, true);
			list.Add(obj);
			obj.gameObject.SetActive(true);
		}
		itemsRootGrid.Reposition ();
		scrollView.ResetPosition();
	}
	
	public void InitRandomList(ClientStructure.EquipmentItem _item)
	{
		ClearChild();
		
		List<ClientEnum.ModType> tmpRandomOptionList = new List<ClientEnum.ModType>();
		Table.tbl_EquipTypeOption equipTypeOptionInfo = SingletonLocal<TableData>.Instance.FindEquipTypeOptionForEquipType(_item.EquipPartsType);
		// If there is no option table for this part, or (below) no range row for the item level,
		// the old rows stay destroyed and nothing is shown.
		if(equipTypeOptionInfo == null) return;
		
		// Rare option types are gathered before normal ones; repeated types are dropped further
		// down.
		for(int i = 0; i < equipTypeOptionInfo.rareOption_list.Length; i++)
		{
			tmpRandomOptionList.Add((ClientEnum.ModType)equipTypeOptionInfo.rareOption_list[i]);
		}
		for(int j = 0; j < equipTypeOptionInfo.normalOption_list.Length; j++)
		{
			tmpRandomOptionList.Add((ClientEnum.ModType)equipTypeOptionInfo.normalOption_list[j]);
		}
		
		Table.tbl_EquipRandomOption randomOption = SingletonLocal<TableData>.Instance.FindEquipRandomOption(_item.ItemTbl.itemLevel);
		if(randomOption == null) return;
		
		// Ranges are matched by reflection: a property of the range table whose name equals a
		// ModType enum name holds that option's range, as an int[] or float[].
		PropertyInfo[] infos = typeof(Table.tbl_EquipRandomOption).GetProperties();
		List<ClientStructure.RandomOptionValues> tempRndList = new List<ClientStructure.RandomOptionValues>();
		List<ClientEnum.ModType> tempCheckTypeList = new List<ClientEnum.ModType>();
		for(int i = 0; i < infos.Length; i++)
		{
			for(int j = 0; j < tmpRandomOptionList.Count; j++)
			{
				// Only properties named exactly like the option type are used, so an option type
				// with no such property gets no row.
				if(infos[i].Name != tmpRandomOptionList[j].ToString())
					continue;
				
				ClientStructure.RandomOptionValues add = new ClientStructure.RandomOptionValues();
				add.type = tmpRandomOptionList[j];
				if(infos[i].PropertyType == typeof(int[]))
				{
					add.intValue = infos[i].GetValue(randomOption, null) as int[];
				}
				else if(infos[i].PropertyType == typeof(float[]))
				{
					add.floatValue = infos[i].GetValue(randomOption, null) as float[];
				}
				// A type that appears in both the rare and normal lists is added once, keeping the
				// first match.
				if(tempCheckTypeList.Contains(add.type) == false)
				{
					tempCheckTypeList.Add(add.type);
					tempRndList.Add(add);
				}
			}
		}
		
		for(int i = 0; i < tempRndList.Count; i++)
		{
			MagicEnchantStatUI obj = Instantiate(statUIRsc);
			
			obj.InitOptionInfo(tempRndList[i], _item);
			Client.Util.ChangeParent(itemsRootGrid.transform, obj.transform, true);
			list.Add(obj);
			
			// Random-list rows also pass drags to the scroll view; rows from Init don't set this.
			obj.GetComponent<UIDragScrollView>().scrollView = scrollView;
			
			obj.gameObject.SetActive(true);
		}
		itemsRootGrid.Reposition ();
		scrollView.ResetPosition();
	}
	
	void ClearChild()
	{
		if(list != null)
		{
			for(int i = 0; i < list.Count; i++)
			{
				if(list[i] != null)
				{
					// DestroyImmediate removes rows at once, so Reposition later in the same frame
					// sees only the new children.
					DestroyImmediate(list[i].gameObject);
				}
			}
			list.Clear();
		}
	}
	
	public void UpdateSelectState(int _index)
	{
		if(list == null) return;
		
		// Every row is cleared and only the one at _index is selected, so -1 or any out-of-range
		// index leaves none selected.
		for(int i = 0; i < list.Count; i++)
		{
			list[i].SetSelect(false);
			if(i == _index)
			{
				list[i].SetSelect(true);
			}
		}
	}
}
