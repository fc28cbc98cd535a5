/*
 * Builds the reward list once, one row per rank table entry taken from last to first, then lays
 * out the grid and scrolls it back to the start.
 */
using System.Collections.Generic;
using UnityEngine;
using Table;

public class PvpRewardUI : MonoBehaviour
{
	public UIScrollView scrollView;
	public UIGrid itemsRootGrid;
	public PvpRewardListUI rewardListRsc;

	public List<PvpRewardListUI> uiList = new List<PvpRewardListUI>();

	public void Init()
    {
        // Rows stay once built, so later calls skip the rebuild and the table is read only on the
        // first call.
        if (uiList.Count > 0) 
            return;

        var ranking = SingletonLocal<TableData>.Instance.GetRankingList();
        for (var i = ranking.Count - 1; i >= 0; i--) {
            var ui = Instantiate(rewardListRsc);
            Client.Util.ChangeParent(itemsRootGrid.transform, ui.transform, false);
            ui.Init(ranking[i]);
            ui.gameObject.SetActive(true);

            uiList.Add(ui);
        }
        itemsRootGrid.Reposition();
		scrollView.ResetPosition();
    }

    public void OnClickClose()
    {
        SingletonLocal<StageUIManger>.Instance.HideUI(UIType.PvpReward);
    }
}
