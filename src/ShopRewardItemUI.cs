/*
 * Fills one reward row. Currencies show a thousands-grouped count, capacity rewards show an old ->
 * new range, and Item rewards show the count and the item's icon. The bonus sprite is switched on
 * or off from IsBonus on every call.
 */
using UnityEngine;
using ClientStructure;
using ClientEnum;
using Client;
using Table;
using Newtonsoft.Json;

public class ShopRewardItemUI : MonoBehaviour
{
	public UILabel label;
	public UISprite iconSprite;
	public UISprite bonusSprite;

	public void Init(ShopResultInfo _info){

		ShopRewardType type = _info.Type;

		switch(type) {
		case ShopRewardType.Gold:
		case ShopRewardType.Dia:
		case ShopRewardType.Hornor:
		case ShopRewardType.GamblePoint:
			// N0 groups thousands, so 12500 prints as 12,500 in an English culture; bonus counts
			// get the tint colour.
			string numStr = _info.Count.ToString("N0");
			if(_info.IsBonus){
				label.text = numStr.ColorString( "F9BE5DFF");
			} else {
				label.text = numStr;
			}
			break;

		case ShopRewardType.GambleBoxMaxCount:
			// The manager's current max is taken as already including this reward, so before is
			// max minus Count: max 20 and Count 5 give "15 -> 20".
			int before = SingletonLocal<GameDataManager>.Instance.GambleBoxCountMax - _info.Count;
			int after = SingletonLocal<GameDataManager>.Instance.GambleBoxCountMax;
			label.text = before.ToString() + " -> " + after.ToString().ColorString("F9BE5DFF");
			break;

		case ShopRewardType.Inventory:
			int beforeInven = SingletonLocal<GameDataManager>.Instance.GetMaxInvenCount() - _info.Count;
			int afterInven = SingletonLocal<GameDataManager>.Instance.GetMaxInvenCount();
			label.text = beforeInven.ToString() + " -> " + afterInven.ToString().ColorString("F9BE5DFF");
			break;

		case ShopRewardType.Item:
			ItemInfoBase itemBase = SingletonLocal<GameDataManager>.Instance.GetItemInfo(_info.SerialNo);

			// An unknown serial leaves the label and icon as they were on the template.
			if(itemBase != null) {
				label.text = _info.Count.ToString();
				iconSprite.spriteName = itemBase.ItemTbl.itemIconImageName;
			}

			break;
		}

		if(_info.IsBonus){
			if(bonusSprite != null){
				bonusSprite.gameObject.SetActive(true);
			}
		} else {
			if(bonusSprite != null){
				bonusSprite.gameObject.SetActive(false);
			}
		}
	}
}
