/*
 * Shows one skill slot. It displays the cost (the item count when base MP is 0, otherwise the MP
 * from CalculateUtil.SkillNeedMp), the cooldown fill and seconds left, and an enabled or dimmed
 * state. Each cooldown and enable update carries a slot type and is ignored unless it equals this
 * button's slotType.
 */
using UnityEngine;
using ClientStructure;
using ClientEnum;
using Client;

public class SkillButtonUI : MonoBehaviour
{
	public UIButton button;
	public UIWidget widget;
	public UISprite iconSprite;
	public UILabel countLabel;

	public UILabel remainSecLabel;
	public UILabel needMpLabel;
	public UISprite coolTimeSprite;
	public UISprite globalCoolTimeSprite;

	public ClientEnum.SkillSlotType slotType;

	
	public ClientStructure.SkillInfo info;

	public void Init(SkillInfo _info){
		info = _info;

		globalCoolTimeSprite.gameObject.SetActive(false);

		UpdateInfo();
	}

	public void UpdateInfo(){
		// UpdateInfo called before Init does nothing.
		if(info == null){
			return;
		}

		//재료
		if(info.Tbl.reqMp_basic == 0){
			// A skill with zero base MP uses an item instead; an item not held shows 0.
			ItemInfoBase itemInfo = SingletonLocal<GameDataManager>.Instance.GetItemInfoForTableId(info.Tbl.reqItem_id);
	
			if(itemInfo == null){
				countLabel.text = "0";
			} else {
				countLabel.text = itemInfo.Count.ToString();
			}
		} else { //Mp
			int mp = CalculateUtil.SkillNeedMp(info.Tbl, info.Level);
			needMpLabel.text = "Mp " + mp.ToString();
		}
	}

	public void UpdateCoolTimeInfo(SkillCoolTimeInfo _coolInfo){
		if(_coolInfo.SlotType != slotType){
			return;
		}

		coolTimeSprite.fillAmount = _coolInfo.fillAmount;

		if(remainSecLabel != null){
			remainSecLabel.text = _coolInfo.remainSec.ToString() + " s";
		}
	}

	public void SetEnable(SkillCoolTimeInfo _coolInfo, bool _isEnable){
		if(_coolInfo.SlotType != slotType){
			return;
		}

		// Disabling dims the widget to half alpha and shows the cooldown overlay, and enabling
		// undoes both. remainSecLabel is optional.
		if(_isEnable){
			coolTimeSprite.gameObject.SetActive(false);
			button.isEnabled = true;
			widget.alpha = 1f;
			if(remainSecLabel != null){
				remainSecLabel.gameObject.SetActive(false);
			}
		} else {
			coolTimeSprite.gameObject.SetActive(true);
			button.isEnabled = false;
			widget.alpha = 0.5f;
			if(remainSecLabel != null){
				remainSecLabel.gameObject.SetActive(true);
			}
		}
	}

	public void OnClick(){
		SingletonLocal<StageUIManger>.Instance.OnClickSkillButton(slotType);
	}
}
