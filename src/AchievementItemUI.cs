/*
 * Displays one row of the achievement window, bound to either a daily-mission table row or an
 * achievement table row. InitDayMission or InitAchievement stores the row, sets the title and
 * reward art, and then calls UpdateInfo. UpdateInfo reads live progress from AchieveDataManager
 * and from it sets the goal, reward amount, slider fill and button state. OnClickReceive claims
 * the reward through the data manager and asks the parent AchievementUI to refresh its alarm
 * icons.
 */
using UnityEngine;
using Table;
using Client;
using ClientEnum;

public class AchievementItemUI : MonoBehaviour 
{
    public UIWidget widget;
    public UISprite bgSprite;
    public UILabel titleLabel;
    public UILabel stepLabel;
    public UISlider stepSlider;
    public UISprite rewardBgSprite;
    public UISprite rewardIconSprite;
    public UILabel rewardCountLabel;
    public UIButton receiveBtn;
    public UILabel receiveBtnLabel;

    /// <summary>
    /// Each Init method sets only its own field and never clears the other. If both are set,
    /// UpdateInfo and OnClickReceive use the achievement row because they check it first.
    /// </summary>
    tbl_DayMission dayMissionTbl;
    tbl_Achievement achieveTbl;

    public void InitDayMission(tbl_DayMission _tbl)
    {
	dayMissionTbl = _tbl;
	titleLabel.text = SingletonLocal<LanguageManager>.Instance.GetStr(_tbl.name);
	// A reward type other than the three handled here leaves the background color and icon as they
	// are on the prefab.
	if (_tbl.rewardType == (int)RewardType.Gold)
	    {
		rewardBgSprite.color = SingletonLocal<ColorPrefab>.Instance.tier_5;
		rewardIconSprite.spriteName = "icon_gold";
	    }
	else if (_tbl.rewardType == (int)RewardType.Cash)
	    {
		rewardBgSprite.color = SingletonLocal<ColorPrefab>.Instance.tier_3;
		rewardIconSprite.spriteName = "icon_diamond";
	    }
	else if(_tbl.rewardType == (int)RewardType.GamblePoint)
	    {
		rewardBgSprite.color = SingletonLocal<ColorPrefab>.Instance.tier_7;
		rewardIconSprite.spriteName = "perspective-dice-six-faces-one";
	    }

	// Resizes the icon to the native size of the sprite just chosen.
	rewardIconSprite.MakePixelPerfect();

	UpdateInfo();
    }

    public void InitAchievement(tbl_Achievement _tbl)
    {
	achieveTbl = _tbl;
	titleLabel.text = SingletonLocal<LanguageManager>.Instance.GetStr(_tbl.name);
	if (_tbl.rewardType == (int)RewardType.Gold)
	    {
		rewardBgSprite.color = SingletonLocal<ColorPrefab>.Instance.tier_5;
		rewardIconSprite.spriteName = "icon_gold";
	    }
	else if (_tbl.rewardType == (int)RewardType.Cash)
	    {
		rewardBgSprite.color = SingletonLocal<ColorPrefab>.Instance.tier_3;
		rewardIconSprite.spriteName = "icon_diamond";
	    }
	else if(_tbl.rewardType == (int)RewardType.GamblePoint)
	    {
		rewardBgSprite.color = SingletonLocal<ColorPrefab>.Instance.tier_7;
		rewardIconSprite.spriteName = "perspective-dice-six-faces-one";
	    }

	rewardIconSprite.MakePixelPerfect();

	UpdateInfo();
    }

    public void UpdateInfo()
    {
	int curCount = 0;
	// goalCount starts at 1, so with no row and no progress the row shows 0/1 with an Ongoing
	// status and the slider division has a non-zero divisor.
	int goalCount = 1;
	int reqRewardCost = 0;
	AchieveStatus status = AchieveStatus.Ongoing;

	if (achieveTbl != null)
	    {
		ClientStructure.AchieveInfo achieveInfo = SingletonLocal<AchieveDataManager>.Instance.GetAchieveInfo(achieveTbl.id);
		if (achieveInfo == null)
		    {
			// With no progress record yet, the row shows the level-1 goal and cost, and the count
			// stays 0.
			goalCount = achieveTbl.goal_basic;
			reqRewardCost = achieveTbl.rewardCost_basic; 
		    }
		else
		    {
			if (achieveInfo.Type == AchieveType.HeroLevel)
			    {
				// Hero-level achievements read the account level directly instead of a stored
				// count.
				curCount = SingletonLocal<GameDataManager>.Instance.GetAccountInfo().Level; 
				// The goal grows linearly with the achievement's level. For example, goal_basic
				// 10, goal_level 5 and Level 3 give 10 + 2*5 = 20.
				goalCount = achieveTbl.goal_basic + (achieveInfo.Level-1)* achieveTbl.goal_level;
			    }
			else
			    {
				curCount = achieveInfo.Count;
				goalCount = achieveTbl.goal_basic + (achieveInfo.Level-1)* achieveTbl.goal_level;
			    }

			// The cost scales the same way. For example, rewardCost_basic 100, rewardCost_level 50
			// and Level 3 give 100 + 2*50 = 200.
			reqRewardCost = achieveTbl.rewardCost_basic + (achieveInfo.Level-1) * achieveTbl.rewardCost_level;
			status = achieveInfo.Status;
		    }
	    }
	else if (dayMissionTbl != null)
	    {
		ClientStructure.AchieveInfo achieveInfo = SingletonLocal<AchieveDataManager>.Instance.GetDailyInfo(dayMissionTbl.id);
		// Daily missions have a fixed goal and cost with no level scaling.
		goalCount = dayMissionTbl.goal;
		reqRewardCost = dayMissionTbl.rewardCost;
		if (achieveInfo != null)
		    {
			curCount = achieveInfo.Count;
			status = achieveInfo.Status;
		    }
	    }

	// Clamp01 keeps the bar full when the count passes the goal. For example, 25/20 fills to 1
	// while the label still reads 25/20.
	stepSlider.value = Mathf.Clamp01((float)curCount / goalCount);
	stepLabel.text = curCount.ToString() + "/" + goalCount.ToString();
	rewardCountLabel.text = reqRewardCost.ToString("N0");
	// Alpha is reset on every call because only the Complete case dims the row.
	widget.alpha = 1.0f;

	switch (status)
	    {
	    case AchieveStatus.None:
	    case AchieveStatus.Ongoing:
		// None and Ongoing share the disabled button. Any other status leaves the button as it
		// was.
		receiveBtn.isEnabled = false;
		receiveBtnLabel.text = SingletonLocal<LanguageManager>.Instance.GetStr(845);
		break;
	    case AchieveStatus.RewardReady:
		receiveBtn.isEnabled = true;
		receiveBtnLabel.text = SingletonLocal<LanguageManager>.Instance.GetStr(847);
		break;
	    case AchieveStatus.Complete:
		widget.alpha = 0.5f;
		receiveBtn.isEnabled = false;
		receiveBtnLabel.text = SingletonLocal<LanguageManager>.Instance.GetStr(846);
		break;
	    }
    }

    public bool GetRewardReady()
    {
	// The button's enabled state doubles as the reward-ready flag, so this value is only current
	// after UpdateInfo has run.
	return receiveBtn.isEnabled;
    }

    public void OnClickReceive()
    {
	ClientStructure.RewardInfo rewardInfo = null;
	if (achieveTbl != null)
	    {
		// The reward is claimed by achievement type, not by row id.
		rewardInfo = SingletonLocal<AchieveDataManager>.Instance.ReceiveAchieveReward((AchieveType)achieveTbl.type);
	    }
	else if (dayMissionTbl != null)
	    {
		rewardInfo = SingletonLocal<AchieveDataManager>.Instance.ReceiveDailyReward((AchieveType)dayMissionTbl.type);
	    }

	// Only the parent's alarm icons are refreshed here; this method does not redraw the row
	// itself.
	SingletonLocal<StageUIManger>.Instance.GetUI<AchievementUI>(UIType.Achievement).UpdateAlarm();
    }
}
