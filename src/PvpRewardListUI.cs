/*
 * Shows one rank table row in the reward list: its icon, localized name, and the honor and cash
 * rewards with thousands separators.
 */
using UnityEngine;
using Table;

public class PvpRewardListUI : MonoBehaviour
{
    public UISprite iconSprite;
    public UILabel nameLabel;
    public UILabel honorLabel;
    public UILabel cashLabel;

	public void Init(tbl_Ranking _tbl) {
        iconSprite.spriteName = _tbl.iconName;
        nameLabel.text = SingletonLocal<LanguageManager>.Instance.GetStr(_tbl.name);
        honorLabel.text = _tbl.rewardHonor.ToString("N0");
        cashLabel.text = _tbl.rewardCash.ToString("N0");
    }
}
