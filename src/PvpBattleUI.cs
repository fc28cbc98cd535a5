/*
 * PvP battle HUD. Init fills the player and opponent panels from PvpDataManager. The timer label
 * is reset on each enable and afterwards shows whatever string UpdateTimeLabel is given.
 */
using UnityEngine;

public class PvpBattleUI : MonoBehaviour
{
  public UILabel timerLabel;

  public PvpBattleStatusUI playerUI;
  public PvpBattleStatusUI targetUI;

  public void Init()
  {
    playerUI.Init(SingletonLocal<PvpDataManager>.Instance.PlayerInfo);
    targetUI.Init(SingletonLocal<PvpDataManager>.Instance.TargetInfo);
  }

  void OnEnable()
  {
    timerLabel.text = "05:00:00";
  }

  public void UpdateTimeLabel(string _str)
  {
    timerLabel.text = _str;
  }  
}
