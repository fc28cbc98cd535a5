/*
 * Builds PvP dummy opponents from an encrypted JSON table and uploads them to Parse. Start
 * decrypts the table into dummyDict and initialises the data managers. OnClickStart then runs a
 * coroutine that handles each table row in turn: it creates eight equipment items, sums their
 * stats into a StatBase, computes its base fight power, and saves a PvP user record followed by a
 * ranking record. Saves run one at a time, each waiting for its Parse task, and the first failed
 * save stops all remaining rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Parse;
using UnityEngine;
using UnityEngine.UI;
using JsonFx.Json;
using Client;
using System.Threading.Tasks2;
using Table;


public class CreateDummyScene : MonoBehaviour
{
    /// <summary>
    /// Must hold text produced by SafeSaveUtil.SetString over a JSON array of tbl_BattleDummy rows,
    /// because TableLoader decrypts it before parsing.
    /// </summary>
    public TextAsset dummyData;

    //Dummy Base 
    private List<DummyInfo> dummyInfoList = new List<DummyInfo>();
    /// <summary>
    /// Table rows keyed by their id; filled by TableLoader in Start and read by UploadData.
    /// </summary>
    private Dictionary<int, tbl_BattleDummy> dummyDict;

    public UnityEngine.UI.Text text;

    public class DummyInfo {
        public string UserID;
        public int CharType;
        public string Name;
        public int Level;
        public string StatLevel;
        public string ItemData;
        public double FightPower;
        public int BattlePoint;
        public int WinCount;
        public int LastRank;
        public DateTime SaveDateTime;
    }

    #region 테스트용 테이블 구조
    /// <summary>
    /// Declares only id, so the same JSON can be read a second time for row ids without knowing the
    /// row type.
    /// </summary>
    [Serializable]
    public class tbl_base
    {
        public int id { get; set; }
    }

    [Serializable]
    public class tbl_BattleDummy : tbl_base
    {
        public int rank { get; set; }
        public string name { get; set; }
        public int job_id { get; set; }
        public int level { get; set; }

        public int equip1_id { get; set; }
        public int equip1_tierGrade { get; set; }
        public int equip2_id { get; set; }
        public int equip2_tierGrade { get; set; }
        public int equip3_id { get; set; }
        public int equip3_tierGrade { get; set; }
        public int equip4_id { get; set; }
        public int equip4_tierGrade { get; set; }
        public int equip5_id { get; set; }
        public int equip5_tierGrade { get; set; }
        public int equip6_id { get; set; }
        public int equip6_tierGrade { get; set; }
        public int equip7_id { get; set; }
        public int equip7_tierGrade { get; set; }
        public int equip8_id { get; set; }
        public int equip8_tierGrade { get; set; }
    }
   
    #endregion

    /// <summary>
    /// TableLoader must run before the label reads dummyDict.Count. CreateItemData calls into
    /// GameDataManager, which is initialised here, so OnClickStart is meant for after Start has
    /// run.
    /// </summary>
    void Start() {
        TableLoader<tbl_BattleDummy>(ref dummyDict);
        SingletonLocal<TableData>.Instance.TableFileLoad();

        text.text = "DummyDict Count = " + dummyDict.Count;

        SingletonLocal<DBManager>.Instance.Init();
        SingletonLocal<GameDataManager>.Instance.Init();
  
    }

    void Update() {

    }

    public void OnClickStart() {
        StartCoroutine(UploadData());
    }

    IEnumerator UploadData() {
        dummyInfoList.Clear();
        // statDict is never filled, so every dummy is saved with the JSON of an empty dictionary
        // as its StatLevel.
        Dictionary<int, int> statDict = new Dictionary<int, int>();

        foreach (tbl_BattleDummy iter in dummyDict.Values)
        {
            ClientStructure.StatBase stat = new ClientStructure.StatBase();
            // Every dummy is a MagicSword with str as its main stat; the row's job_id is not read
            // here.
            stat.Type = ClientEnum.CharacterType.MagicSword;
            stat.Level = iter.level;
            stat.MainStatType = ClientEnum.ModType.str;

            stat.StatLevelDict = new Dictionary<int, int>();
            stat.ItemDict = new Dictionary<ClientEnum.ModType, ClientStructure.ValMod>();
            stat.SetItemModDict = new Dictionary<ClientEnum.ModType, ClientStructure.ValMod>();

            // Item stats are put into stat.ItemDict before InitBaseStat runs, so the
            // FightPowerBase read below includes equipment.
            string itemStr = CreateItemList(iter, stat);
            CalculateUtil.InitBaseStat(stat);
            // Yielding 0 waits one frame per row, which spreads the work over frames.
            yield return 0;

            // LastRank is -1 here, but the PvP record below takes its LastRank from the row's rank
            // instead.
            DummyInfo info = new DummyInfo
            {
                UserID = "Dummy" + iter.id,
                CharType = (int)ClientEnum.CharacterType.MagicSword,
                Name = iter.name,
                Level = iter.level,
                StatLevel = JsonWriter.Serialize(statDict),
                ItemData = itemStr,
                BattlePoint = 0,
                FightPower = stat.FightPowerBase,
                SaveDateTime = DateTime.Now,
                WinCount = 0,
                LastRank = -1,
            };

            Debug.Log("Dummy FightPowerBase = " + info.FightPower.ToString());

            // PvP 정보 저장 ======================================================================
            DbStructure.DbPvpUserInfo pvpInfo = new DbStructure.DbPvpUserInfo {
                UserID = info.UserID,
                CharType = info.CharType,
                Name= info.Name,
                Level = info.Level,
                StatLevel = info.StatLevel,
                ItemData = info.ItemData,
                BattlePoint = 0,
                FightPower = info.FightPower,
                SaveDateTime = info.SaveDateTime,
                WinCount = 0,
                LastRank = iter.rank,
            };

            // Anyone may read the record, and only the current user, as the ACL owner, keeps write
            // access.
            ParseACL acl = new ParseACL(ParseUser.CurrentUser);
            acl.PublicReadAccess = true;
            acl.PublicWriteAccess = false;
            pvpInfo.ACL = acl;

            Task save = pvpInfo.SaveAsync();
            yield return StartCoroutine(Waiting(save));
            // A failed save ends the whole coroutine. Rows already uploaded stay saved, and no
            // ranking record is written for this row.
            if(IsSuccess(save) == false) yield break;

            // Written only after its PvP record saved, and linked to it by the same UserID, which
            // is "Dummy" plus the row id; row 7 gives "Dummy7".
            DbStructure.DbRanking ranking = new DbStructure.DbRanking();
            ranking.UserID = info.UserID;
            ranking.Rank = iter.rank;
           
            Task rankSave = ranking.SaveAsync();
            yield return StartCoroutine(Waiting(rankSave));
            if(IsSuccess(rankSave) == false) yield break;

            Debug.Log("CreateDummy Complete - " + info.FightPower.ToString());

        }
        Debug.Log("CreateDummy All Complete !!!!!");

        yield return 0;
    }

    public void CreateUserInfo() {

    }


    #region 임시 더미데이터
    /// <summary>
    /// Creates one item for each of the row's eight equip slots. It then rebuilds _stat.ItemDict
    /// from an empty dictionary and adds each item's values to the entry of the same ModType.
    /// Example: two items with str values 10 and 5 raise ItemDict[str]._val by 15. Every type must
    /// already be a key of the dictionary from CreateEmptyDict, or the indexer throws. Returns the
    /// items as JSON.
    /// </summary>
    public string CreateItemList(tbl_BattleDummy _tbl, ClientStructure.StatBase _stat)
    {
        List<ClientStructure.EquipmentItem> tempList = new List<ClientStructure.EquipmentItem>();

        tempList.Add(CreateItemData(_tbl.equip1_id, _tbl.level, (ClientEnum.TierType)_tbl.equip1_tierGrade, _stat));
        tempList.Add(CreateItemData(_tbl.equip2_id, _tbl.level, (ClientEnum.TierType)_tbl.equip2_tierGrade, _stat));
        tempList.Add(CreateItemData(_tbl.equip3_id, _tbl.level, (ClientEnum.TierType)_tbl.equip3_tierGrade, _stat));
        tempList.Add(CreateItemData(_tbl.equip4_id, _tbl.level, (ClientEnum.TierType)_tbl.equip4_tierGrade, _stat));
        tempList.Add(CreateItemData(_tbl.equip5_id, _tbl.level, (ClientEnum.TierType)_tbl.equip5_tierGrade, _stat));
        tempList.Add(CreateItemData(_tbl.equip6_id, _tbl.level, (ClientEnum.TierType)_tbl.equip6_tierGrade, _stat));
        tempList.Add(CreateItemData(_tbl.equip7_id, _tbl.level, (ClientEnum.TierType)_tbl.equip7_tierGrade, _stat));
        tempList.Add(CreateItemData(_tbl.equip8_id, _tbl.level, (ClientEnum.TierType)_tbl.equip8_tierGrade, _stat));
            
        Dictionary<ClientEnum.ModType, ClientStructure.ValMod> equipped = new Dictionary<ClientEnum.ModType, ClientStructure.ValMod>();
        _stat.ItemDict = CalculateUtil.CreateEmptyDict();

        for (int i = 0; i < tempList.Count; i++)
        {
            foreach (ClientStructure.ValMod addMod in tempList[i].ValueDict.Values)
            {
                _stat.ItemDict[addMod.Type]._val += addMod._val;
            }
        }
        
        return GetEquippedItemDataJson(tempList);
    }

    /// <summary>
    /// The naming-grade rates are built in code instead of loaded, so every dummy item is created
    /// with the same rates; only the table id, the tier and the shared stat differ between calls.
    /// </summary>
    public ClientStructure.EquipmentItem CreateItemData(int _id, int _lv, ClientEnum.TierType tier, ClientStructure.StatBase _stat)
    {
        tbl_ItemNamingGrade tbl = new tbl_ItemNamingGrade();
        tbl.enchantNamingGrade1_rate = 1.0f;
        tbl.enchantNamingGrade2_rate = 0.0f;
        tbl.enchantNamingGrade3_rate = 0.0f;
        tbl.enchantNamingGrade4_rate = 0.0f;
        tbl.enchantNamingGrade5_rate = 0.0f;
        tbl.mainOption_plusRatio = 1.0f;
        tbl.mainOption_rateRatio = 0.0f;
        tbl.randomOption_plusRatio = 1.0f;
        tbl.randomOption_rateRatio = 1.0f;

        ClientStructure.EquipmentItem newItem = SingletonLocal<GameDataManager>.Instance.CreateNewEquipItem(_id, _stat, tbl, ClientEnum.GradeType.None, 1, false, tier, false);
        return newItem;
    }

   
    /// <summary>
    /// Maps each item to a compact JEquipment, keeping type, tier, grade, table id, set id, main
    /// option and sub options in list order, and serializes the list. The items are copied to a new
    /// list first, so the caller's list is not changed here.
    /// </summary>
    public string GetEquippedItemDataJson(List<ClientStructure.EquipmentItem> _itemList)
    {
        List<ClientStructure.EquipmentItem> tempList = new List<ClientStructure.EquipmentItem>();
        List<JsonStructure.JEquipment> jEquip = new List<JsonStructure.JEquipment>();

        for (int i = 0; i < _itemList.Count; i++) tempList.Add(_itemList[i]);

        for (int i = 0; i < tempList.Count; i++)
        {
            JsonStructure.JEquipment eq = new JsonStructure.JEquipment();
            eq.Type = ((int)tempList[i].Type);
            eq.ti = ((int)tempList[i].Tier);
            eq.gd = ((int)tempList[i].Grade);
            eq.tbl = tempList[i].ItemTblId;
            eq.SetId = tempList[i].SetId;

            // eq.main and eq.sub are written into directly, so JEquipment must create them itself.
            eq.main.t = (int)tempList[i].MainOpt.Type;
            eq.main.vt = (int)tempList[i].MainOpt.VarType;
            eq.main.v = tempList[i].MainOpt._val;

            for (int j = 0; j < tempList[i].SubOptList.Count; j++)
            {
                JsonStructure.JValMod jVal = new JsonStructure.JValMod();
                jVal.t = (int)tempList[i].SubOptList[j].Type;
                jVal.vt = (int)tempList[i].SubOptList[j].VarType;
                jVal.v = tempList[i].SubOptList[j]._val;
                eq.sub.Add(jVal);
            }
            jEquip.Add(eq);
        }

        return JsonWriter.Serialize(jEquip);
    }
    #endregion

    /// <summary>
    /// Decrypts dummyData once and parses it twice: as T[] for the rows and as tbl_base[] for their
    /// ids, because T has no constraint that exposes id. Entries are paired by array index, so both
    /// parses must see the same element order. A duplicate id makes Dictionary.Add throw, and the
    /// dictionary passed in is replaced, not merged.
    /// </summary>
    public void TableLoader<T>(ref Dictionary<int, T> _dict)
    {
        string tableName = typeof(T).Name;
        List<T> tempTbl = new List<T>();
        
        string dec = SafeSaveUtil.GetString(dummyData.text);

        T[] arr = JsonReader.Deserialize<T[]>(dec);
        tbl_base[] base_arr = JsonReader.Deserialize<tbl_base[]>(dec);
        _dict = new Dictionary<int, T>();

        for (int i = 0; i < arr.Length; i++)
        {
            _dict.Add(base_arr[i].id, arr[i]);
        }
    }

    
    /// <summary>
    /// Polls once per frame until the task completes, whatever its outcome; callers check the
    /// result afterwards with IsSuccess.
    /// </summary>
    private IEnumerator Waiting(Task _t)
    {
        float startTime = Time.realtimeSinceStartup;
        while (_t.IsCompleted == false)
        {
            yield return 0;
        }
        float elapsedTime = Time.realtimeSinceStartup - startTime;

        if (_t.IsFaulted || _t.IsCanceled)
        {
            if (_t.Exception != null && _t.Exception.InnerExceptions != null)
            {
                foreach (Exception iter in _t.Exception.InnerExceptions)
                {

                }
            }
        }
    }

    /// <summary>
    /// Canceled and faulted both count as failure; only a task that completed normally is a
    /// success.
    /// </summary>
    private bool IsSuccess(Task _t)
    {
        if (_t.IsFaulted || _t.IsCanceled) return false;
        else return true;
    }
}
