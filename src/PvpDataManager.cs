/*
 * Keeps the client-side PvP state: persisted ticket and refresh-time data, the player's own
 * ranking entry, and two cached opponent lists (ranked players and match targets) keyed by user
 * ID. Server results arrive as DbPvpUserInfo records. SetTargetUserData builds summary entries
 * from them and saves them to player prefs, and SetTargetUserDetailData later fills one entry's
 * stats and equipment from its JSON fields. Init must run before Update, since the per-frame
 * ticket and refresh countdowns read PvpData, which LoadData fills. The ticket count is derived
 * from a single full-charge timestamp.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using Newtonsoft.Json;

public class PvpDataManager : SingletonLocal<PvpDataManager>
{
    /// <summary>
    /// Persisted under the "PvpData" pref key; holds the ticket count, the full-charge time and the
    /// last rank and target refresh times.
    /// </summary>
    public ClientStructure.PvpDataInfo PvpData;

    /// <summary>
    /// Stat blocks for the local player, built by UpdatePlayerStat, and for the chosen opponent,
    /// set by SelectTargetUser.
    /// </summary>
    public ClientStructure.StatBase playerStat;
    public ClientStructure.StatBase targetStat;

    /// <summary>
    /// Display strings rebuilt by the per-frame countdowns; TicketRemainTimeStr shows "--:--:--"
    /// once tickets are full.
    /// </summary>
    public string TicketRemainTimeStr = string.Empty;
    public string RefreshTimeStr = string.Empty;

    /// <summary>
    /// Start at int.MaxValue and are not written anywhere in this class.
    /// </summary>
    public int userRank = int.MaxValue;
    public int totalUserCount = int.MaxValue;

    /// <summary>
    /// Cached opponents keyed by user ID, for ranked players and for match candidates.
    /// SetTargetUserData replaces each one wholesale, and each is persisted under its own pref key.
    /// </summary>
    public Dictionary<string, ClientStructure.PvpUserInfo> RankUserDict = new Dictionary<string, ClientStructure.PvpUserInfo>();
    public Dictionary<string, ClientStructure.PvpUserInfo> TargetUserDict = new Dictionary<string, ClientStructure.PvpUserInfo>();

    public ClientStructure.PvpUserInfo PlayerInfo = new ClientStructure.PvpUserInfo();
    public ClientStructure.PvpUserInfo TargetInfo = new ClientStructure.PvpUserInfo();
    /// <summary>
    /// Snapshot of the player's ranking, battle points and win count, taken by BattleResult before
    /// they are overwritten, so the previous values stay readable after a battle.
    /// </summary>
    public ClientStructure.PvpUserInfo prevPlayerInfo = new ClientStructure.PvpUserInfo();
    public bool IsReadyReward = false;

    /// <summary>
    /// Seconds accumulated toward the next once-per-second check; the refresh counter starts at 1
    /// so the refresh string is filled on the first frame.
    /// </summary>
    float TicketUpdateDelta = 0;
    float RefreshUpdateDelta = 1.0f;
    bool isInit;

    void Start()
    {
        DontDestroyOnLoad(this);
    }

    /// <summary>
    /// Loads saved data only on the first call, and later calls keep the in-memory state; LoadData
    /// itself reloads unconditionally.
    /// </summary>
    public void Init()
    {
        if (isInit == false)
            LoadData();

        isInit = true;
    }

    public void LoadData()
    {
        PvpData = Client.PlayerPref.LoadClassPref<ClientStructure.PvpDataInfo>("PvpData");

        // A missing saved entry yields null, so a new profile starts with a full ticket stock.
        if (PvpData == null)
        {
            PvpData = new ClientStructure.PvpDataInfo();
            PvpData.TicketCount = g_Arg.battleTicketMax;
        }
    }

    public void SaveData()
    {
        Client.PlayerPref.SaveClassPref("PvpData", PvpData);
    }

    public void SaveTargetUserData()
    {
        Client.PlayerPref.SaveDictionaryPref("PvpTargetData", TargetUserDict);
    }

    public void LoadTargetuserInfo()
    {
        TargetUserDict = Client.PlayerPref.LoadDictionaryPref<string, ClientStructure.PvpUserInfo>("PvpTargetData");
    }

    public void SaveRankerData()
    {
        Client.PlayerPref.SaveDictionaryPref("PvpRankerData", RankUserDict);
    }

    public void LoadRankerData()
    {
        RankUserDict = Client.PlayerPref.LoadDictionaryPref<string, ClientStructure.PvpUserInfo>("PvpRankerData");
    }

    /// <summary>
    /// Returns ranker IDs ordered by ascending Ranking, e.g. entries ranked 3, 1, 2 come back as 1,
    /// 2, 3; GetRankerUserIdList returns the same keys unsorted.
    /// </summary>
    public List<string> GetRankerIdList()
    {
        List<string> list = RankUserDict.Keys.ToList();

        list.Sort(delegate(string x, string y)
            {
                return RankUserDict[x].Ranking.CompareTo(RankUserDict[y].Ranking);
            });

        return list;
    }

    /// <summary>
    /// Counts a battle toward achievements and resets TargetRefreshTime to the default DateTime
    /// before saving, so the refresh countdown no longer measures from the last target fetch.
    /// </summary>
    public void StartBattle()
    {
        SingletonLocal<AchieveDataManager>.Instance.AddCount(ClientEnum.AchieveType.BattlePlay);

        PvpData.TargetRefreshTime = new DateTime();
        SaveData();
    }

    /// <summary>
    /// Both countdowns throttle themselves to about once per second using unscaled time, so they
    /// keep running while Time.timeScale is 0.
    /// </summary>
    void Update()
    {
        UpdateTicketInfo();
        UpdateRefreshInfo();
    }

    /// <summary>
    /// Copies the summary fields only; Ranking, Stat and equipment on _dest are left untouched, so
    /// callers set those separately.
    /// </summary>
    public void UpdateInfo(ref ClientStructure.PvpUserInfo _dest, DbStructure.DbPvpUserInfo _info)
    {
        _dest.UserID = _info.UserID;
        _dest.Name = _info.Name;
        _dest.Level = _info.Level;
        _dest.FightPower = _info.FightPower;
        _dest.BattlePoint = _info.BattlePoint;
        _dest.WinCount = _info.WinCount;
        _dest.LastRank = _info.LastRank;
        _dest.SaveDateTime = _info.SaveDateTime;
    }

    public void UpdateUserInfo(DbStructure.DbPvpUserInfo _info)
    {
        UpdateInfo(ref PlayerInfo, _info);
    }

    public void UpdateRankInfo(int _rank)
    {
        PlayerInfo.Ranking = _rank;
    }

    /// <summary>
    /// Returns null for an unknown ID instead of throwing; GetRankUserData does the same for
    /// rankers.
    /// </summary>
    public ClientStructure.PvpUserInfo GetTargetUserData(string _id)
    {
        if (TargetUserDict.ContainsKey(_id))
            return TargetUserDict[_id];
        else
            return null;
    }

    public ClientStructure.PvpUserInfo GetRankUserData(string _id)
    {
        if (RankUserDict.ContainsKey(_id))
            return RankUserDict[_id];
        else
            return null;
    }

    public List<string> GetTargetUserIdList()
    {
        List<string> list = TargetUserDict.Keys.ToList();
        return list;
    }

    public List<string> GetRankerUserIdList()
    {
        List<string> list = RankUserDict.Keys.ToList();
        return list;
    }


    /// <summary>
    /// On an unknown ID it falls back to the last entry in dictionary enumeration order and returns
    /// false, so targetStat and TargetInfo are still set.
    /// </summary>
    public bool SelectTargetUser(string _id)
    {
        if (TargetUserDict.ContainsKey(_id))
        {
            targetStat = TargetUserDict[_id].Stat;
            TargetInfo = TargetUserDict[_id];
            return true;
        }
        else
        {
            targetStat = TargetUserDict.Values.Last().Stat;
            TargetInfo = TargetUserDict.Values.Last();
            return false;
        }
    }

    /// <summary>
    /// Rebuilds either RankUserDict or TargetUserDict from a server list. A null or empty list
    /// returns before anything is cleared, so the previous cache survives. Because the dictionary
    /// is new, an ID already present can only come from a repeat earlier in the same list. That
    /// repeat updates the existing entry in place instead of adding a second one.
    /// </summary>
    public void SetTargetUserData(List<DbStructure.DbPvpUserInfo> _list,Dictionary<string,int> _rankDict, bool _isRankUser)
    {
        if (_list == null || _list.Count == 0)
            return;
        Dictionary<string, ClientStructure.PvpUserInfo> _dest = null;
        if (_isRankUser)
        {
            RankUserDict = new Dictionary<string, ClientStructure.PvpUserInfo>();
            _dest = RankUserDict;
            PvpData.RankRefreshTime = SingletonLocal<TimeManager>.Instance.Now;
        }
        else
        {
            TargetUserDict = new Dictionary<string, ClientStructure.PvpUserInfo>();
            _dest = TargetUserDict;
            PvpData.TargetRefreshTime = SingletonLocal<TimeManager>.Instance.Now;
        }

        for (int i = 0; i < _list.Count; i++)
        {
            ClientStructure.PvpUserInfo userInfo = new ClientStructure.PvpUserInfo();
            if (_dest.ContainsKey(_list[i].UserID))
                userInfo = _dest[_list[i].UserID];

            UpdateInfo(ref userInfo, _list[i]);
            // New entries get a stat block with empty item and set-bonus dictionaries, so each
            // entry has usable dictionaries before its detail data is loaded.
            if (userInfo.Stat == null)
            {
                userInfo.Stat = new ClientStructure.StatBase();
                userInfo.Stat.ItemDict = CalculateUtil.CreateEmptyDict();
                userInfo.Stat.SetItemModDict = CalculateUtil.CreateEmptyDict();
            }
            userInfo.Stat.Level = _list[i].Level;
            userInfo.Stat.Name = _list[i].Name;

            if (userInfo.EquippedItemDict == null)
                userInfo.EquippedItemDict = new Dictionary<ClientEnum.EquipmentType, ClientStructure.EquipmentItem>();

            // Players missing from _rankDict keep the default Ranking of a new entry.
            if (_rankDict.ContainsKey(_list[i].UserID))
                userInfo.Ranking = _rankDict[_list[i].UserID];

            if (_dest.ContainsKey(_list[i].UserID) == false)
                _dest.Add(_list[i].UserID, userInfo);
        }

        // The refresh time is stamped again after the loop, then the rebuilt list and PvpData are
        // saved.
        if (_isRankUser)
        {
            PvpData.RankRefreshTime = SingletonLocal<TimeManager>.Instance.Now;
            SaveRankerData();
        }
        else
        {
            PvpData.TargetRefreshTime = SingletonLocal<TimeManager>.Instance.Now;
            SaveTargetUserData();
        }

        SaveData();
    }

    /// <summary>
    /// Fills one cached entry's full stats from the server's detail record; IDs not in the chosen
    /// dictionary are ignored. StatLevel and ItemData are JSON strings, and a parse failure in
    /// either leaves that part empty rather than aborting.
    /// </summary>
    public void SetTargetUserDetailData(DbStructure.DbPvpUserInfo _info,bool _isRanker)
    {
        Dictionary<string, ClientStructure.PvpUserInfo> _dest;
        if (_isRanker)
            _dest = RankUserDict;
        else
            _dest = TargetUserDict;

        ClientStructure.PvpUserInfo targetUserData;
        if (_dest.ContainsKey(_info.UserID))
            targetUserData = _dest[_info.UserID];
        else
            return;
        
        // A CharType of 0 maps to MagicSword; any other value is cast as is.
        int char_type = _info.CharType == 0 ? (int)ClientEnum.CharacterType.MagicSword : _info.CharType;

        targetUserData.Stat.Type = (ClientEnum.CharacterType)char_type;

        try
        {
            targetUserData.Stat.StatLevelDict = JsonConvert.DeserializeObject<Dictionary<int, int>>(_info.StatLevel);
        }
        catch
        {
            targetUserData.Stat.StatLevelDict = new Dictionary<int, int>();
        }
     
        targetUserData.EquippedItemDict = new Dictionary<ClientEnum.EquipmentType, ClientStructure.EquipmentItem>();

        List<ClientStructure.EquipmentItem> list = new List<ClientStructure.EquipmentItem>();
        List<object> resultList = new List<object>();

        // Any exception while reading the item array, including one from a single malformed item,
        // discards the whole list, so the opponent is built with no equipment.
        try
        {
            JsonStructure.JEquipment[] jsonList = JsonFx.Json.JsonReader.Deserialize(_info.ItemData, typeof(JsonStructure.JEquipment[])) as JsonStructure.JEquipment[];
            for (int i = 0; i < jsonList.Length; i++)
            {
                ClientStructure.EquipmentItem tempItem = new ClientStructure.EquipmentItem(); //장비 갯수만큼
                tempItem.Type = (ClientEnum.ItemType)jsonList[i].Type;
                tempItem.Tier = (ClientEnum.TierType)jsonList[i].ti;
                tempItem.Grade = (ClientEnum.GradeType)jsonList[i].gd;
                tempItem.ItemTblId = jsonList[i].tbl;
                tempItem.MainOpt = new ClientStructure.ValMod();
                tempItem.MainOpt.Type = (ClientEnum.ModType)jsonList[i].main.t;
                tempItem.MainOpt.VarType = (ClientEnum.ValueModuleVarType)jsonList[i].main.vt;   
                tempItem.MainOpt._val = jsonList[i].main.v;


                tempItem.SubOptList = new List<ClientStructure.ValMod>();
                if (jsonList[i].sub != null)
                {
                    for (int j = 0; j < jsonList[i].sub.Count; j++)
                    {
                        ClientStructure.ValMod subOpt = new ClientStructure.ValMod();
                        subOpt.Type = (ClientEnum.ModType)jsonList[i].sub[j].t;
                        subOpt.VarType = (ClientEnum.ValueModuleVarType)jsonList[i].sub[j].vt;   
                        subOpt._val = jsonList[i].sub[j].v;
                        tempItem.SubOptList.Add(subOpt);
                    }
                }

                tempItem.SetId = jsonList[i].SetId;

                list.Add(tempItem);
            }
        }
        catch
        {
            list = new List<ClientStructure.EquipmentItem>();
        }
        
        // Each item is resolved against the item table. Only the first item per equipment slot
        // goes into EquippedItemDict, but every item's mods are summed into ItemDict by mod type,
        // e.g. two items each giving +10 of one mod give +20.
        targetUserData.Stat.ItemDict = CalculateUtil.CreateEmptyDict();
        for (int i = 0; i < list.Count; i++)
        {
            list[i].ItemTbl = SingletonLocal<TableData>.Instance.FindItem(list[i].ItemTblId);
            list[i].EquipPartsType = (ClientEnum.EquipmentType)list[i].ItemTbl.equipType;
            SingletonLocal<GameDataManager>.Instance.SetItemResourcePath(list[i]);

            if (targetUserData.EquippedItemDict.ContainsKey((ClientEnum.EquipmentType)list[i].ItemTbl.equipType) == false)
                targetUserData.EquippedItemDict.Add((ClientEnum.EquipmentType)list[i].ItemTbl.equipType, list[i]);

            foreach(var mod in list[i].ValueDict.Values)
            {
                targetUserData.Stat.ItemDict[mod.Type]._val += mod._val;
            }
        }

        targetUserData.Stat.EquippedItemList = list;

        // Set bonuses come from the full item list, grouped by CalculateUtil.CreateSetItemInfoDict
        // and summed the same way into SetItemModDict.
        targetUserData.Stat.SetItemModDict = CalculateUtil.CreateEmptyDict();
        Dictionary<int, ClientStructure.SetItemInfo> setItemInfoDict = CalculateUtil.CreateSetItemInfoDict(targetUserData.Stat.EquippedItemList);
        foreach (ClientStructure.SetItemInfo setItem in setItemInfoDict.Values)
        {
            foreach (ClientStructure.ValMod mod in setItem.ValueDict.Values)
            {
                targetUserData.Stat.SetItemModDict[mod.Type]._val += mod._val;
            }
        }

        CalculateUtil.InitBaseStat(targetUserData.Stat, true);
        // IsDetailData marks the entry as fully loaded; the write-back stores the same object
        // under its ID.
        targetUserData.IsDetailData = true;
        targetUserData.Stat.UpdateSetItemDict();
        _dest[targetUserData.UserID] = targetUserData;
    }

    /// <summary>
    /// Snapshots the old standing, applies the new one, and sends a grade log only when both
    /// rank-table lookups succeed and their ids differ; nothing is saved here.
    /// </summary>
    public void BattleResult(DbStructure.DbPvpUserInfo _result, int _ranking, int _rewardHonorPoint)
    {
        prevPlayerInfo.Ranking = PlayerInfo.Ranking;
        prevPlayerInfo.BattlePoint = PlayerInfo.BattlePoint;
        prevPlayerInfo.WinCount = PlayerInfo.WinCount;

        Table.tbl_Ranking prevTable = Client.Util.FindRankTable(prevPlayerInfo.Ranking, prevPlayerInfo.BattlePoint);

        PlayerInfo.Ranking = _ranking;
        PlayerInfo.RewardHonorPoint = _rewardHonorPoint;
        PlayerInfo.BattlePoint = _result.BattlePoint;
        PlayerInfo.WinCount = _result.WinCount;

        Table.tbl_Ranking curTable = Client.Util.FindRankTable(PlayerInfo.Ranking, PlayerInfo.BattlePoint);

        if (prevTable != null && curTable != null && prevTable.id != curTable.id)
        {
            SingletonLocal<GameManager>.Instance.SendLogPvpGrade(curTable.id);
        }
    }

    /// <summary>
    /// Returns false with no change when no tickets remain. Using a ticket from full starts the
    /// charge clock at now plus one gain interval; otherwise one interval is added to the existing
    /// full-charge time. Example: max 5, interval 600 s, two uses from full set it to now+1200 s
    /// with 3 tickets left.
    /// </summary>
    public bool UseTicket()
    {
        if (PvpData.TicketCount > 0)
        {
            if (PvpData.TicketCount == g_Arg.battleTicketMax)
                PvpData.TicketFullChargeTime = SingletonLocal<TimeManager>.Instance.Now + new TimeSpan(0, 0, g_Arg.battleTicketGainTime);
            else
                PvpData.TicketFullChargeTime += new TimeSpan(0, 0, g_Arg.battleTicketGainTime);

            PvpData.TicketCount = Mathf.Clamp(PvpData.TicketCount - 1, 0, int.MaxValue);
            SaveData();
        }
        else
            return false;

        return true;
    }

    /// <summary>
    /// Runs only while tickets are below max, at most once per second. The count is rebuilt from
    /// the time left until full charge, with gainCount being the number of tickets still missing.
    /// Example: max 5, interval 600 s and 1500 s left give ceil(2.5) = 3 missing, so 2 tickets. A
    /// past full-charge time gives zero or fewer missing, which clamps to a full stock.
    /// </summary>
    void UpdateTicketInfo()
    {
        TicketUpdateDelta += Time.unscaledDeltaTime;
        if (PvpData.TicketCount < g_Arg.battleTicketMax && TicketUpdateDelta >= 1.0f)
        {
            TicketUpdateDelta = 0;
            TimeSpan span = PvpData.TicketFullChargeTime - SingletonLocal<TimeManager>.Instance.Now;
            int gainCount = Mathf.CeilToInt((float)span.TotalSeconds / (float)g_Arg.battleTicketGainTime);
            if (PvpData.TicketCount != g_Arg.battleTicketMax - gainCount)
                PvpData.TicketCount = Mathf.Clamp(g_Arg.battleTicketMax - gainCount, 0, g_Arg.battleTicketMax);
            if (PvpData.TicketCount != g_Arg.battleTicketMax)
            {
                // The fractional part of the interval count is the time until the next ticket: 2.5
                // intervals leave 0.5 × 600 = 300 s, shown as 00:05:00.
                double count = span.TotalSeconds / (double)g_Arg.battleTicketGainTime;
                double secondRemainder = (count - (int)count) * (double)g_Arg.battleTicketGainTime;
                double hour = secondRemainder / 3600d;
                double minute = (secondRemainder % 3600d) / 60d;
                double second = secondRemainder % 60d;

                TicketRemainTimeStr = string.Format("{0:00}:{1:00}:{2:00}", Math.Floor(hour), Math.Floor(minute), Math.Floor(second));
            }
            else
            {
                TicketRemainTimeStr = "--:--:--";
            }

            SaveData();
        }
    }

    /// <summary>
    /// When IsTargetRefreshEnable is false, this shows the time left until TargetRefreshTime plus
    /// matchRefresh_time. TimeSpan.ToString yields text such as "00:04:59.1234567", and everything
    /// from the last '.' is cut off.
    /// </summary>
    void UpdateRefreshInfo()
    {
        RefreshUpdateDelta += Time.unscaledDeltaTime;
        if (RefreshUpdateDelta >= 1.0f)
        {
            if (PvpData.IsTargetRefreshEnable == false)
            {
                TimeSpan span = PvpData.TargetRefreshTime.AddSeconds(g_Arg.matchRefresh_time) - SingletonLocal<TimeManager>.Instance.Now;
                string str = span.ToString();
                RefreshTimeStr = str.Substring(0, str.LastIndexOf('.'));
            }
            else
            {
                RefreshTimeStr = string.Empty;
            }
        }
    }

   
    /// <summary>
    /// Rebuilds the local player's stats from GameDataManager. Only mods of equipped items are
    /// summed into ItemDict, and the first equipped item per slot goes into
    /// PlayerInfo.EquippedItemDict. Set bonuses come from BattleDataManager's player equipment
    /// list, not from the dictionary looped over here.
    /// </summary>
    public void UpdatePlayerStat()
    {
        playerStat = new ClientStructure.StatBase();
        playerStat.ItemDict = CalculateUtil.CreateEmptyDict();
        playerStat.SetItemModDict = CalculateUtil.CreateEmptyDict();
        playerStat.Type = ClientEnum.CharacterType.MagicSword;

        playerStat.Name = SingletonLocal<GameDataManager>.Instance.NickName;
        playerStat.Level = SingletonLocal<GameDataManager>.Instance.GetCurLevel();
        playerStat.StatLevelDict = SingletonLocal<GameDataManager>.Instance.GetCurStatLevelDict();
        playerStat.ItemDict = CalculateUtil.CreateEmptyDict();

        Dictionary<ulong, ClientStructure.EquipmentItem> dict = SingletonLocal<GameDataManager>.Instance.GetEquipmentItemDict(true);


        PlayerInfo.EquippedItemDict = new Dictionary<ClientEnum.EquipmentType, ClientStructure.EquipmentItem>();
        foreach (ClientStructure.EquipmentItem equipment in dict.Values)
        {
            if (equipment.IsEuqipped == false)
                continue;

            foreach (ClientStructure.ValMod mod in equipment.ValueDict.Values)
            {
                playerStat.ItemDict[mod.Type]._val += mod._val;
            }


            if (PlayerInfo.EquippedItemDict.ContainsKey((ClientEnum.EquipmentType)equipment.ItemTbl.equipType) == false)
                PlayerInfo.EquippedItemDict.Add((ClientEnum.EquipmentType)equipment.ItemTbl.equipType, equipment);
        }

        playerStat.SetItemModDict = CalculateUtil.CreateEmptyDict();
        playerStat.EquippedItemList = SingletonLocal<BattleDataManager>.Instance.playerStat.EquippedItemList;
        Dictionary<int, ClientStructure.SetItemInfo> setItemInfoDict = CalculateUtil.CreateSetItemInfoDict(playerStat.EquippedItemList);
        foreach (ClientStructure.SetItemInfo setItem in setItemInfoDict.Values)
        {
            foreach (ClientStructure.ValMod mod in setItem.ValueDict.Values)
            {
                playerStat.SetItemModDict[mod.Type]._val += mod._val;
            }
        }

        CalculateUtil.InitBaseStat(playerStat, true);

        PlayerInfo.Level = SingletonLocal<GameDataManager>.Instance.GetCurLevel();
        PlayerInfo.Stat = playerStat.Clone();
    }


    /// <summary>
    /// Credits cash and honor, saves the account, then clears IsReadyReward.
    /// </summary>
    public void ReceivedReward(int _cash, int _honor)
    {
        SingletonLocal<GameDataManager>.Instance.AddCash(_cash);
        SingletonLocal<GameDataManager>.Instance.AddHonorPoint(_honor);
        SingletonLocal<GameDataManager>.Instance.SaveAccountInfo();
        IsReadyReward = false;

    }
}
