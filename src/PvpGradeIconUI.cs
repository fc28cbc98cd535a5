/*
 * Finds the ranking table row for a rank and battle point, then shows its localized name and icon.
 * Either widget may be left unassigned.
 */
using UnityEngine;

public class PvpGradeIconUI : MonoBehaviour
{
  public UILabel  rankLabel;
  public UISprite rankIconSprite;

  public void Init(int _rank, int _battlePoint)
  {
    Table.tbl_Ranking tbl = Client.Util.FindRankTable(_rank, _battlePoint);
   
    if(rankLabel != null)
    {
      rankLabel.text = SingletonLocal<LanguageManager>.Instance.GetStr(tbl.name);           
    }

    if(rankIconSprite != null)
    {
      rankIconSprite.spriteName = tbl.iconName;  
    }    
  }  
}
