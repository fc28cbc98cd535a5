/*
 * A ranking list row. Init looks up the user by id, tints the background for ranks 1 to 3 and
 * hides it for other ranks, then fills the rank, grade icon, level with name, and fight power. The
 * detail button passes the stored id to the assigned callback.
 */
using UnityEngine;

public class PvpRankingListUI : MonoBehaviour
{
  public UISprite   rankBgSprite;
  public UILabel    rankLabel;
  public PvpGradeIconUI gradeIcon;
  public UILabel    nameLabel;
  public UILabel    pointLabel;

  public string userId;
  public System.Action<string> onClickShowUseDetailInfo;

  private ClientStructure.PvpUserInfo info;

  public void Init(string _userId)
  {
    userId = _userId;
    info = SingletonLocal<PvpDataManager>.Instance.GetRankUserData(_userId);

    // With no data, userId is stored but every widget keeps its previous content.
    if(info == null)
    {
      return;
    }
    
    {
      // Reactivated first because ranks beyond 3 deactivate it. Without this, a row reused for a
      // top-three user would stay hidden.
      rankBgSprite.gameObject.SetActive(true);
    } 

    if(info.Ranking == 1)
    {
      rankBgSprite.color = SingletonLocal<ColorPrefab>.Instance.Rank_1;
    }
    else if(info.Ranking == 2)
    {
      rankBgSprite.color = SingletonLocal<ColorPrefab>.Instance.Rank_2;
    }
    else if(info.Ranking == 3)
    {
      rankBgSprite.color = SingletonLocal<ColorPrefab>.Instance.Rank_3;
    }
    else
    {
      rankBgSprite.gameObject.SetActive(false);
    }

    // The rank is inserted into a localized format string, with digit grouping.
    rankLabel.text = string.Format(SingletonLocal<LanguageManager>.Instance.GetStr(831), info.Ranking.ToString("N0"));
    gradeIcon.Init(info.Ranking, info.BattlePoint);
    nameLabel.text = "Lv." + info.Level + " " + info.Name;
    pointLabel.text = info.FightPower.ToString("N0");    
  }  

  public void OnClickShowDetailInfo()
  {
    if(onClickShowUseDetailInfo != null)
    {
      // Sends the id stored by Init, which may be set even when its data lookup failed.
      onClickShowUseDetailInfo(userId);
    }
  }
}
