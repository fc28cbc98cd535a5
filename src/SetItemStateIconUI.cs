/*
 * Marks one equipment slot of a set as worn or not through its background colour: the set-enable
 * colour when worn, black otherwise.
 */
using UnityEngine;

public class SetItemStateIconUI : MonoBehaviour
{
	public UISprite bgSprite;
	public UISprite iconSprite;
	
	public ClientEnum.EquipmentType equipmentType;
	
	public void SetState(bool _isEnable)
	{
		if(_isEnable == true)
		{
			bgSprite.color = SingletonLocal<ColorPrefab>.Instance.setIconEnableColor;
		}
		else
		{
			bgSprite.color = Color.black;
		}
	}
}
