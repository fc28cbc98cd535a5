/*
 * One row in the enchant option lists, filled in one of two ways. Init shows a single option
 * value, stores its index and callback, and OnClickItem calls that callback with the index.
 * InitOptionInfo shows an option type with a min ~ max range, tinted for rare options, and sets no
 * callback. SetSelect toggles the highlight sprite.
 */
using UnityEngine;

public class MagicEnchantStatUI : MonoBehaviour
{
	#region MemberVariables
	public UISprite enchantStateSprite;
	
	public UISprite typeSprite;
	public UILabel typeLabel;
	public UILabel valueLabel;
	
	public UISprite selectSprite;
	public TweenAlpha alphaTween;
	
	private ClientStructure.ValMod mod;
	private bool isSelected;
	private System.Action<int> onSelect;
	private int curIndex = -1;
	#endregion
	
	public void Init(ClientStructure.ValMod _mod, int _index, System.Action<int> _onSelect)
	{
		curIndex = _index;
		onSelect = _onSelect;
		mod = _mod;
		Table.tbl_OptionList optionInfo = SingletonLocal<TableData>.Instance.FindOptionDict(_mod.Type);
		// Index and callback are stored before this check, so a row with no option entry still
		// reports clicks while keeping its prefab text.
		if(optionInfo == null) return;
		
		// Icon and name widgets are optional on the prefab; the value label is always written.
		if( typeSprite != null && !string.IsNullOrEmpty(optionInfo.iconName) )
			typeSprite.spriteName = optionInfo.iconName;
		if(typeLabel != null)
			typeLabel.text = SingletonLocal<LanguageManager>.Instance.GetStr(optionInfo.name);
		valueLabel.text = Client.Util.GetValueString(_mod);
		isSelected = false;
	}
	
	public void InitOptionInfo(ClientStructure.RandomOptionValues info, ClientStructure.EquipmentItem _item)
	{
		Table.tbl_OptionList optionInfo = SingletonLocal<TableData>.Instance.FindOptionDict(info.type);
		if(optionInfo == null) return;
		
		Color tmpColor = Color.white;
		// rareType 1 tints the state sprite, icon, name and value in the rare colour; any other
		// type stays white.
		if( optionInfo.rareType == 1 )
			tmpColor = SingletonLocal<ColorPrefab>.Instance.rareOptionColor;
		
		if(enchantStateSprite != null)
		{
			enchantStateSprite.color = tmpColor;
		}
		if(typeSprite != null)
		{
			typeSprite.color = tmpColor;
			if(!string.IsNullOrEmpty(optionInfo.iconName))
				typeSprite.spriteName = optionInfo.iconName;
		}
		if(typeLabel != null)
		{
			typeLabel.text = SingletonLocal<LanguageManager>.Instance.GetStr(optionInfo.name);
			typeLabel.color = tmpColor;
		}
		
		ClientStructure.ValMod tempMod = new ClientStructure.ValMod();
		tempMod.Type = info.type;
		tempMod.VarType = (ClientEnum.ValueModuleVarType)optionInfo.viewType;
		
		string tempStartValue = string.Empty;
		string tempEndValue = string.Empty;
		Table.tbl_ItemNamingGrade gradeInfo = SingletonLocal<TableData>.Instance.FindItemNamingGradeForDifficulty(_item.Grade);
		
		// Flat values read the int array and percents read the float array. Elements 0 and 1 are
		// each scaled by grade and tier before formatting. If the matching array is null, both
		// ends stay empty and the label shows only " ~ ".
		if(tempMod.VarType == ClientEnum.ValueModuleVarType.Value && info.intValue != null)
		{
			tempMod._val = info.intValue[0];
			tempMod = SingletonLocal<GameDataManager>.Instance.SetTierGradeValueRatio(tempMod, gradeInfo, _item.Tier, true);
			tempStartValue = Client.Util.GetValueString (tempMod);
			// tempMod is reused, so its scaled value is replaced by the raw element 1 before the
			// second scaling.
			tempMod._val = info.intValue[1];
			tempMod = SingletonLocal<GameDataManager>.Instance.SetTierGradeValueRatio(tempMod, gradeInfo, _item.Tier, true);
			tempEndValue = Client.Util.GetValueString (tempMod);
		}
		else if(tempMod.VarType == ClientEnum.ValueModuleVarType.Percent && info.floatValue != null)
		{
			tempMod._val = info.floatValue[0];
			tempMod = SingletonLocal<GameDataManager>.Instance.SetTierGradeValueRatio(tempMod, gradeInfo, _item.Tier, true);
			tempStartValue = Client.Util.GetValueString (tempMod);
			tempMod._val = info.floatValue[1];
			tempMod = SingletonLocal<GameDataManager>.Instance.SetTierGradeValueRatio(tempMod, gradeInfo, _item.Tier, true);
			tempEndValue = Client.Util.GetValueString (tempMod);
		}
		
		valueLabel.text = tempStartValue + " ~ " + tempEndValue;
		valueLabel.color = tmpColor;
		
		// Range rows start without a highlight.
		selectSprite.gameObject.SetActive(false);
	}
	
	public ClientEnum.ModType GetModType()
	{
		// Rows filled by InitOptionInfo have no mod and report None.
		if(mod == null) return ClientEnum.ModType.None;
		
		return mod.Type;
	}
	
	public void SetSelect(bool _isSelect)
	{
		isSelected = _isSelect;
		selectSprite.gameObject.SetActive(_isSelect);
	}
	
	public void OnClickItem()
	{
		if(onSelect != null)
		{
			onSelect(curIndex);
		}
	}
}
