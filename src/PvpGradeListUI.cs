/*
 * One row of the grade list, showing a ranking row's icon, name, rank condition and required
 * battle point.
 */
using UnityEngine;

public class PvpGradeListUI : MonoBehaviour
{
  public UISprite   gradeIconSprite;
  public UILabel    nameLabel;
  public UILabel    conditionLabel;
  public UILabel    pointLabel;

  public void Init(Table.tbl_Ranking _tbl)
  {          
    gradeIconSprite.spriteName = _tbl.iconName;
    nameLabel.text = SingletonLocal<LanguageManager>.Instance.GetStr(_tbl.name);

    // A reqRank_max of 0 means the grade has no rank condition, so a dash is shown.
    if(_tbl.reqRank_max == 0)
    {
      conditionLabel.text = "-";
    }
    else
    {
      conditionLabel.text = string.Format(SingletonLocal<LanguageManager>.Instance.GetStr(728), _tbl.reqRank_max.ToString("N0"));

      // When the range starts at rank 1, the text is replaced with a different localized format,
      // still filled with reqRank_max.
      if(_tbl.reqRank_min == 1)
      {
        conditionLabel.text = string.Format(SingletonLocal<LanguageManager>.Instance.GetStr(729), _tbl.reqRank_max.ToString("N0"));
      }
    }
    
    // The required battle point is inserted into a localized format string, with digit grouping.
    pointLabel.text = string.Format(SingletonLocal<LanguageManager>.Instance.GetStr(835), _tbl.reqBattlePoint.ToString("N0"));
  }
}
