/*
 * Shows one opponent row with the ranking text, grade icon, level and name, and fight power, and
 * passes button clicks on with the row's user id.
 */
using gu3.widget;
using UnityEngine;
using System;
using Table;

public class PvpUserListInfoUI : MonoBehaviour
{
    public UILabel rankLabel;
    public PvpGradeIconUI gradeUI;
    public UILabel playerNameLabel;
    public UILabel battlePointLabel;

    public Action<string> onClickShowDetailBtn;
    public Action<string> onClickFightBtn;

    private string userId;
    private ClientStructure.PvpUserInfo info;

    public void Init(string _userId)
    {
        userId = _userId;
    }

    /// <summary>
    /// Sets the id through the string overload first so the button handlers have it; the rank label
    /// inserts the ranking into localized string 831.
    /// </summary>
    public void Init(ClientStructure.PvpUserInfo _info)
    {
        Init(_info.UserID);

        info = _info;
        gradeUI.Init(info.Ranking, _info.BattlePoint);
        rankLabel.text = string.Format(SingletonLocal<LanguageManager>.Instance.GetStr(831), info.Ranking);
        playerNameLabel.text = "Lv." + info.Level + " " + info.Name;
        battlePointLabel.text = info.FightPower.ToString("N0");
    }

    public void OnClickShowDetailBtn()
    {
        // The detail callback is optional, and with none set the click does nothing.
        if (onClickShowDetailBtn != null)
            onClickShowDetailBtn(userId);
    }

    public void OnClickFightBtn()
    {
        // The fight button goes straight to the PvP main panel rather than through a callback.
        SingletonLocal<StageUIManger>.Instance.GetUI<PvpMainUI>(UIType.PvpMain).OnClickFightBtn(userId);
    }
}
