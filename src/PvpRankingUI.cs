/*
 * Fills one scrollable grid with either live ranking rows or the static grade table, depending on
 * which tab toggle has just been switched on. Ranking data comes from a server request or from
 * locally loaded ranker data, and both paths end in ResRankingData, which clears the grid and
 * builds one row per user id. A ranking row's detail click returns to OnClickShowUserDetailInfo,
 * which opens the user info panel at once when detail data is present and otherwise fetches it
 * first. Both row lists share the same grid, so every rebuild starts with ClearChild.
 */
using System.Collections.Generic;
using UnityEngine;
using Table;
using gu3.widget;

public class PvpRankingUI : MonoBehaviour
{
    public UIGrid itemsRootGrid;
    public UIScrollView scrollView;

    public PvpRankingListUI listUiRsc;
    public PvpGradeListUI gradeUiRsc;

    public List<PvpRankingListUI> uiList = new List<PvpRankingListUI>();
    public List<PvpGradeListUI> gradeUiList = new List<PvpGradeListUI>();

    public void Init()
    {
    }

    private void InitRanking()
    {
        // The loading indicator is turned off in ResRankingData, which both branches below reach,
        // either directly or as the request callback.
        SingletonLocal<PopupManager>.Instance.ShowLoading(true);

        // 랭킹 갱신 요청 가능 시, 새로 요청
        if (SingletonLocal<PvpDataManager>.Instance.PvpData.IsRankRefreshEnable) {
            SingletonLocal<DBManager>.Instance.ReqRankingList(ResRankingData);
        }
        // 불가능 시 데이터 불러옴
        else {
            SingletonLocal<PvpDataManager>.Instance.LoadRankerData();
            ResRankingData(SingletonLocal<PvpDataManager>.Instance.GetRankerIdList());
        }
    }

    public void InitGrade() {
        ClearChild();
        var ranking = SingletonLocal<TableData>.Instance.GetRankingList();
        // Walks the ranking table from its last entry to its first, so the last table row ends up
        // first in the grid.
        for (var i = ranking.Count - 1; i >= 0; i--) {
            var ui = Instantiate(gradeUiRsc);
            Client.Util.ChangeParent(itemsRootGrid.transform, ui.transform, false);
            ui.Init(ranking[i]);
            ui.gameObject.SetActive(true);

            gradeUiList.Add(ui);
        }
        // Reposition lays out the new children and ResetPosition scrolls back to the start, so
        // both must run after every row has been added.
        itemsRootGrid.Reposition();
        scrollView.ResetPosition();
    }

    public void ResRankingData(List<string> _idList)
    {
        SingletonLocal<PopupManager>.Instance.ShowLoading(false);

        // Removes grade rows as well as old ranking rows, since both tabs build into the same
        // grid.
        ClearChild();

        for (var i = 0; i < _idList.Count; i++) {
            var ui = Instantiate(listUiRsc);
            ui.Init(_idList[i]);
            Client.Util.ChangeParent(itemsRootGrid.transform, ui.transform, false);
            ui.onClickShowUseDetailInfo = OnClickShowUserDetailInfo;
            ui.gameObject.SetActive(true);

            uiList.Add(ui);
        }
        
        itemsRootGrid.Reposition();
        scrollView.ResetPosition();
    }

    private void ClearChild()
    {
        if (uiList.Count > 0)
        {
            for (var i = 0; i < uiList.Count; i++)
            {
                // DestroyImmediate takes rows out of the hierarchy at once, so a Reposition later
                // in the same frame does not still lay out the old rows.
                DestroyImmediate(uiList[i].gameObject);
            }
            uiList.Clear();
        }

        if(gradeUiList.Count > 0) {
            for (var i = 0; i < gradeUiList.Count; i++) {
                DestroyImmediate(gradeUiList[i].gameObject);
            }
            gradeUiList.Clear();
        }
    }

    public void OnChangeTap()
    {
        var toggle = UIToggle.current;
        // Toggle callbacks also fire for the toggle being switched off, so only the newly active
        // tab rebuilds.
        if (toggle.value == false)
        {
            return;
        }

        switch (toggle.name)
        {
            case "Tap_Ranking":
                InitRanking();
                break;
            case "Tap_Grade":
                InitGrade();
                break;
        }
    }

    public void OnClickShowUserDetailInfo(string _userId)
    {
        // Indexes RankUserDict directly, so the id must already be a key there.
        if (SingletonLocal<PvpDataManager>.Instance.RankUserDict[_userId].IsDetailData == false)
        {
            SingletonLocal<PopupManager>.Instance.ShowLoading(true);
            SingletonLocal<DBManager>.Instance.ReqTargetUserInfo(_userId, true, ResTargetUserInfo);
        }
        else
        {
            SingletonLocal<StageUIManger>.Instance.ShowUI(UIType.PvpUserInfo);
            SingletonLocal<StageUIManger>.Instance.GetUI<PvpUserInfoUI>(UIType.PvpUserInfo).Init(_userId, true);
        }
    }

    public void ResTargetUserInfo(ClientEnum.ErrorMessage _resultMsg, string _userId)
    {
        SingletonLocal<PopupManager>.Instance.ShowLoading(false);

        // The result message is not checked, and the panel opens only when the id is present in
        // RankUserDict.
        if (SingletonLocal<PvpDataManager>.Instance.RankUserDict.ContainsKey(_userId))
        {
            SingletonLocal<StageUIManger>.Instance.ShowUI(UIType.PvpUserInfo);
            SingletonLocal<StageUIManger>.Instance.GetUI<PvpUserInfoUI>(UIType.PvpUserInfo).Init(_userId, true);
        }
    }

    public void OnClickCloseBtn()
    {
        SingletonLocal<StageUIManger>.Instance.HideUI(UIType.PvpRanking);
    }
}
