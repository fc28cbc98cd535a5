/*
 * Shows the reward for the player's rank tier, looked up from the player's last rank and battle
 * points, and on confirm saves battle data and then credits that reward.
 */
using UnityEngine;

public class PvpRewardReceiveUI : MonoBehaviour
{
    public PvpGradeIconUI iconUI;
    public UILabel honorLabel;
    public UILabel cashLabel;

    private int rewardHonor;
    private int rewardCash;

    public void Init()
    {
        var tbl = Client.Util.FindRankTable(SingletonLocal<PvpDataManager>.Instance.PlayerInfo.LastRank, SingletonLocal<PvpDataManager>.Instance.PlayerInfo.BattlePoint);

        // The amounts are stored so that the callback credits the same values the labels display.
        rewardHonor = tbl.rewardHonor;
        rewardCash = tbl.rewardCash;

        iconUI.Init(SingletonLocal<PvpDataManager>.Instance.PlayerInfo.LastRank, SingletonLocal<PvpDataManager>.Instance.PlayerInfo.BattlePoint);
        honorLabel.text = rewardHonor.ToString("N0");
        cashLabel.text = rewardCash.ToString("N0");
    }

    public void OnClickOkBtn()
    {
        SingletonLocal<PopupManager>.Instance.ShowLoading(true);
        // The reward is credited only in the callback, after UpdateBattleData reports back.
        SingletonLocal<DBManager>.Instance.UpdateBattleData(OnRewardCallBack);
    }

    public void OnRewardCallBack()
    {
        // After crediting, it hides loading, shows a toast, refreshes stage info and the PvP main
        // reward button, and then hides this panel.
        SingletonLocal<PvpDataManager>.Instance.ReceivedReward(rewardCash, rewardHonor);
        SingletonLocal<PopupManager>.Instance.ShowLoading(false);
		SingletonLocal<PopupManager>.Instance.ShowToastMsg(SingletonLocal<LanguageManager>.Instance.GetStr(733));
        SingletonLocal<StageUIManger>.Instance.UpdateInfo();
        SingletonLocal<StageUIManger>.Instance.GetUI<PvpMainUI>(UIType.PvpMain).UpdateRewardBtn();
        gameObject.SetActive(false);
    }
}
