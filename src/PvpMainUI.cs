/*
 * PvP lobby screen. Init refreshes the player stat, sets placeholder labels and ticket slots, then
 * asks DBManager whether the user is blocked. Only when not blocked does it enable the per-frame
 * timers and request the user's PvP info. ResSaveUserInfo fills the labels and repeats the request
 * while the result is Pvp_SaveNewInfo. Otherwise it gets the opponent ids from the DB or the local
 * cache, and both routes end in UpdateTargetList. Fighting or viewing an opponent first fetches
 * detailed data when it is missing. A fight then selects the target, spends a ticket and loads the
 * battle scene.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class PvpMainUI : MonoBehaviour
{
  public PvpGradeIconUI rankGradeIcon;
  public List<GameObject> TiketObjList;
  public List<UISprite>   TicketIconList;
  public UILabel TicketTimerLabel;

  public PvpGradeIconUI gradeIconUI;
  public UILabel      battlePointLabel;
  public UILabel      rankLabel;
  public UILabel      rankPercentLabel;
  public UILabel      winCountLabel;
  public UILabel      honorPointLabel;

  public UILabel      myBattlePointLabel;
  public UILabel      refreshTimerLabel;
  public UILabel      refreshCostLabel;
  public UIButton     refreshBtn;

  public UIGrid       playerListGrid;
  public PvpUserListInfoUI otherInfoRsc;
  public UILabel      rewardBtnLabel;

  public PvpRewardReceiveUI rewardReceiveUI;

  /// <summary>
  /// Rows currently under playerListGrid. They are destroyed and rebuilt on each opponent list
  /// update.
  /// </summary>
  public List<PvpUserListInfoUI> targetListObjList = new List<PvpUserListInfoUI>();

  /// <summary>
  /// Gates Update. It becomes true only after the block check passes.
  /// </summary>
  private bool isUpdateInfo = false;

  /// <summary>
  /// One-second accumulators for the ticket and refresh timers, advanced with unscaled time.
  /// </summary>
  private float TicketDelta = 0;
  private float RefreshDelta = 0;

  public void Init()
  {
    SingletonLocal<PvpDataManager>.Instance.UpdatePlayerStat();

    myBattlePointLabel.text = SingletonLocal<PvpDataManager>.Instance.playerStat.FightPowerAll.ToString("N0");

    TicketTimerLabel.text = "--:--:--";
    battlePointLabel.text = "-";
    rankLabel.text = "-";
    rankPercentLabel.text = string.Empty; 
    
    winCountLabel.text = "-";
    honorPointLabel.text = "-";

    for(int i = 0; i < TiketObjList.Count; i++)
    {
      TiketObjList[i].SetActive(false);
    }

    // Activates as many slots as g_Arg.battleTicketMax. TiketObjList must hold at least that many
    // entries.
    for(int i = 0; i < g_Arg.battleTicketMax; i++)
    {
      TiketObjList[i].SetActive(true);
    }
    
    isUpdateInfo = false;

    // Starting at 1 makes the next UpdateTicketTimer call pass its threshold at once, provided
    // tickets are below the maximum.
    TicketDelta = 1f;
    UpdateTicketTimer();
    gradeIconUI.Init(SingletonLocal<PvpDataManager>.Instance.PlayerInfo.Ranking, SingletonLocal<PvpDataManager>.Instance.PlayerInfo.BattlePoint);

    SingletonLocal<DBManager>.Instance.CheckBlock(BlockUserCheck);
  }

  void BlockUserCheck(bool _isBlock, int _msgID)
  {
    // A blocked user gets no further requests, so the screen keeps its placeholders and the timers
    // stay off.
    if (_isBlock == false)
    {
      isUpdateInfo = true;
      SingletonLocal<DBManager>.Instance.GetPvpUserInfo(ResSaveUserInfo);
    }
  }  

  public void UpdateInfo()
  {
    honorPointLabel.text = SingletonLocal<GameDataManager>.Instance.HonorPoint.ToString("N0");
  }

  void UpdateUserInfo()
  {
    battlePointLabel.text = SingletonLocal<PvpDataManager>.Instance.PlayerInfo.BattlePoint.ToString("N0");

    int ranking = SingletonLocal<PvpDataManager>.Instance.PlayerInfo.Ranking;
    rankLabel.text = ranking.ToString("N0");

    // Skipped when the total is 0 to avoid dividing by zero. For example, rank 25 of 1000 users
    // gives 0.025, shown as "2.50%".
    if(SingletonLocal<PvpDataManager>.Instance.totalUserCount != 0)
    {
      float rankPercent = (float)ranking / (float)SingletonLocal<PvpDataManager>.Instance.totalUserCount;
      rankPercentLabel.text = string.Format("{0:0.00%}", rankPercent);
    }    

    winCountLabel.text = SingletonLocal<PvpDataManager>.Instance.PlayerInfo.WinCount.ToString();
    honorPointLabel.text = SingletonLocal<GameDataManager>.Instance.HonorPoint.ToString("N0");

    gradeIconUI.Init(SingletonLocal<PvpDataManager>.Instance.PlayerInfo.Ranking, SingletonLocal<PvpDataManager>.Instance.PlayerInfo.BattlePoint);
  }

  public void UpdateRewardBtn()
  {
    if(SingletonLocal<PvpDataManager>.Instance.IsReadyReward)
    {
      rewardBtnLabel.text = SingletonLocal<LanguageManager>.Instance.GetStr(847);
    }
    else
    {
      rewardBtnLabel.text = SingletonLocal<LanguageManager>.Instance.GetStr(826);
    }
  }

  void Update()
  {
    // Does nothing until BlockUserCheck has allowed updates.
    if(isUpdateInfo == false)
    {
      return;
    }

    UpdateTicketTimer();
    UpdateRefreshTimer();
  }

  public void UpdateTicketTimer()
  {
    // Runs only while tickets are below the maximum. When full, the label keeps its last value.
    if(SingletonLocal<PvpDataManager>.Instance.PvpData.TicketCount < g_Arg.battleTicketMax)
    {
      TicketDelta += Time.unscaledDeltaTime;
      if(TicketDelta >= 1f)
      {
        TicketDelta = 0;
        TicketTimerLabel.text = SingletonLocal<PvpDataManager>.Instance.TicketRemainTimeStr;
        // The ticket icons are refreshed on the same one-second tick.
        UpdateTicketCount();
      }      
    }
  }

  void UpdateTicketCount()
  {
    for(int i = 0; i < TicketIconList.Count; i++)
    {
      TicketIconList[i].gameObject.SetActive(false);
    }

    // TicketCount must not exceed TicketIconList.Count.
    for(int i = 0; i < SingletonLocal<PvpDataManager>.Instance.PvpData.TicketCount; i++)
    {      
      TicketIconList[i].gameObject.SetActive(true);       
    }
  }

  void UpdateRefreshTimer()
  {
    RefreshDelta += Time.unscaledDeltaTime;
    // Resetting to 0 discards the leftover fraction, so ticks land slightly over one second apart.
    if(RefreshDelta > 1f)
    {
      RefreshDelta = 0;
      refreshTimerLabel.text = SingletonLocal<PvpDataManager>.Instance.RefreshTimeStr;

      // While IsTargetRefreshEnable stays true, a new opponent query is sent on every one-second
      // tick.
      if(SingletonLocal<PvpDataManager>.Instance.PvpData.IsTargetRefreshEnable)
      {
        OnClickRefreshBtn();
      }
    }
  }

  public void UpdateTargetList(List<string> _userIdList)
  {
    if(targetListObjList.Count > 0)
    {
      for(int i = 0; i < targetListObjList.Count; i++)
      {
        // DestroyImmediate removes the old rows at once, so the grid's Reposition below sees only
        // the new ones.
        DestroyImmediate(targetListObjList[i].gameObject);
      }

      targetListObjList.Clear();
    }

    Dictionary<string, ClientStructure.PvpUserInfo> dic = SingletonLocal<PvpDataManager>.Instance.TargetUserDict;
    List<ClientStructure.PvpUserInfo> list = new List<ClientStructure.PvpUserInfo>();
    
    // An empty dictionary leaves the list empty, and no rows are built.
    if(dic.Count > 0)
    {
      list = dic.Values.ToList();
    }

    // Orders opponents by ascending rank, so ranks 3, 1, 2 become 1, 2, 3. Only ids present in
    // _userIdList are then shown.
    list.Sort((x, y) =>
    {
      if(x.Ranking < y.Ranking)
      {
        return -1;
      }
      else if(x.Ranking > y.Ranking)
      {
        return 1;
      }
      else
      {
        return 0;
      }
    });

    for(int i = 0; i < list.Count; i++)
    {
      if(_userIdList.Contains(list[i].UserID) == false)
      {
        continue;
      }

      var item = Instantiate<PvpUserListInfoUI>(otherInfoRsc);    
      item.Init(list[i]);
      // The row's detail button routes back through OnClickPlayerInfoCallback to
      // ShowTargetUserInfo.
      item.onClickShowDetailBtn = OnClickPlayerInfoCallback;
      
      item.gameObject.SetActive(true);

      Client.Util.ChangeParent(playerListGrid.transform, item.transform, false);

      targetListObjList.Add(item);
    }

    playerListGrid.Reposition();
  }
 
  void ShowTargetUserInfo(string _userId)
  {
    // The id must be a key in TargetUserDict, because the indexer throws otherwise. Missing detail
    // data is fetched first, and the panel opens in ResTargetUserInfo.
    if(SingletonLocal<PvpDataManager>.Instance.TargetUserDict[_userId].IsDetailData == false)
    {
      SingletonLocal<PopupManager>.Instance.ShowLoading(true);
      SingletonLocal<DBManager>.Instance.ReqTargetUserInfo(_userId, false, ResTargetUserInfo);
    }
    else
    {
      SingletonLocal<StageUIManger>.Instance.ShowUI(UIType.PvpUserInfo);
      SingletonLocal<StageUIManger>.Instance.GetUI<PvpUserInfoUI>(UIType.PvpUserInfo).Init(_userId, false);
    }
  }
   
  void StartBattle()
  {
    // An unclaimed reward blocks any new battle.
    if(SingletonLocal<PvpDataManager>.Instance.IsReadyReward)
    {
      SingletonLocal<PopupManager>.Instance.ShowToastMsg(ClientEnum.ErrorMessage.Pvp_RewadyReward);
      return;
    }

    if(SingletonLocal<PvpDataManager>.Instance.UseTicket())
    {
      // Forces an immediate ticket label and icon refresh after spending a ticket.
      TicketDelta = 1f;
      UpdateTicketTimer();
      SingletonLocal<PvpDataManager>.Instance.StartBattle();
      SingletonLocal<SceneLoadManager>.Instance.LoadScene(Scene.PvpBattle, true);
    }
    else
    {
      SingletonLocal<PopupManager>.Instance.ShowToastMsg(ClientEnum.ErrorMessage.Pvp_EnoughTicket);
    }
  }
  #region DB Response
  public void ResSaveUserInfo(ClientEnum.ErrorMessage _result, DbStructure.DbPvpUserInfo _info)
  {
    UpdateUserInfo();

    // Pvp_SaveNewInfo triggers a second fetch with this same handler, so UpdateUserInfo runs again
    // with the stored data.
    if(_result == ClientEnum.ErrorMessage.Pvp_SaveNewInfo)
    {
      SingletonLocal<DBManager>.Instance.GetPvpUserInfo(ResSaveUserInfo);
    }
    else
    {
      if(SingletonLocal<PvpDataManager>.Instance.PvpData.IsTargetRefreshEnable)
      {
        // DB에서 가져와
        SingletonLocal<DBManager>.Instance.SelectPvpUser(ResPvpTargetUserList);             
      }
      else
      {
        // Local에서 가져와
        SingletonLocal<PvpDataManager>.Instance.LoadTargetuserInfo();
        // The local route calls the list handler directly with None, so it takes the same path as
        // a DB response.
        ResPvpTargetUserList(ClientEnum.ErrorMessage.None, SingletonLocal<PvpDataManager>.Instance.GetTargetUserIdList());
      }
    }

    // Runs after either route, refreshing the reward caption and ticket icons.
    UpdateRewardBtn();
    UpdateTicketCount();
  }

  public void ResPvpTargetUserList(ClientEnum.ErrorMessage _resultMsg, List<string> _userIdList)
  {
    // Any result other than None shows a toast and leaves the current rows in place.
    if(_resultMsg != ClientEnum.ErrorMessage.None)
    {
      SingletonLocal<PopupManager>.Instance.ShowToastMsg(_resultMsg);
      return;
    }

    UpdateTargetList(_userIdList);
  }

  public void ResTargetUserInfo(ClientEnum.ErrorMessage _resultMsg, string _userId)
  {
    SingletonLocal<PopupManager>.Instance.ShowLoading(false);

    // The info panel opens whenever the id is in TargetUserDict, whatever _resultMsg says.
    if(SingletonLocal<PvpDataManager>.Instance.TargetUserDict.ContainsKey(_userId))
    {
      SingletonLocal<StageUIManger>.Instance.ShowUI(UIType.PvpUserInfo);
      SingletonLocal<StageUIManger>.Instance.GetUI<PvpUserInfoUI>(UIType.PvpUserInfo).Init(_userId, false);
    }
  }
  
  public void ResTargetUserInfoBattleStart(ClientEnum.ErrorMessage _resultMsg, string _userId)
  {
    SingletonLocal<PopupManager>.Instance.ShowLoading(false);

    // Only Pvp_ReceiveTargetDataFail aborts. Every other result goes on to select the target and
    // start the battle.
    if(_resultMsg == ClientEnum.ErrorMessage.Pvp_ReceiveTargetDataFail)
    {
      SingletonLocal<PopupManager>.Instance.ShowToastMsg("Network Error.");
      return;
    }
        
    SingletonLocal<PvpDataManager>.Instance.SelectTargetUser(_userId);  
    StartBattle();
  }

  #endregion

  #region OnClick 
  public void OnClickRankingBtn()
  {
    SingletonLocal<StageUIManger>.Instance.ShowUI(UIType.PvpRanking);
  }

  public void OnClickRewardListBtn()
  {
    // With a reward pending, the receive panel opens, but only when PlayerInfo is set. Otherwise
    // the reward list screen opens.
    if(SingletonLocal<PvpDataManager>.Instance.IsReadyReward)
    {
      if(SingletonLocal<PvpDataManager>.Instance.PlayerInfo != null)
      {
        rewardReceiveUI.Init();

        rewardReceiveUI.gameObject.SetActive(true);
      }
    }
    else
    {
      SingletonLocal<StageUIManger>.Instance.ShowUI(UIType.PvpReward);
      SingletonLocal<StageUIManger>.Instance.GetUI<PvpRewardUI>(UIType.PvpReward).Init();
    }            
  }

  public void OnClickHonorShopBtn()
  {
    // The tab is set before the shop is shown and initialized, so Init can read it.
    SingletonLocal<ShopDataManager>.Instance.openTapType = ClientEnum.ShopTapType.Honor;
    SingletonLocal<StageUIManger>.Instance.ShowUI(UIType.Shop);
    SingletonLocal<StageUIManger>.Instance.GetUI<ShopUI>(UIType.Shop).Init();    
  }
    
  /// <summary>
  /// Also called by UpdateRefreshTimer while refresh is enabled.
  /// </summary>
  public void OnClickRefreshBtn()
  {
    SingletonLocal<DBManager>.Instance.SelectPvpUser(ResPvpTargetUserList);        
  }

  public void OnClickPlayerInfoCallback(string _userId)
  {
    ShowTargetUserInfo(_userId);
  }

  public void OnClickFightBtn(string _userId)
  {
    // Follows the same fetch-if-missing rule as ShowTargetUserInfo, but continues to StartBattle
    // once the data is present.
    if(SingletonLocal<PvpDataManager>.Instance.TargetUserDict[_userId].IsDetailData == false)
    {
      SingletonLocal<PopupManager>.Instance.ShowLoading(true);
      SingletonLocal<DBManager>.Instance.ReqTargetUserInfo(_userId, false, ResTargetUserInfoBattleStart);
    }
    else
    {
      SingletonLocal<PvpDataManager>.Instance.SelectTargetUser(_userId);
      StartBattle();  
    }
  }

  public void OnClickClose()
  {
    SingletonLocal<StageUIManger>.Instance.HideUI(UIType.PvpMain);
  }
  #endregion
}
