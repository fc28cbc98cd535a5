/*
 * Tracks daily-mission and achievement progress in two dictionaries held by GameDataManager and
 * keyed by table row id, using two lookup tables keyed by AchieveType that Init builds from
 * TableData. Game events such as item drops and monster kills call AddCount, which raises the
 * matching counters and then recomputes every status, setting or clearing the new-alarm badge. The
 * Receive methods turn a RewardReady entry into Complete, pay gold, cash or gamble points, and
 * save. After Init, Update runs a once-per-second check for the midnight daily reset, and pause,
 * resume and quit store or pay out an idle reward through PlayerPref.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using ClientStructure;
using Table;
using Client;

/// <summary>
/// Manage the data of Achieve system. 
/// </summary>
public class AchieveDataManager : SingletonLocal<AchieveDataManager>
{
    /// <summary>
    /// Recomputed by CheckDailyTime as the seconds from now to the next midnight; for example, at
    /// 22:15:30 it becomes 6270.
    /// </summary>
    public double dailyUpdateTimerTick = 1f;    // Seconds left until the daily reset.
    /// <summary>
    /// Holds one row per type: Init keeps the first table row of each type and skips later
    /// duplicates.
    /// </summary>
    private Dictionary<ClientEnum.AchieveType, tbl_DayMission> dailyTblDict;
    private Dictionary<ClientEnum.AchieveType, tbl_Achievement> achieveTblDict;
    /// <summary>
    /// Set at the end of Init; until then Update does nothing.
    /// </summary>
    private bool isInit;
    /// <summary>
    /// Accumulates unscaled frame time and is reset to zero once it reaches one second.
    /// </summary>
    private float dailyUpdateDelta;
    /// <summary>
    /// PlayerPref key under which the RestReward record is loaded and saved.
    /// </summary>
    private const string REST_INFO = "RestInfo";

    public RestReward restReward;       // For Idle game reward.
    /// <summary>
    /// Refreshed in Init and then once a second; SaveRestInfo stamps SaveDate with it, so it can
    /// lag the TimeManager clock by up to about a second.
    /// </summary>
    public DateTime timeNow;            // Server time.

    /// <summary>
    /// Get the Achieve data.
    /// </summary>
    private Dictionary<int, ClientStructure.AchieveInfo> achieveDict
    {
        // Every access reads through to GameDataManager, so changes here land directly in the
        // persisted achievement data keyed by tbl_Achievement id.
        get { return SingletonLocal<GameDataManager>.Instance.GetAchieveData().MissionDict; }
        set { SingletonLocal<GameDataManager>.Instance.GetAchieveData().MissionDict = value; }
    }
    /// <summary>
    /// Get the Daily quest data.
    /// </summary>
    private Dictionary<int, ClientStructure.AchieveInfo> dailyDict
    {
        // Keyed by tbl_DayMission id; entries are created lazily, not in Init.
        get { return SingletonLocal<GameDataManager>.Instance.GetAchieveData().DailyDict; }
        set { SingletonLocal<GameDataManager>.Instance.GetAchieveData().DailyDict = value; }
    }
    #region OPEN API

    /// <summary>
    /// Get data from Achieve.
    /// </summary>
    public AchieveInfo GetAchieveInfo(int _id)
    {
        // Returns null for unknown ids; Init creates an entry for the first achievement row of
        // each type.
        if (achieveDict.ContainsKey(_id))
        {
            return achieveDict[_id];
        }
        return null;
    }

    /// <summary>
    /// Get data from Daily quest.
    /// </summary>
    public AchieveInfo GetDailyInfo(int _id)
    {
        // Null is normal for a mission that has had no event yet, because daily entries are only
        // created by AddCount, ReceiveDailyReward or UpdateDailyStatus.
        if (dailyDict.ContainsKey(_id))
        {
            return dailyDict[_id];
        }

        return null;
    }

    /// <summary>
    /// Method of calling in the first.
    /// </summary>
    public void Start()
    {
        // Keeps the manager alive across scene loads.
        DontDestroyOnLoad(this);
    }

    /// <summary>
    /// Method of AchieveDataManager Initialization.
    /// </summary>
    public void Init()
    {
        // Rebuilding the lookup tables discards earlier ones, but saved progress survives because
        // it lives in GameDataManager.
        dailyTblDict = new Dictionary<ClientEnum.AchieveType, tbl_DayMission>();
        achieveTblDict = new Dictionary<ClientEnum.AchieveType, tbl_Achievement>();

        List<tbl_DayMission> dailyTblList = SingletonLocal<TableData>.Instance.GetDayMissionList();
        List<tbl_Achievement> achieveTblList = SingletonLocal<TableData>.Instance.GetAchievementList();

        for (int i = 0; i < dailyTblList.Count; i++)
        {
            // When several rows share a type, only the first is kept, so AddCount ever updates
            // just one mission per type.
            if (dailyTblDict.ContainsKey((ClientEnum.AchieveType)dailyTblList[i].type)) continue;
            dailyTblDict.Add((ClientEnum.AchieveType)dailyTblList[i].type, dailyTblList[i]);
        }

        for (int i = 0; i < achieveTblList.Count; i++)
        {
            if (achieveTblDict.ContainsKey((ClientEnum.AchieveType)achieveTblList[i].type)) continue;
            achieveTblDict.Add((ClientEnum.AchieveType)achieveTblList[i].type, achieveTblList[i]);

            // Only missing entries are added, so progress already saved is never overwritten.
            if (!achieveDict.ContainsKey(achieveTblList[i].id))
            {
                achieveDict.Add(achieveTblList[i].id, new AchieveInfo((ClientEnum.AchieveType)achieveTblList[i].type));

                // HeroLevel starts at Level 2, so its first reward becomes ready once the account
                // reaches level 2.
                if (achieveTblList[i].type == (int)ClientEnum.AchieveType.HeroLevel)
                {
                    achieveDict[achieveTblList[i].id].Level = 2;
                }
            }
        }

        //check daily day time
        CheckDailyTime();
        // Taken after the reset check so the first rest-info save has a real time.
        timeNow = SingletonLocal<TimeManager>.Instance.Now;

        // Set before the status pass so Update can start ticking as soon as Init returns.
        isInit = true;
        //make assure update
        UpdateDailyStatus();
        UpdateAchieveStatus();
    }

    /// <summary>
    /// Method of Checking Daily time.
    /// </summary>
    private void CheckDailyTime()
    {
        DateTime _now = SingletonLocal<TimeManager>.Instance.Now;
        // LastTime is stored as a midnight, so this gap reaches one full day exactly at the next
        // midnight.
        TimeSpan dt = _now - SingletonLocal<GameDataManager>.Instance.GetAchieveData().LastTime;


        // Example: a reset on some day at 15:00 stores that day's 00:00; one second after the next
        // midnight the gap is just over a day, so the reset runs.
        if (dt.TotalDays >= 1f)
        {
            SingletonLocal<GameDataManager>.Instance.GetAchieveData().LastTime = new DateTime(_now.Year, _now.Month, _now.Day, 0, 0, 0);

            // Only entries that already exist are reset; Complete ones return to Ongoing with a
            // zero count, so their rewards can be claimed again.
            foreach (AchieveInfo _achieve in dailyDict.Values)
            {
                _achieve.Count = 0;
                _achieve.Status = ClientEnum.AchieveStatus.Ongoing;
            }
            // Saved only when a reset happened, not on every once-a-second check.
            SingletonLocal<GameDataManager>.Instance.SaveAchieve();
        }

        // The target is the next midnight, so the remaining seconds reach zero when the reset is
        // due.
        DateTime _tomorrow = _now.AddDays(1f);
        dailyUpdateTimerTick = (new DateTime(_tomorrow.Year, _tomorrow.Month, _tomorrow.Day, 0, 0, 0) - _now).TotalSeconds;
    }

    /// <summary>
    /// Method called by update frame.
    /// </summary>
    private void Update()
    {
        if (isInit)
        {
            UpdateDailyTimer();
        }
    }

    /// <summary>
    /// Method of Updating Daily timer.
    /// </summary>
    private void UpdateDailyTimer()
    {
        // Unscaled time keeps the timer running while the game's time scale is changed or zero.
        dailyUpdateDelta += Time.unscaledDeltaTime;

        // Setting the delta back to zero drops the overshoot, so the checks drift slightly later
        // than whole seconds.
        if (dailyUpdateDelta >= 1f)
        {
            dailyUpdateDelta = 0;
            CheckDailyTime();
            timeNow = SingletonLocal<TimeManager>.Instance.Now;
        }
    }

    #endregion

    #region CALLER API

    /// <summary>
    /// Method of Increasing the the number of Achieve.
    /// </summary>
    /// <param name="_item">Equipment item data have Grade, Tier, SetId</param>
    public void AddItem(ClientStructure.EquipmentItem _item)
    {
        /// Equipment + 1 increments regardless of item type
        AddCount(ClientEnum.AchieveType.GetEquip);

        // Purgatory and Heaven items count only toward GetEquip.
        switch (_item.Grade) /// grade type increase
        {
            case ClientEnum.GradeType.Normal: AddCount(ClientEnum.AchieveType.GetNormalEquip); break;
            case ClientEnum.GradeType.Nightmare: AddCount(ClientEnum.AchieveType.GetNightmareEquip); break;
            case ClientEnum.GradeType.Hell: AddCount(ClientEnum.AchieveType.GetHellEquip); break;
            case ClientEnum.GradeType.Purgatory: break;
            case ClientEnum.GradeType.Heaven: break;
        }

        // Tiers are grouped into ranges; a tier outside the listed cases adds nothing.
        switch (_item.Tier) /// tier increasement
        {
            case ClientEnum.TierType.Tier_1:
            case ClientEnum.TierType.Tier_2:
            case ClientEnum.TierType.Tier_3:
            case ClientEnum.TierType.Tier_4: AddCount(ClientEnum.AchieveType.GetT1T4Equip); break;
            case ClientEnum.TierType.Tier_5:
            case ClientEnum.TierType.Tier_6:
            case ClientEnum.TierType.Tier_7:
            case ClientEnum.TierType.Tier_8: AddCount(ClientEnum.AchieveType.GetT5T8Equip); break;
            case ClientEnum.TierType.Tier_9:
            case ClientEnum.TierType.Tier_10: AddCount(ClientEnum.AchieveType.GetT9T10Equip); break;
            case ClientEnum.TierType.Tier_11: AddCount(ClientEnum.AchieveType.GetT11Equip); break;
            case ClientEnum.TierType.Tier_12: AddCount(ClientEnum.AchieveType.GetT12Equip); break;
        }

        // A SetId of zero means the item belongs to no set.
        if (_item.SetId != 0) /// if you set item. increasement.
        {
            AddCount(ClientEnum.AchieveType.GetSetEquip);
        }
    }

    /// <summary>
    /// Method of Increasing the the number of killed Monster.
    /// </summary>
    /// <param name="_info">Monster Stat Info</param>
    /// <param name="_difficulty">Monster Difficulty type</param>
    public void KillMonster(ClientStructure.StatBase _info, ClientEnum.GradeType _difficulty)
    {
        // Each kill can feed up to three types: total kills, kills by character type and kills by
        // difficulty.
        AddCount(ClientEnum.AchieveType.KillMonster);
        switch (_info.Type)
        {
            case ClientEnum.CharacterType.MonsterNormal: AddCount(ClientEnum.AchieveType.KillNormalMonster); break;
            case ClientEnum.CharacterType.MonsterElite: AddCount(ClientEnum.AchieveType.KillEliteMonster); break;
            case ClientEnum.CharacterType.MonsterBoss: AddCount(ClientEnum.AchieveType.KillBossMonster); break;
            // Event monsters and gold goblins both count as event kills.
            case ClientEnum.CharacterType.MonsterEvent:
            case ClientEnum.CharacterType.GoldGoblin: AddCount(ClientEnum.AchieveType.KillEventMonster); break;
        }
        switch (_difficulty)
        {
            case ClientEnum.GradeType.Normal: AddCount(ClientEnum.AchieveType.KillDifficultyNormalMonster); break;
            case ClientEnum.GradeType.Nightmare: AddCount(ClientEnum.AchieveType.KillDifficultyNightmareMonster); break;
            case ClientEnum.GradeType.Hell: AddCount(ClientEnum.AchieveType.KillDifficultyHellMonster); break;
            case ClientEnum.GradeType.Purgatory: break;
            case ClientEnum.GradeType.Heaven: break;
        }
    }

    /// <summary>
    /// Method of Increasing the LevelUp of player.
    /// </summary>
    public void AddPlayerLevel()
    {
    }

    /// <summary>
    /// Method of Increasing the the number of target data
    /// </summary>
    /// <param name="_type">Target type</param>
    public void AddCount(ClientEnum.AchieveType _type)
    {
        // Before Init the lookup table is null, so events are dropped and the UI is not refreshed.
        if (dailyTblDict == null) return;

        // A type can be both a daily mission and an achievement; both checks run independently.
        if (dailyTblDict.ContainsKey(_type))
        {
            if (!dailyDict.ContainsKey(dailyTblDict[_type].id))
            {
                dailyDict.Add(dailyTblDict[_type].id, new AchieveInfo(_type));
            }

            // Clamped at the goal, so extra events add nothing; with goal 5 and count 5 the count
            // stays 5.
            dailyDict[dailyTblDict[_type].id].Count = Mathf.Clamp(dailyDict[dailyTblDict[_type].id].Count + 1, 0, dailyTblDict[_type].goal);

            // Every daily status is recomputed after each event, which also keeps the alarm badge
            // current.
            UpdateDailyStatus();
        }

        if (achieveTblDict.ContainsKey(_type))
        {
            tbl_Achievement achieveLine = achieveTblDict[_type];

            // Events that happen while the hero level is below reqHeroLevel are lost, not queued.
            if (achieveLine.reqHeroLevel <= SingletonLocal<GameDataManager>.Instance.GetCurLevel())
            {
                if (!achieveDict.ContainsKey(achieveLine.id))
                {
                    achieveDict.Add(achieveLine.id, new AchieveInfo(_type));
                }

                // Not clamped here; UpdateAchieveStatus clamps it to the current level's goal.
                achieveDict[achieveLine.id].Count += 1;

                UpdateAchieveStatus();
            }
        }

        // Refreshes the stage UI so badges follow the new counts.
        SingletonLocal<StageUIManger>.Instance.UpdateInfo();
    }

    /// <summary>
    /// Method of Updating status in the Daily.
    /// </summary>
    private void UpdateDailyStatus()
    {
        bool _isNew = false; ///< Update of whether new

        //make sure you create it
        if (!dailyDict.ContainsKey(dailyTblDict[ClientEnum.AchieveType.DayMissionCompleted].id))
        {
            // The day-mission table must contain a DayMissionCompleted row, because its id is read
            // directly here.
            dailyDict.Add(dailyTblDict[ClientEnum.AchieveType.DayMissionCompleted].id, new AchieveInfo(ClientEnum.AchieveType.DayMissionCompleted));
        }

        ///< Comparison completed staus
        foreach (var _target in dailyDict)
        {
            // Entries whose type has no table row are left untouched.
            if (!dailyTblDict.ContainsKey(_target.Value.Type)) continue;

            // Claimed missions stay Complete until the daily reset.
            if (_target.Value.Status == ClientEnum.AchieveStatus.Complete) continue;
            // This loop also visits the DayMissionCompleted entry using its old count; the block
            // below recomputes it.
            if (dailyDict[_target.Key].Count >= dailyTblDict[_target.Value.Type].goal)
            {
                dailyDict[_target.Key].Status = ClientEnum.AchieveStatus.RewardReady;
                _isNew = true;
            }
            else
            {
                dailyDict[_target.Key].Status = ClientEnum.AchieveStatus.Ongoing;
            }
        }

        if (dailyTblDict.ContainsKey(ClientEnum.AchieveType.DayMissionCompleted))
        {
            // Counts other missions that are Complete, meaning claimed, not merely RewardReady;
            // with a goal of 3, three claimed missions make this one RewardReady.
            int _count = 0;
            tbl_DayMission dailyLine = dailyTblDict[ClientEnum.AchieveType.DayMissionCompleted];
            foreach (var _info in dailyDict)
            {
                if (_info.Key == dailyLine.id) continue;
                if (_info.Value.Status == ClientEnum.AchieveStatus.Complete)
                {
                    _count += 1;
                }
            }
            dailyDict[dailyLine.id].Count = _count;

            if (dailyDict[dailyLine.id].Status != ClientEnum.AchieveStatus.Complete)
            {
                if (dailyDict[dailyLine.id].Count >= dailyLine.goal)
                {
                    dailyDict[dailyLine.id].Status = ClientEnum.AchieveStatus.RewardReady;
                    _isNew = true;
                }
                else
                {
                    dailyDict[dailyLine.id].Status = ClientEnum.AchieveStatus.Ongoing;
                }
            }
        }

        // The badge is shown if any daily entry is RewardReady and cleared otherwise.
        if (_isNew)
            SingletonLocal<GameDataManager>.Instance.InsertNewAlram(ClientEnum.NewAlarmType.DailyMission);   // Update a new alarm for Daily quest
        else
            SingletonLocal<GameDataManager>.Instance.RemoveAlram(ClientEnum.NewAlarmType.DailyMission);   // Remove a new alarm for Daily quest
    }

    /// <summary>
    /// Method of Updating status in the Achieve.
    /// </summary>
    private void UpdateAchieveStatus()
    {
        bool _isNew = false;

        foreach (var _target in achieveDict)
        {
            if (!achieveTblDict.ContainsKey(_target.Value.Type)) continue;

            if (_target.Value.Status == ClientEnum.AchieveStatus.Complete) continue;
            tbl_Achievement targetLine = achieveTblDict[_target.Value.Type];
            // The goal grows linearly with level; with goal_basic 10, goal_level 5 and Level 3 it
            // is 10 + 2 × 5 = 20.
            int _goal = targetLine.goal_basic + (_target.Value.Level - 1) * targetLine.goal_level;
            // Surplus counted by AddCount beyond the goal is discarded here.
            _target.Value.Count = Mathf.Clamp(_target.Value.Count, 0, _goal);
            // Status is reset to Ongoing first, so an entry whose goal rose after a level-up drops
            // back from RewardReady.
            _target.Value.Status = ClientEnum.AchieveStatus.Ongoing;
            if (_target.Value.Count >= _goal)
            {
                _target.Value.Status = ClientEnum.AchieveStatus.RewardReady;
                _isNew = true;
            }
            // For HeroLevel, readiness comes from the account level, not the count: Level 2 with
            // account level 5 is RewardReady.
            if (_target.Value.Type == ClientEnum.AchieveType.HeroLevel)
            {
                if (_target.Value.Level <= SingletonLocal<GameDataManager>.Instance.GetAccountInfo().Level)
                {
                    _target.Value.Status = ClientEnum.AchieveStatus.RewardReady;
                    _isNew = true;
                }
            }
        }

        if (_isNew)
            SingletonLocal<GameDataManager>.Instance.InsertNewAlram(ClientEnum.NewAlarmType.Achievement);   // Update a new alarm for Achieve
        else
            SingletonLocal<GameDataManager>.Instance.RemoveAlram(ClientEnum.NewAlarmType.Achievement);   // Remove a new alarm for Achieve
    }

    /// <summary>
    /// Method of Receiving daily reward value.
    /// </summary>
    /// <param name="_type">Target type</param>
    /// <returns>Reward Item info</returns>
    public RewardInfo ReceiveDailyReward(ClientEnum.AchieveType _type)
    {
        // Null only for types without a daily row; otherwise a RewardInfo is always returned, left
        // empty when nothing was ready.
        if (!dailyTblDict.ContainsKey(_type)) return null;

        RewardInfo _result = new RewardInfo();

        //make sure you create it
        if (!dailyDict.ContainsKey(dailyTblDict[_type].id))
        {
            dailyDict.Add(dailyTblDict[_type].id, new AchieveInfo(_type));
        }

        // Only RewardReady pays; other states skip payment but still refresh status and UI.
        if (dailyDict[dailyTblDict[_type].id].Status == ClientEnum.AchieveStatus.RewardReady)
        {
            dailyDict[dailyTblDict[_type].id].Status = ClientEnum.AchieveStatus.Complete;

            // If the reward type is not Gold, Cash or GamblePoint, the mission is still marked
            // Complete but nothing is paid and the result stays empty.
            if (dailyTblDict[_type].rewardType == (int)ClientEnum.RewardType.Gold) //gold
            {
                _result.Type = ClientEnum.RewardType.Gold;
                _result.Count = dailyTblDict[_type].rewardCost;
                SingletonLocal<GameDataManager>.Instance.AddGold(dailyTblDict[_type].rewardCost);
            }
            else if (dailyTblDict[_type].rewardType == (int)ClientEnum.RewardType.Cash) //cash
            {
                _result.Type = ClientEnum.RewardType.Cash;
                _result.Count = dailyTblDict[_type].rewardCost;
                SingletonLocal<GameDataManager>.Instance.AddCash(dailyTblDict[_type].rewardCost);
            }
            else if (dailyTblDict[_type].rewardType == (int)ClientEnum.RewardType.GamblePoint) //g point
            {
                _result.Type = ClientEnum.RewardType.GamblePoint;
                _result.Count = dailyTblDict[_type].rewardCost;
                SingletonLocal<GameDataManager>.Instance.AddGamblePoint(dailyTblDict[_type].rewardCost);
            }

            SingletonLocal<GameManager>.Instance.CheckBecomeAD();
            //save since reward taken
            SingletonLocal<GameDataManager>.Instance.SaveAchieve();         // Method of Updating Achieve data
        }
        // Recomputing here lets DayMissionCompleted count the mission just claimed.
        UpdateDailyStatus();

        SingletonLocal<StageUIManger>.Instance.UpdateInfo(); // main btn new alarm badge 

        return _result;
    }

    /// <summary>
    /// Method of Receiving Achieve reward value.
    /// </summary>
    /// <param name="_type">Target type</param>
    /// <returns>Reward Item info</returns>
    public RewardInfo ReceiveAchieveReward(ClientEnum.AchieveType _type)
    {
        if (!achieveTblDict.ContainsKey(_type)) return null;

        tbl_Achievement _targetLine = achieveTblDict[_type];
        RewardInfo _result = new RewardInfo();

        // Reads the entry directly, relying on Init having created it for this type's id.
        if (achieveDict[_targetLine.id].Status == ClientEnum.AchieveStatus.RewardReady)
        {
            achieveDict[_targetLine.id].Status = ClientEnum.AchieveStatus.Complete;
            // The reward scales with level; with rewardCost_basic 100, rewardCost_level 50 and
            // Level 3 it is 100 + 2 × 50 = 200.
            int _reward = _targetLine.rewardCost_basic + (achieveDict[_targetLine.id].Level - 1) * _targetLine.rewardCost_level;

            if (_targetLine.rewardType == (int)ClientEnum.RewardType.Gold) // gold
            {
                _result.Type = ClientEnum.RewardType.Gold;
                _result.Count = _reward;
                SingletonLocal<GameDataManager>.Instance.AddGold(_reward);
            }
            else if (_targetLine.rewardType == (int)ClientEnum.RewardType.Cash) // cash
            {
                _result.Type = ClientEnum.RewardType.Cash;
                _result.Count = _reward;
                SingletonLocal<GameDataManager>.Instance.AddCash(_reward);
            }
            else if (_targetLine.rewardType == (int)ClientEnum.RewardType.GamblePoint) // g point
            {
                _result.Type = ClientEnum.RewardType.GamblePoint;
                _result.Count = _reward;
                SingletonLocal<GameDataManager>.Instance.AddGamblePoint(_reward);
            }

            // Level rises after payment, so the next goal and reward use the new level.
            achieveDict[_targetLine.id].Level += 1;
            if (_type == ClientEnum.AchieveType.HeroLevel)
            {
                // If the account is already at or past the new level, it is ready again at once;
                // with account level 7 and new Level 5, further claims follow immediately.
                if (achieveDict[_targetLine.id].Level <= SingletonLocal<GameDataManager>.Instance.GetAccountInfo().Level)
                {
                    achieveDict[_targetLine.id].Status = ClientEnum.AchieveStatus.RewardReady;
                }
                else
                {
                    // Reaching limitLevel ends HeroLevel as Complete instead of Ongoing.
                    if (achieveDict[_targetLine.id].Level < _targetLine.limitLevel)
                    {
                        achieveDict[_targetLine.id].Status = ClientEnum.AchieveStatus.Ongoing;
                    }
                    else
                    {
                        achieveDict[_targetLine.id].Status = ClientEnum.AchieveStatus.Complete;
                    }
                }
            }
            else
            {
                // A limitLevel of zero means no cap; otherwise claiming at the cap, for example 5
                // to 6, sets Level back to 5 and marks it Complete.
                if (_targetLine.limitLevel != 0)
                {
                    if (achieveDict[_targetLine.id].Level > _targetLine.limitLevel)
                    {
                        achieveDict[_targetLine.id].Level = _targetLine.limitLevel;
                        achieveDict[_targetLine.id].Status = ClientEnum.AchieveStatus.Complete;
                    }
                    else
                    {
                        // The count restarts at zero for the next, larger goal.
                        achieveDict[_targetLine.id].Count = 0;
                        achieveDict[_targetLine.id].Status = ClientEnum.AchieveStatus.Ongoing;
                    }
                }
                else if (_targetLine.limitLevel == 0)
                {
                    achieveDict[_targetLine.id].Count = 0;
                    achieveDict[_targetLine.id].Status = ClientEnum.AchieveStatus.Ongoing;
                }
            }

            SingletonLocal<GameDataManager>.Instance.SaveAchieve();
        }
        // Complete entries are skipped by the status pass, so capped achievements stay finished.
        UpdateAchieveStatus();

        SingletonLocal<StageUIManger>.Instance.UpdateInfo(); // main btn new alarm badge

        return _result;
    }

    /// <summary>
    /// Method of Check Stored Rest reward.
    /// </summary>
    public void CheckRestReward()
    {
        // Null when no record has been saved under this key.
        restReward = PlayerPref.LoadClassPref<RestReward>(REST_INFO);

        if (restReward == null)
        {
            restReward = new RestReward();
            // A fresh record starts at the current time, so no idle time is counted yet.
            restReward.SaveDate = SingletonLocal<TimeManager>.Instance.Now;
            restReward.Reward = 0;
        }

        TimeSpan _checkTime = SingletonLocal<TimeManager>.Instance.Now - restReward.SaveDate;
        // Elapsed seconds are clamped between zero and restRewardLimitTime, so a clock moved
        // backwards gives zero.
        int _sec = Mathf.Clamp((int)_checkTime.TotalSeconds, 0, g_Arg.restRewardLimitTime);

        // Pays only after more than 300 seconds and when the record was armed by a pause or quit;
        // for example, 600 s with restRewardGold 2 at level 10 gives 12000 gold.
        if (_sec > 300 && restReward.IsEnable)
        {
            restReward.Reward += _sec * g_Arg.restRewardGold * SingletonLocal<GameDataManager>.Instance.GetCurLevel();
            SingletonLocal<GameDataManager>.Instance.AddGold(restReward.Reward);
            SingletonLocal<PopupManager>.Instance.ShowRestRewardPopup(restReward.Reward);
            restReward.Reward = 0;
            // Saving with false disarms the record, so resuming again without a new pause pays
            // nothing.
            SaveRestInfo(false);  // Method of Saving Rest information
        }
        else
            SaveRestInfo(false);  // Method of Saving Rest information

        // The time event check runs only in the StageBattle scene.
        if (SingletonLocal<SceneLoadManager>.Instance.curScene == Scene.StageBattle)
        {
            SingletonLocal<GameManager>.Instance.CheckTimeEvent();
        }
    }

    /// <summary>
    /// Method of Saving Rest information
    /// </summary>
    /// <param name="_isEnable"></param>
    public void SaveRestInfo(bool _isEnable)
    {
        if (restReward == null)
            restReward = new RestReward();

        restReward.IsEnable = _isEnable;
        // The stamp is the once-a-second timeNow, which is the start point for the next payout.
        restReward.SaveDate = timeNow;
        restReward.Reward = 0;

        // Persisted immediately so the record survives the app being killed while paused.
        PlayerPref.SaveClassPref<RestReward>(REST_INFO, restReward);
    }

    /// <summary>
    /// Method called up when an device is sleeping.
    /// </summary>
    /// <param name="pause">Pause or Resume</param>
    public void OnApplicationPause(bool pause)
    {
        // Pausing arms the record and resuming pays for the time away.
        if (pause)
            SaveRestInfo(true); ///< Method of Saving Rest information
        else
            CheckRestReward();  ///< Method of Check Stored Rest reward.
    }

    public override void OnApplicationQuit()
    {
        // Arming on quit lets a later CheckRestReward pay for the time the app was closed.
        SaveRestInfo(true); ///< Method of Saving Rest information
        base.OnApplicationQuit();
    }
    #endregion
}
