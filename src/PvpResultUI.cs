/*
 * Fills the post-battle result panel from before and after snapshots of the player's PvP info: a
 * title sprite for win or loss, the new ranking with its change, win count, battle points with
 * their gain, the honor reward and the grade icon. The grade banner appears only when the two
 * snapshots fall in different rank table rows.
 */
using UnityEngine;

public class PvpResultUI : MonoBehaviour
{
    public UISprite titleSprite;
    public UILabel rankLabel;
    public UISprite rankTriangleSprite;
    public UILabel rankAddLabel;
    public UILabel winCountLabel;
    public UILabel winCountAddLabel;
    public UILabel battlePointLabel;
    public UILabel battlePointAddLabel;
    public UILabel honorPointLabel;
    public UILabel honorPointAddLabel;

	public GameObject gradeRoot;
	public PvpGradeIconUI gradeIconUI;

    public void Init(bool _isWin, ClientStructure.PvpUserInfo _prev, ClientStructure.PvpUserInfo _result)
    {
        if (_isWin)
        {
            titleSprite.spriteName = "battle_p8_win";
        }
        else
        {
            titleSprite.spriteName = "battle_p8_lose";
        }


        // Previous ranking minus new ranking, e.g. 120 before and 100 after gives 20; the triangle
        // and number show only when this is nonzero.
        var rankAdd = _prev.Ranking - _result.Ranking;
        rankLabel.text = _result.Ranking.ToString("N0");
        if (rankAdd == 0)
        {
            rankTriangleSprite.gameObject.SetActive(false);
            rankAddLabel.text = string.Empty;
        }
        else
        {
            rankTriangleSprite.gameObject.SetActive(true);
            rankAddLabel.text = rankAdd.ToString("N0");
        }


        winCountLabel.text = _result.WinCount.ToString();
        if (_result.WinCount != 0)
        {
            winCountAddLabel.text = "+1";
        }
        else
        {
            winCountAddLabel.text = string.Empty;
        }

        // Gain in battle points, e.g. 1,000 before and 1,030 after shows +30.
        var bpAdd = _result.BattlePoint - _prev.BattlePoint;
        battlePointLabel.text = _result.BattlePoint.ToString("N0");
        battlePointAddLabel.text = "+" + bpAdd.ToString();

        honorPointLabel.text = _result.RewardHonorPoint.ToString();
        honorPointAddLabel.text = string.Empty;

        var prevTier = Client.Util.FindRankTable(_prev.Ranking, _prev.BattlePoint);
        var resultTier = Client.Util.FindRankTable(_result.Ranking, _result.BattlePoint);

        // Both tier lookups must find a row; if either returns null the banner stays hidden.
        if(prevTier != null && resultTier != null && prevTier.id != resultTier.id) {
            gradeRoot.SetActive(true);
        }
        else {
            gradeRoot.SetActive(false);
        }

        // The icon follows the new ranking and battle points whether or not the tier changed.
        gradeIconUI.Init(_result.Ranking, _result.BattlePoint);
    }

    public void OnClickExit()
    {
        SingletonLocal<SceneLoadManager>.Instance.LoadScene(Scene.StageBattle, true);
    }

    public void OnClickShowInfo()
    {
        SingletonLocal<StageUIManger>.Instance.GetUI<PvpUserInfoUI>(UIType.PvpUserInfo).Init(SingletonLocal<PvpDataManager>.Instance.TargetInfo.UserID, false);
        SingletonLocal<StageUIManger>.Instance.ShowUI(UIType.PvpUserInfo);
    }
}
