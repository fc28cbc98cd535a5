/*
 * Shows the player's level, name, experience bar, fight power and stat widgets, plus a list of
 * level-up rows filtered by the current character's job and by the selected tab. OnEnable clears
 * the stat-level-up alarm and, when BattleDataManager has a player stat, calls UpdateInfo.
 * UpdateInfo refreshes the labels, then calls InitItems. InitItems rebuilds the rows only when the
 * requested tab differs from the tab the list was last built for; otherwise it just refreshes the
 * existing rows. OnChangeTap sets the requested tab from the toggle's name and calls InitItems.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ClientEnum;
using Table;

public class PlayerInfoUI : MonoBehaviour, ClientInterface.UIInterface
{
  public UIScrollView scrollView;
  public UIGrid       itemsRoot;
  public LevelUpListUI listItemRsc;
  public Transform    characterRoot;
  public Transform    detailInfoRoot;

  public UILabel      playerNameLabel;
  public UISlider     expSlider;
  public UILabel      expLabel;
  public UILabel      battlePointLabel;

  public CharacterPreviewer characterViewr;

  public enum TapType
  {
    None = 0,
    Normal = 1,
    High = 2,
  }

  List<LevelUpListUI> items = new List<LevelUpListUI>();
  StatUI[] statList;

  /// <summary>
  /// Tab the row list was last built for. Awake sets it to None and nextTapType to Normal, so the
  /// first InitItems call always builds the Normal list.
  /// </summary>
  TapType tapType;
  TapType nextTapType;

  void Awake()
  {
    tapType = TapType.None;
    nextTapType = TapType.Normal;
    // Collected once. Without the includeInactive argument, only active StatUI children are
    // returned.
    statList = transform.GetComponentsInChildren<StatUI>();
  }

  public void OnEnable()
  {
    SingletonLocal<GameDataManager>.Instance.RemoveAlram(NewAlarmType.EnableStatLevelUp, null);

    if(SingletonLocal<BattleDataManager>.Instance.playerStat != null )
    {     
      UpdateInfo(SingletonLocal<BattleDataManager>.Instance.playerStat);
      characterViewr.UpdateParts(SingletonLocal<BattleDataManager>.Instance.playerStat.EquippedItemList, false);
    }   
  }

  public void UpdateInfo(ClientStructure.StatBase _stat)
  {
    if(battlePointLabel != null)
    {
      // Reads the singleton's playerStat rather than the _stat argument.
      battlePointLabel.text = SingletonLocal<BattleDataManager>.Instance.playerStat.FightPowerAll.ToString("N0");
    }

    if(statList != null)
    {
      for(int i = 0; i < statList.Length; i++)
      {
        statList[i].UpdateInfo(SingletonLocal<BattleDataManager>.Instance.playerStat);
      }
    }
    
    playerNameLabel.text = "Lv." + _stat.Level + " " + _stat.Name;
    expLabel.text = _stat.Exp.ToString("N0") + "/" + _stat.RequireExp.ToString("N0");
    // For example, Exp 250 and RequireExp 1000 give 0.25. An Exp above RequireExp is clamped to a
    // full bar.
    expSlider.value = Mathf.Clamp01((float)_stat.Exp / (float)_stat.RequireExp);

    InitItems();
  }

  public void InitItems()
  {
    // When the tab has not changed, the rows are kept and only re-read their data.
    if(tapType == nextTapType)
    {
      // Update Item Info
      if(items.Count > 0)
      {
        for(int i = 0; i < items.Count; i++)
        {   
          items[i].UpdateInfo();
        }
      }

      return;
    }

    List<Table.tbl_LevelUp> jobLevelList = SingletonLocal<TableData>.Instance.GetLevelUpList();

    if(items.Count > 0)
    {
      for(int i = 0; i < items.Count; i++)
      {
        // DestroyImmediate is used instead of Destroy, which would defer removal to the end of the
        // frame and leave the old rows under itemsRoot when Reposition runs below.
        DestroyImmediate(items[i].gameObject);
      }      
    }

    items.Clear();

    for(int i = 0; i < jobLevelList.Count; i++)
    {
      // A job_id of 0 keeps the row for every job. Any other value must match the current
      // character type.
      if(jobLevelList[i].job_id != 0 && (int)SingletonLocal<GameDataManager>.Instance.GetCurrentCharacterType() != jobLevelList[i].job_id)
      {
        continue;
      }
      // The category must equal the tab's enum value: 1 for Normal, 2 for High.
      if(jobLevelList[i].category != (int)nextTapType)
      {
        continue;
      }

      var item = Instantiate<LevelUpListUI>(listItemRsc);
      Client.Util.ChangeParent(itemsRoot.transform, item.transform, false);
      item.gameObject.SetActive(true);

      item.Init(jobLevelList[i]);
      items.Add(item);    
    }

    // Orders the items list by ascending sortNum. List.Sort is unstable, so rows with equal
    // sortNum have no fixed order.
    items.Sort((x, y) =>
    {
      if(x.sortNum < y.sortNum)
      {
        return -1;
      }
      else if(x.sortNum > y.sortNum)
      {
        return 1;
      }
      else
      {
        return 0;
      }
    });

    itemsRoot.Reposition();
    scrollView.ResetPosition();

    // Records the built tab, so later calls for the same tab take the refresh-only path.
    tapType = nextTapType;
  }  

  public void OnDisable()
  {
    // Skipped when the manager instance is null. Otherwise, closing this panel also hides the
    // detail stat panel.
    if(SingletonLocal<StageUIManger>.Instance != null)
    {
      SingletonLocal<StageUIManger>.Instance.HideUI(UIType.PlayerDetailStatInfo);
    }    
  }

  public void OnClickLevelUpButton(LevelUpListUI _item)
  {   
  }

  public void OnClickDetailButton()
  {
    // Toggles the detail panel, opening it under detailInfoRoot.
    if(SingletonLocal<StageUIManger>.Instance.IsShowUI(UIType.PlayerDetailStatInfo))
    {
      SingletonLocal<StageUIManger>.Instance.HideUI(UIType.PlayerDetailStatInfo);
    }
    else
    {
      SingletonLocal<StageUIManger>.Instance.ShowDetailUI(detailInfoRoot, UIType.PlayerInfo);
    }
  }

  public void OnClickCloseButton()
  {
    SingletonLocal<StageUIManger>.Instance.HideUI(UIType.PlayerInfo);
  }
  
  public void OnChangeTap()
  {
    UIToggle toggle = UIToggle.current;
    // Toggling raises this handler for the toggle turning off as well. Only the one turned on
    // proceeds.
    if(!toggle.value)
    {
      return;
    }

    // A toggle name that matches neither case leaves nextTapType unchanged, so InitItems only
    // refreshes the existing rows.
    switch(toggle.name)
    {
      case "Tap_Normal":
        nextTapType = TapType.Normal;
        break;
      case "Tap_High":
        nextTapType = TapType.High;
        break;
    }
    // Turns off grid animation so the rebuilt rows snap into place.
    itemsRoot.animateSmoothly = false;

    InitItems();
  }
} 
