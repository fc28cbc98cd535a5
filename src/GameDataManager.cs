/*
 * Keeps the player's saved game state in one singleton that survives scene loads: account values,
 * stat levels, consumable and equipment inventories, achievement, death-count, story and option
 * data, and in-memory new-item alerts. Init loads each block from PlayerPrefs through
 * Client.PlayerPref and then enables Update, which every 600 unscaled seconds sends the blocks to
 * DBManager for social users. Many mutators change accountInfo or the item dictionaries and then
 * call the matching Save method, so the stored copy follows the change. New equipment comes from
 * table data: naming grade, tier, main option, random options and set id are rolled through the
 * weighted random helpers at the end of the class. Most members read accountInfo directly, so they
 * need Init or SetAccountInfo to have run first.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;

/* class Description

    GameData를 관리하는 Manager

*/
// class 선언부 ---------------------------------------------------------------------------------------
public class GameDataManager : SingletonLocal<GameDataManager> {
    #region [[ Field ]]  ---------------------------------------------------------------------------------------

    #region [[ public ]]
    public System.Random rnd;
    public List<ulong> serialNoList;
    /// <summary>
    /// Filled by LoadOption from the "OptionData" pref and written back only by SaveOption.
    /// </summary>
    public ClientStructure.OptionInfo optionInfo;
    #endregion [[ public ]]
    #region [[ static public ]]
    #endregion [[ static public ]]
    #region [[ private ]]
    // 유저 정보(Table.AccountInfo)
    private ClientStructure.AccountInfo accountInfo;
    // 스텟 정보 (key = statID, value = statLevel)
    private Dictionary<int, int> statLevelDict = new Dictionary<int, int>();
    // 소비아이템(key = serial, value = Table.ItemInfo)
    Dictionary<ulong, ClientStructure.ItemInfoBase> ItemDict = new Dictionary<ulong, ClientStructure.ItemInfoBase>();
    // 장비아이템(key = serial, Table.ItemInfo)
    Dictionary<ulong, ClientStructure.EquipmentItem> EquipmentItemDict = new Dictionary<ulong, ClientStructure.EquipmentItem>();
    // 업적(key = achieveId, Table.AchieveInfo)
    private ClientStructure.AchieveData achieveData;
    // 죽은 횟수 정보
    public ClientStructure.DeadCountInfo deadCountInfo = new ClientStructure.DeadCountInfo();
    // 스토리 정보
    public Dictionary<int, ClientStructure.StoryInfo> storyDict = new Dictionary<int, ClientStructure.StoryInfo>();

    // 현재 장착중인 장비 장비 타입별 Item정보
    Dictionary<ClientEnum.EquipmentType, ulong> CurEquipmentItemDict = new Dictionary<ClientEnum.EquipmentType, ulong>();

    // 신규 알림
    private Dictionary<ClientEnum.NewAlarmType, List<ClientStructure.NewAlarmInfo>> newAlramDict = new Dictionary<ClientEnum.NewAlarmType, List<ClientStructure.NewAlarmInfo>>();

    // 캐릭터 정보
    private ClientEnum.CharacterType curCharacterType = ClientEnum.CharacterType.MagicSword;
    
    public int GamebleBoxCountMax = 0;
    #endregion [[ private ]]

    #endregion [[ Field ]]

    #region [[ Property ]] ---------------------------------------------------------------------------------------

    #region [[ public ]]
    /// <summary>
    /// Stored in PlayerPrefs under "DataDirty" as 1 or 0 rather than in a field, so the flag
    /// survives a restart; a missing key reads as 1, which means dirty.
    /// </summary>
    public bool isDirtyInfo {
        get {
            int dirty = PlayerPrefs.GetInt("DataDirty", 1);
            return dirty==0?false:true;
        }
        set {
            PlayerPrefs.SetInt("DataDirty", value?1:0);
        }
    }
    #endregion [[ public ]]

    #endregion [[ Property ]]

    #region [[ Method ]] ---------------------------------------------------------------------------------------
    #region [[ static public ]]
    #endregion [[ static public ]]
    #region [[ public ]]
    /// <summary>
    /// DontDestroyOnLoad keeps this manager and the data it has loaded alive across scene loads.
    /// </summary>
    void Start() {
        DontDestroyOnLoad(this);
    }

    public void Init() {
        // StartCoroutine runs RandomTick up to its first yield at once, so Rand is set before
        // anything here can reach LongRandom through the item rolls.
        StartCoroutine(RandomTick());

        LoadOption();

        // accountInfo is loaded before the other blocks; most getters and the Add methods read it
        // without a null check.
        LoadAccountInfo();
        LoadStatLevel();
        LoadAchieve();
        LoadItemData();
        LoadDeadCount();
        LoadStory();
        // Set last, so Update does not start the upload timer until every block is loaded.
        isInit = true;
    }

    /// <summary>
    /// Seconds of unscaled time since the last upload; Update and SaveAccountInfoUpload reset it.
    /// </summary>
    float saveDelta = 0f;

    /// <summary>
    /// Gates Update until Init has finished.
    /// </summary>
    bool isInit = false;

    public void Update() {
        if (isInit == false) {
            return;
        }

        // Unscaled time keeps the timer running while Time.timeScale is 0.
        saveDelta += Time.unscaledDeltaTime;

        // Past 600 seconds, social users get a full upload. The timer resets for non-social users
        // too; otherwise the condition would stay true on every later frame.
        if (saveDelta > 600f) {
            if (IsSocialUser) {
                SaveAccountInfoUpload(null);
            }

            saveDelta = 0f;
        }    
    }
    /// <summary>
    /// Keeps _info.Clone() rather than the caller's object and writes it to prefs at once.
    /// </summary>
    public void SetAccountInfo(ClientStructure.AccountInfo _info) {
        accountInfo = _info.Clone();
        SaveAccountInfo();
    }

    /// <summary>
    /// Replaces the whole consumable inventory with clones of the given entries. ItemTbl is looked
    /// up from ItemTblId only where a clone lacks it, so code that reads ItemTbl.id, such as
    /// CreateNewConsumeItem and UseItem, has a row to read.
    /// </summary>
    public void SetItemInfo(Dictionary<ulong, ClientStructure.ItemInfoBase> _item) {
        // A new dictionary, so consumables missing from _item are dropped, not merged.
        ItemDict = new Dictionary<ulong, ClientStructure.ItemInfoBase>();

        foreach (var item in _item) {
            ItemDict.Add(item.Key, item.Value.Clone());
        }

        foreach (var item in ItemDict.Values) {
            if (item.ItemTbl == null) {
                item.ItemTbl = TableData.Instance.FindItem(item.ItemTblId);
            }
        }
        SaveConsumeItemData();
    }

    /// <summary>
    /// Same replace-and-clone as SetItemInfo. Here every equipment entry gets its table row,
    /// EquipPartsType and sprite paths rebuilt, so every ItemTblId in _item must exist in
    /// TableData.
    /// </summary>
    public void SetEquipInfo(Dictionary<ulong, ClientStructure.EquipmentItem> _item) {
        EquipmentItemDict = new Dictionary<ulong, ClientStructure.EquipmentItem>();

        foreach (var item in _item) {
            EquipmentItemDict.Add(item.Key, item.Value.Clone());
        }

        foreach (var item in EquipmentItemDict.Values) {
            item.ItemTbl = TableData.Instance.FindItem(item.ItemTblId);
            item.EquipPartsType = (ClientEnum.EquipmentType)item.ItemTbl.equipType;
            SetItemResourcePath(item);
        }
        SaveEquipItemData();
    }

    /// <summary>
    /// Copies LastTime and both dictionaries entry by entry into a new AchieveData, so the manager
    /// does not share the caller's containers, then saves.
    /// </summary>
    public void SetAchieveInfo(ClientStructure.AchieveData _data) {
        achieveData = new ClientStructure.AchieveData(); 
        achieveData.LastTime = _data.LastTime;
        foreach(var item in _data.DailyDict) {
            achieveData.DailyDict.Add(item.Key, item.Value);
        }
        foreach (var item in _data.MissionDict) {
            achieveData.MissionDict.Add(item.Key, item.Value);
        }
        SaveAchieve();
    }

    /// <summary>
    /// Copies entry by entry into a new dictionary, as SetAchieveInfo does, then saves.
    /// </summary>
    public void SetStatLevel(Dictionary<int, int> _statLevel) {
        statLevelDict = new Dictionary<int, int>();
        foreach (var item in _statLevel) {
            statLevelDict.Add(item.Key, item.Value);
        }
        SaveStatLevel();
    }

    public void LoadOption() {
        // When LoadClassPref returns null, a new OptionInfo is made with music and sound on.
        optionInfo = Client.PlayerPref.LoadClassPref<ClientStructure.OptionInfo>("OptionData");
        if (optionInfo == null) {
            optionInfo = new ClientStructure.OptionInfo();
            optionInfo.IsMusic = true;
            optionInfo.IsSound = true;
        }
    }

    public void SaveOption() {
        // Only this method stores optionInfo; callers must call it after changing options.
        Client.PlayerPref.SaveClassPref("OptionData", optionInfo);
    }

    #region [[ Property ]]

    /// <summary>
    /// This setter and the pass-through setters below change accountInfo only in memory; a later
    /// SaveAccountInfo or the periodic upload is what stores the change.
    /// </summary>
    public int HonorPoint {
        get { return accountInfo.HonorPoint; }
        set { accountInfo.HonorPoint = value; }
    }
    

    public string NickName {
        get { return accountInfo.NickName; }
        set { accountInfo.NickName = value; }
    }
    

    /// <summary>
    /// Raw meter value. The setter writes GPoint with no cap check, while AddGamblePoint turns a
    /// full meter into a box.
    /// </summary>
    public int GameblePoint {
        get {
            
            return accountInfo.GPoint; }
        set { accountInfo.GPoint = value; }
    }

    /// <summary>
    /// Box cap: the table default dftGambleBox plus GBoxEx from AddGamblePointMaxCount. For
    /// example, a default of 3 with GBoxEx 2 gives 5.
    /// </summary>
    public int GambleBoxCountMax {
        get {
            return g_Arg.dftGambleBox + accountInfo.GBoxEx;
        }
    }

    public int FailedBossChapterID {
        get {
            return accountInfo.FailedBossChapterID;
        }
        set {
            accountInfo.FailedBossChapterID = value;
        }
    }
    

    public string HonPoint {
        get { return accountInfo.HonPoint; }
        set { accountInfo.HonPoint = value; }
    }
    

    public string FbID {
        get { return accountInfo.FbID; }
        set { accountInfo.FbID = value; }
    }
    

    public string GpID {
        get { return accountInfo.GpID; }
        set { accountInfo.GpID = value; }
    }

    /// <summary>
    /// True when either FbID or GpID is non-empty. Update uses it to decide whether the periodic
    /// server upload runs.
    /// </summary>
    public bool IsSocialUser {
        get {
            if (string.IsNullOrEmpty(accountInfo.FbID) == false) {
                return true;
            }
            if (string.IsNullOrEmpty(accountInfo.GpID) == false) {
                return true;
            }

            return false;
        }
    }

    public bool IsFacebookLike {
        get { return accountInfo.IsFbLike; }
        set { accountInfo.IsFbLike = value; }
    }

    public bool IsKakaoStory {
        get { return accountInfo.IsKStory; }
        set { accountInfo.IsKStory = value; }
    }

    public bool IsKakaoPlus {
        get { return accountInfo.IsKPlus; }
        set { accountInfo.IsKPlus = value; }
    }

    public int DeadCount
    {
        // Changes deadCountInfo only in memory; SaveDeadCount stores it.
        get { return deadCountInfo.DeadCount; }
        set { deadCountInfo.DeadCount = value; }
    }

    #endregion [[ Property ]]

    public ClientStructure.AccountInfo GetAccountInfo() {
        // Returns the live object, not a copy, so changes made through it skip the clamps in
        // AddGold and AddCash.
        return accountInfo;
    }

    public ClientStructure.AchieveData GetAchieveData() {
        return achieveData;
    }

    // 골드 수정
    public void AddGold(int _gold) {
        // A negative amount spends. The result is clamped to 0..g_Arg.maxGold, so overspending
        // stops at 0 instead of failing: Gold 100 with -150 becomes 0.
        accountInfo.Gold = Mathf.Clamp(accountInfo.Gold + _gold, 0, g_Arg.maxGold);
    }

    // 캐쉬 수정 
    public void AddCash(int _cash) {
        // Clamped at 0 from below. LevelUpStat and AddInventoryMaxCount check the balance first,
        // because this method floors the value rather than refusing the spend.
        accountInfo.Cash = Mathf.Clamp(accountInfo.Cash + _cash, 0, int.MaxValue);
    }

    // 명예 수정
    public void AddHonorPoint(int _honor) {
        // No clamp, unlike gold and cash.
        accountInfo.HonorPoint += _honor;
    }

    // 경험치 수정
    public void AddExp(long _exp) {
        // No level-up logic here; the level changes only through AddLevel.
        accountInfo.Exp += _exp;
    }

    // 캐릭터 레벨 수정
    public void AddLevel(int _add) {
        // The level is capped at maxHeroLv. The achievement hook, level-up log and dirty flag
        // below still run when the cap leaves the level unchanged.
        accountInfo.Level += _add;
        if(accountInfo.Level > g_Arg.maxHeroLv) {
            accountInfo.Level = g_Arg.maxHeroLv;
        }

        SingletonLocal<AchieveDataManager>.Instance.AddPlayerLevel();
        GameManager.Instance.SendLogLevelUp(accountInfo.Level);
        // Only the PlayerPrefs dirty flag is set; accountInfo itself is not saved here.
        isDirtyInfo = true;
    }

    // 겜블 포인트 수정
    public void AddGamblePoint(int _point) {
        // Points are ignored once GBoxCount has reached the cap (dftGambleBox + GBoxEx), so the
        // meter does not fill while every box slot is held.
        if (accountInfo.GBoxCount >= g_Arg.dftGambleBox + accountInfo.GBoxEx) {
            return;
        }

        accountInfo.GPoint += _point;
        // A full meter resets to 0 and does not carry the remainder. With maxGamblePoint 100,
        // GPoint 90 plus 30 becomes 0 and one box is added; the clamp keeps GBoxCount within the
        // cap.
        if(accountInfo.GPoint >= g_Arg.maxGamblePoint) {
            accountInfo.GPoint = 0;
            accountInfo.GBoxCount = Mathf.Clamp(accountInfo.GBoxCount + 1, 0, g_Arg.dftGambleBox + accountInfo.GBoxEx);
            
            // The tutorial hook runs only when a TutorialDataManager instance exists.
            if(TutorialDataManager.Instance != null) {
                TutorialDataManager.Instance.GamblePoint();
            }
        }
    }

    // 겜블 박스 MAX수 수정
    public void AddGamblePointMaxCount(int _addCount) {
        // Raises the box cap read by GambleBoxCountMax and AddGamblePoint; no upper limit applies
        // here.
        accountInfo.GBoxEx += _addCount;
    }

    // 인벤토리 최대치 수정
    public ClientEnum.ErrorMessage AddInventoryMaxCount() {
        // Each extension costs more than the last: price = (InvenEx + 1) * invenBuyCostRate. With
        // a rate of 100, the first extension costs 100 and the third costs 300.
        int cash = (accountInfo.InvenEx + 1) * g_Arg.invenBuyCostRate;
        // The cash check runs before the limit check, so a player at the limit without enough cash
        // gets NotEnoughCash.
        if (GetCurCash() < cash) {
            return ClientEnum.ErrorMessage.NotEnoughCash;
        }
        if(accountInfo.InvenEx >= g_Arg.invenExtendLimit) {
            return ClientEnum.ErrorMessage.InvenExtendLimit;
        }
        // Cash and InvenEx change in memory only; nothing is saved in this method.
        AddCash(-cash);
        accountInfo.InvenEx = Mathf.Clamp(accountInfo.InvenEx + 1, 0, g_Arg.invenExtendLimit);

        return ClientEnum.ErrorMessage.None;
    }

    public ClientEnum.CharacterType GetCurrentCharacterType() {
        return curCharacterType;
    }

    /// <summary>
    /// 현재 골드
    /// </summary>
    /// <returns></returns>
    public int GetCurGold() {
        return accountInfo.Gold;
    }

    /// <summary>
    /// 현재 캐쉬
    /// </summary>
    /// <returns></returns>
    public int GetCurCash() {
        return accountInfo.Cash;
    }

    /// <summary>
    /// 현재 레벨
    /// </summary>
    /// <returns></returns>
    public int GetCurLevel() {
        return accountInfo.Level;
    }

    /// <summary>
    /// 현재 경험치
    /// </summary>
    /// <returns></returns>
    public long GetCurExp() {
        return accountInfo.Exp;
    }

    /// <summary>
    /// 겜블러박스 카운트 
    /// </summary>
    /// <returns></returns>
    public int GetGambleBoxCount() {
        return accountInfo.GBoxCount;
    }

    /// <summary>
    /// 현재 인벤토리 총 장비 아이템 카운트
    /// </summary>
    /// <returns></returns>
    public int GetCurInvenCount() {
        // Counts equipment only; consumables in ItemDict take no inventory slots.
        return EquipmentItemDict.Count;
    }

    /// <summary>
    /// 인벤토리 확장 카운트
    /// </summary>
    /// <returns></returns>
    public int GetInvenExtendCount() {
        return accountInfo.InvenEx;
    }

    /// <summary>
    /// 스킬 쿨타임 정보
    /// </summary>
    /// <returns></returns>
    public Dictionary<int, DateTime> GetSkillCoolTimeDict() {
        // Live dictionary; SetSkillCoolTime is the path that also saves it.
        return accountInfo.SkillCoolTimeDict;
    }

    /// <summary>
    /// 보유할 수 있는 장비아이템 최대 갯수
    /// </summary>
    /// <returns></returns>
    public int GetMaxInvenCount() {
        // 기본슬롯 + (확장가능한 슬롯 * extendRate) + 인벤토리 추가 수
        return g_Arg.invenExtendRate * accountInfo.InvenEx + accountInfo.InvenExCount + g_Arg.invenBasicSlot;
    }

    /// <summary>
    /// Uses &gt;=, so the inventory needs more than _addCount free slots. With a max of 30, 28
    /// items plus 2 equals 30 and fails; 27 items passes.
    /// </summary>
    public bool GetInventoryCountCheck(int _addCount = 2) {

        // 한 게임에서 최대로 받을 수 있는 장비는 2개 이기 때문에 Meg 1개자리 여유가 있는지 체크한다.
        if (GetCurInvenCount() + _addCount >= GetMaxInvenCount()) {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 스텟 레벨 dictionary
    /// </summary>
    /// <returns></returns>
    public Dictionary<int, int> GetCurStatLevelDict() {
        // Returns the live dictionary; LevelUpStat changes levels through this getter.
        return statLevelDict;
    }

    /// <summary>
    /// sn dict를 만들기 위한 소비템 key, 장비템 key 포함 리스트
    /// </summary>
    /// <returns></returns>
    public List<ulong> GetCurrentSerialNoList() {
        // Returns a new list each call, consumable keys first and equipment keys after. Every new
        // serial in this class is made against this list, so the serial generator sees the serials
        // of both inventories.
        List<ulong> retList = new List<ulong>();
        if (ItemDict != null) {
            retList.AddRange(ItemDict.Keys.ToList<ulong>());
        }
        if (EquipmentItemDict != null) {
            retList.AddRange(EquipmentItemDict.Keys.ToList<ulong>());
        }
        return retList;
    }
    
    /// <summary>
    /// 마지막으로 클리어한 챕터 ID
    /// </summary>
    /// <returns></returns>
    public int GetLastClearChapterID() {
        return accountInfo.LastClearChapter;
    }
    
    /// <summary>
    /// 최근에 플레이한 챕터 ID
    /// </summary>
    /// <returns></returns>
    public int GetPlayChapterId() {
        if (accountInfo.LastPlayChapter != 0) {
            return accountInfo.LastPlayChapter;
        }
        return 1; // 없으면 기본 챕터 1
    }

    public int GetPlayStageIndex() {
        // A stage index of 0 is treated as unset, as GetPlayChapterId treats chapter 0.
        if(accountInfo.LastPlayStageIndex != 0) {
            return accountInfo.LastPlayStageIndex;
        }

        return 1;
    }
    
    public void SetExp(long _exp) {
        // Overwrites the value, unlike AddExp, and does not save.
        accountInfo.Exp = _exp;
    }

    public bool SetLastClearChapter(int _id) {
        
        bool first = false;
        // Only raises the stored value, and returns true when _id beats the previous best.
        // Replaying chapter 3 after clearing 5 returns false and keeps 5.
        if(accountInfo.LastClearChapter < _id) {
            first = true;
            accountInfo.LastClearChapter = _id;
        }

        return first;
    }

    /// <summary>
    /// 마지막으로 플레이한 차수 ID
    /// </summary>
    /// <returns></returns>
    public void SetLastPlayChapter(int _id) {
        // Not saved here, unlike SetPlayStageIndex below.
        accountInfo.LastPlayChapter = _id;
    }

    public void SetPlayStageIndex(int _index) {
        accountInfo.LastPlayStageIndex = _index;
        SaveAccountInfo();
    }

    /// <summary>
    /// 스킬 쿨타임 세팅 
    /// </summary>
    /// <param name="_id"></param>
    /// <param name="_time"></param>
    public void SetSkillCoolTime(int _id, DateTime _time) {
        // The placeholder entry added here is overwritten by the assignment just below.
        if (accountInfo.SkillCoolTimeDict.ContainsKey(_id) == false) {
            accountInfo.SkillCoolTimeDict.Add(_id, new DateTime());
        }

        accountInfo.SkillCoolTimeDict[_id] = _time;
        SaveAccountInfo();
    }

    /// <summary>
    /// 상점 보상 수령
    /// </summary>
    /// <param name="_list"></param>
    public List<ClientStructure.ShopResultInfo> ApplyShopReward(List<ClientStructure.ShopRewardItemInfo> _list) {


        // Any failed item entry makes the method return an empty list and skip every save. Rewards
        // applied earlier in the loop stay in memory.
        bool isFail = false;

        List<ClientStructure.ShopResultInfo> retList = new List<ClientStructure.ShopResultInfo>();
        // Each reward gives one ShopResultInfo that echoes its type, count, shop id and bonus
        // flag; SerialNo is filled only for item rewards.
        for (int i = 0; i < _list.Count; i++) {


            // 상점 보상 수령하지 못하는 케이스

            ClientStructure.ShopResultInfo resultInfo = new ClientStructure.ShopResultInfo();
            resultInfo.Type = _list[i].Type;
            resultInfo.Count = _list[i].Count;
            resultInfo.ShopID = _list[i].ShopID;
            resultInfo.IsBonus = _list[i].IsBonus;
            switch (_list[i].Type) {
                // 다이아
                case ClientEnum.ShopRewardType.Dia:
                    AddCash(_list[i].Count);
                    break;
                // 겜블 포인트 max 값 추가
                case ClientEnum.ShopRewardType.GambleBoxMaxCount:
                    AddGamblePointMaxCount(_list[i].Count);
                    break;
                // 겜블 포인트
                case ClientEnum.ShopRewardType.GamblePoint:
                    AddGamblePoint(_list[i].Count );
                    break;
                // 골드
                case ClientEnum.ShopRewardType.Gold:
                    AddGold(_list[i].Count );
                    break;
                // 명예
                case ClientEnum.ShopRewardType.Hornor:
                    AddHonorPoint(_list[i].Count );
                    break;
                // 인벤 max값 추가
                case ClientEnum.ShopRewardType.Inventory:
                    // Bought slots go to InvenExCount, which GetMaxInvenCount adds one for one.
                    // InvenEx, set by AddInventoryMaxCount, is multiplied by invenExtendRate
                    // instead.
                    accountInfo.InvenExCount = accountInfo.InvenExCount + _list[i].Count;
                    break;
                // 아이템
                case ClientEnum.ShopRewardType.Item:
                    // An item id with no table row marks the batch as failed.
                    Table.tbl_Item itemTbl = TableData.Instance.FindItem(_list[i].ItemID);

                    if(itemTbl == null) {
                        isFail = true;
                    } else if(itemTbl.itemType == (int)ClientEnum.ItemType.Consumable) {
                        ClientStructure.ItemInfoBase itemInfo = CreateNewConsumeItem(_list[i].ItemID, _list[i].Count);

                        if (itemInfo == null) {
                            isFail = true;
                        } else {
                            resultInfo.SerialNo = itemInfo.SerialID;
                        }
                    } else {
                        // The reward's Grade picks the naming-grade row and is also the forced
                        // grade, and its Tier is the forced tier. _isSave is false, so this method
                        // gives the serial and registers the item itself, with no popup.
                        Table.tbl_ItemNamingGrade namingGrade = TableData.Instance.FindItemNamingGradeForDifficulty(_list[i].Grade);
                        ClientStructure.EquipmentItem equipItem = CreateNewEquipItem(_list[i].ItemID, null, namingGrade, _list[i].Grade, 1, false, _list[i].Tier, false);
                        if (equipItem == null) {
                            isFail = true;
                        } else {
                            equipItem.SerialID = DBManager.Instance.CreateSerialNo(GetCurrentSerialNoList());
                            EquipmentItemDict.Add(equipItem.SerialID, equipItem);
                            InsertNewAlram(ClientEnum.NewAlarmType.Item, equipItem.SerialID);
                            SingletonLocal<AchieveDataManager>.Instance.AddItem(equipItem);
                            GameManager.Instance.SendLogItem(DataLogType.Item_Shop_Grade, equipItem);
                            resultInfo.SerialNo = equipItem.SerialID;
                        }
                    }
                    break;
            }

             retList.Add(resultInfo);
        }


        // On success, account, consumable and equipment data are saved together.
        if (isFail == false) {
            SaveAccountInfo();
            SaveConsumeItemData();
            SaveEquipItemData();
        } else {
            retList.Clear();
        }

        return retList;


        
    }
    /// <summary>
    /// 몬스터 드랍 아이템 처리 
    /// </summary>
    /// <param name="_stageInfo"></param>
    /// <returns></returns>
    public ClientStructure.ItemInfoBase DropItemMonster(Table.tbl_Stage _stageTbl, Table.tbl_ItemNamingGrade _itemNamingGradeTbl) {

        // Reads clones of BattleDataManager's current player and monster stats.
        ClientStructure.StatBase playerStat = BattleDataManager.Instance.playerStat.Clone();
        ClientStructure.StatBase monsterStat = BattleDataManager.Instance.monsterStat.Clone();

        // The row for this player and monster level pair gives itemDropRate, a multiplier applied
        // to both base rates below.
        Table.tbl_LevelRevisionRatio levelRevisionRatioTbl = TableData.Instance.FindLevelRevisionRatioForLevel(playerStat.Level, monsterStat.Level);
        Table.tbl_MonsterGrade monsterGradeTbl = TableData.Instance.FindMonsterGrade(monsterStat.GradeId);
        
        // 스테이지 드랍 정보로 드랍할 아이템 체크(소비 아이템 or 장비 아이템)
        float dropConsumeRate = 0;
        float dropEquipRate = 0;
        // Base drop rates come from g_Arg by monster type. Any type not listed keeps both rates at
        // 0.
        switch (monsterStat.Type) {
            case ClientEnum.CharacterType.MonsterNormal:
                dropConsumeRate = g_Arg.monsterPotionDropRateNormal;
                dropEquipRate = g_Arg.monsterEquipDropRateNormal;
                break;
            case ClientEnum.CharacterType.MonsterElite:
                dropConsumeRate = g_Arg.monsterPotionDropRateElite;
                dropEquipRate = g_Arg.monsterEquipDropRateElite;
                break;
            case ClientEnum.CharacterType.MonsterBoss:
                dropConsumeRate = g_Arg.monsterPotionDropRateBoss;
                dropEquipRate = g_Arg.monsterEquipDropRateBoss;
                break;
            case ClientEnum.CharacterType.MonsterEvent:
            case ClientEnum.CharacterType.GoldGoblin:
                dropConsumeRate = g_Arg.monsterPotionDropRateEvent;
                dropEquipRate = g_Arg.monsterEquipDropRateEvent;
                break;
        }

        // For example, a base rate of 0.2 with itemDropRate 1.5 gives 0.3. Clamp01 caps any
        // product above 1, and RandomFloat then always passes.
        float consumeRate = dropConsumeRate * levelRevisionRatioTbl.itemDropRate;
        float equipRate = dropEquipRate * levelRevisionRatioTbl.itemDropRate;
        // The two rolls are independent, so one kill can pass both.
        bool bDropConsume = RandomFloat(Mathf.Clamp01(consumeRate));
        bool bDropEquip = RandomFloat(Mathf.Clamp01(equipRate));

        ClientStructure.ItemInfoBase retItemInfo = null;
        // 1. 소비 아이템 드랍(포션)
        // 2. 장비 아이템 드랍
        if (bDropConsume) {
            // Random.Range with ints excludes its max, so +1 makes dropPotionItemId_max reachable.
            int consumeItemId = UnityEngine.Random.Range(_stageTbl.dropPotionItemId_min, _stageTbl.dropPotionItemId_max + 1);
            retItemInfo = CreateNewConsumeItem(consumeItemId);
        }   
        // When both rolls pass, the equipment item replaces the consumable as the return value;
        // the consumable has already been added and saved.
        if (bDropEquip) {
            int equipItemId = UnityEngine.Random.Range(_stageTbl.dropEquipItemId_min, _stageTbl.dropEquipItemId_max + 1);
            // Passes the live player stat, so its dropRate mod raises the tier weights, and the
            // monster grade's dropRate as _monRate. GradeType.None keeps the rolled naming grade,
            // and the default _isSave stores the item and shows the popup.
            retItemInfo = CreateNewEquipItem(equipItemId, playerStat, _itemNamingGradeTbl, ClientEnum.GradeType.None, monsterGradeTbl.dropRate);

            // Looks the item up by the serial that SaveNewEquipmentItem has just given it.
            GameManager.Instance.SendLogItem(DataLogType.Item_Monster_Grade, EquipmentItemDict[retItemInfo.SerialID]);
        }

        return retItemInfo;
    }

    public void SaveGambleData(ClientStructure.GambleInfo _info) {
        // The gamble item is kept under its own pref key, apart from the equipment inventory.
        Client.PlayerPref.SaveClassPref<ClientStructure.GambleInfo>("GambleItemData", _info);
    }

    public ClientStructure.GambleInfo LoadGambleInfo() {
        ClientStructure.GambleInfo retData = Client.PlayerPref.LoadClassPref<ClientStructure.GambleInfo>("GambleItemData");
        if (retData != null) {
            // After loading, the table row, parts type and sprite paths are rebuilt as in
            // LoadItemData, so ItemInfo must be present whenever this pref exists.
            retData.ItemInfo.ItemTbl = TableData.Instance.FindItem(retData.ItemInfo.ItemTblId);
            retData.ItemInfo.EquipPartsType = (ClientEnum.EquipmentType)retData.ItemInfo.ItemTbl.equipType;
            SetItemResourcePath(retData.ItemInfo);
        }
        return retData;
    }

    public ClientStructure.EquipmentItem DropItemGamble() {
        // With no box left, returns null and changes nothing.
        if (accountInfo.GBoxCount <= 0) {
            return null;
        }

        // The box is spent and saved before any roll or lookup below.
        accountInfo.GBoxCount--;
        SaveAccountInfo();

        // The range of item ids depends on player level; +1 makes gambleItemId_max inclusive.
        Table.tbl_GambleBoxItem gambleItemTbl = TableData.Instance.FindGambleBoxItemForPlayerLevel(GetCurLevel());
        
        int itemId = UnityEngine.Random.Range(gambleItemTbl.gambleItemId_min,gambleItemTbl.gambleItemId_max+1);

        int lastClearChapterId = GetLastClearChapterID();

        // A player with no cleared chapter is treated as having cleared chapter 1, so chapter 1's
        // difficulty picks the naming-grade row.
        if(lastClearChapterId == 0) {
            lastClearChapterId = 1;
        }

        Table.tbl_Chapter chapterTbl = TableData.Instance.FindChapter(lastClearChapterId);

        // The chapter difficulty, cast to GradeType, picks which naming-grade weights the grade
        // roll uses.
        Table.tbl_ItemNamingGrade namingGrade = TableData.Instance.FindItemNamingGradeForDifficulty((ClientEnum.GradeType)chapterTbl.difficulty); ;

        ClientStructure.StatBase stat = BattleDataManager.Instance.playerStat.Clone();

        // Tier_0 means the tier is rolled. _isSave false means the item has no serial and is not
        // in EquipmentItemDict, so the caller decides where it goes.
        return CreateNewEquipItem(itemId, stat, namingGrade, ClientEnum.GradeType.None, 1, false, ClientEnum.TierType.Tier_0, false);
    }

    public ClientStructure.EquipmentItem NextTierItemInfo(ClientStructure.EquipmentItem _dest) {
        // Builds a next-tier copy from a clone: the tier is incremented, RandomCount comes from
        // the next tier's row, sub options are emptied and IsDummy is set true. UpgradeTier clears
        // IsDummy and rolls new sub options.
        ClientStructure.EquipmentItem next = _dest.Clone();
        
        // The enum is incremented arithmetically, so the next tier must have a row in
        // FindTierGrade for optionCount to be read.
        next.Tier = _dest.Tier + 1;
        Table.tbl_ItemTierGrade nextTierGradeTbl = TableData.Instance.FindTierGrade(next.Tier);
        next.RandomCount = nextTierGradeTbl.optionCount;
        // Resetting the main value to the table base before scaling stops tier ratios from
        // compounding. A base of 10 with a combined ratio of 1.5 gives 15, whatever the old tier's
        // value was.
        next.MainOpt._val = next.ItemTbl.otpionValue;
        next.SubOptList.Clear();
        next.IsDummy = true;
        
        Table.tbl_ItemNamingGrade namingGrade = TableData.Instance.FindItemNamingGradeForDifficulty(next.Grade);

        next.MainOpt = SetTierGradeValueRatio (next.MainOpt, namingGrade, next.Tier, false);
        return next;
    }

    /// <summary>
    /// Gamble upgrade of the pending gamble item. The cost is charged and saved before the roll, so
    /// a failed try still spends it.
    /// </summary>
    public bool UpgradeTier(ClientStructure.GambleInfo _info, ClientEnum.ShopCostType _costType) {
        ClientStructure.EquipmentItem next = new ClientStructure.EquipmentItem();
        next = NextTierItemInfo(_info.ItemInfo);
        next.IsDummy = false;

        // The success rate and dia cost come from the current tier's row, not the next one.
        Table.tbl_ItemTierGrade curTierGradeTbl = TableData.Instance.FindTierGrade(_info.ItemInfo.Tier);
        
        // 확률 계산
        float rate = 0f;
        int gold = 0;
        int dia = 0;
        // 겜블 시도
        SingletonLocal<AchieveDataManager>.Instance.AddCount(ClientEnum.AchieveType.Gamble);

        // Gold costs CalculateUtil.GambleGoldCost and uses the gold rate. Dia uses the cash rate
        // and the row's cash cost. Ad charges nothing and reuses the gold rate. The floor at 0 in
        // AddGold and AddCash applies to both charges.
        switch (_costType) {
            case ClientEnum.ShopCostType.Gold:
                rate = curTierGradeTbl.gameble_goldRate;
                gold = CalculateUtil.GambleGoldCost(_info.ItemInfo);
                // 골드겜블 시도
                SingletonLocal<AchieveDataManager>.Instance.AddCount(ClientEnum.AchieveType.GambleGold);
                AddGold(-gold);
                break;
            case ClientEnum.ShopCostType.Dia:
                rate = curTierGradeTbl.gameble_cashRate;
                dia = curTierGradeTbl.gamble_cashCost;
                // 다이아겜블 시도
                SingletonLocal<AchieveDataManager>.Instance.AddCount(ClientEnum.AchieveType.GambleCash);
                GameManager.Instance.SendLogDiaGamble(dia);
                AddCash(-dia);
                break;
            case ClientEnum.ShopCostType.Ad:
                rate = curTierGradeTbl.gameble_goldRate;
                break;
        }

        SaveAccountInfo();
        SingletonLocal<GameManager>.Instance.UpdateInfo();
        // On failure, the payment option just used is disabled in _info. A failed gold try may
        // also enable the ad option, with chance gambleAdRate.
        if (RandomFloat(rate) == false) {
            if(_costType == ClientEnum.ShopCostType.Gold) {
                _info.IsGoldEnable = false;
                GameManager.Instance.SendLog(DataLogType.Try_Gamble_Gold, "0");
                if (RandomFloat(g_Arg.gambleAdRate) == true) {
                    _info.IsAdEnable = true;
                }
            }
            else if(_costType == ClientEnum.ShopCostType.Dia) {
                GameManager.Instance.SendLog(DataLogType.Try_Gamble_Dia, "0");
                _info.IsDiaEnable = false;
            }
            else if(_costType == ClientEnum.ShopCostType.Ad) {
                GameManager.Instance.SendLog(DataLogType.Try_Gamble_Ad, "0");
                _info.IsAdEnable = false;
            }

            // The failure state is saved, so the disabled options survive a restart.
            SaveGambleData(_info);
            // 겜블 실패
            SingletonLocal<AchieveDataManager>.Instance.AddCount(ClientEnum.AchieveType.GambleFail);
            return false;
        }

        if (_costType == ClientEnum.ShopCostType.Gold) {
            GameManager.Instance.SendLog(DataLogType.Try_Gamble_Gold, "1");
        }
        else if (_costType == ClientEnum.ShopCostType.Dia) {
            GameManager.Instance.SendLog(DataLogType.Try_Gamble_Dia, "1");
        }
        else if (_costType == ClientEnum.ShopCostType.Ad) {
            GameManager.Instance.SendLog(DataLogType.Try_Gamble_Ad, "1");
        }

        SingletonLocal<AchieveDataManager>.Instance.AddCount(ClientEnum.AchieveType.GambleSuccess);


        // Random options are rolled only on success, at the next tier's option count, then scaled
        // by naming grade and tier with isRandom true.
        Table.tbl_ItemTierGrade nextTierGradeTbl = TableData.Instance.FindTierGrade(next.Tier);
        next.SubOptList = CreateRandomOption(next.Tier, next.ItemTbl.itemLevel, nextTierGradeTbl.optionCount, (ClientEnum.EquipmentType)next.ItemTbl.equipType);

        Table.tbl_ItemNamingGrade namingGrade = TableData.Instance.FindItemNamingGradeForDifficulty(next.Grade);
        for (int i = 0; i < next.SubOptList.Count; i++) {
            next.SubOptList[i] = SetTierGradeValueRatio(next.SubOptList[i], namingGrade, next.Tier, true);
        }

        // An item already in a set keeps its set; otherwise it gets a new chance at one.
        if (next.SetId == 0) {
            SetSetId(ref next);
        }

        // On success, a clone of the upgraded item is stored, gold and dia tries are reopened and
        // the ad try is closed.
        _info.ItemInfo = next.Clone();
        _info.IsGoldEnable = true;
        _info.IsDiaEnable = true;
        _info.IsAdEnable = false;

        SaveGambleData(_info);
        return true;
    }

    /// <summary>
    /// Upgrades an owned item in place and saves. For a serial not in EquipmentItemDict, next stays
    /// a new EquipmentItem with no ItemTbl, so callers must pass a serial they own.
    /// </summary>
    public ClientStructure.EquipmentItem UpgradeTier(ulong _serialNo) {
        ClientStructure.EquipmentItem next = new ClientStructure.EquipmentItem();
        if(EquipmentItemDict.ContainsKey(_serialNo)) {
            next = NextTierItemInfo(EquipmentItemDict[_serialNo]);
        }
        
        next.IsDummy = false;
        Table.tbl_ItemTierGrade nextTierGradeTbl = TableData.Instance.FindTierGrade(next.Tier);
        next.SubOptList = CreateRandomOption(next.Tier, next.ItemTbl.itemLevel, nextTierGradeTbl.optionCount, (ClientEnum.EquipmentType)next.ItemTbl.equipType);

        Table.tbl_ItemNamingGrade namingGrade = TableData.Instance.FindItemNamingGradeForDifficulty(next.Grade);
        for (int i = 0; i < next.SubOptList.Count; i++) {
            next.SubOptList[i] = SetTierGradeValueRatio(next.SubOptList[i], namingGrade, next.Tier, true);
        }

        if (next.SetId == 0) {
            SetSetId(ref next);
        }

        // Replaces the dictionary entry, so references to the old object held elsewhere keep the
        // old tier.
        EquipmentItemDict[_serialNo] = next;
        GameManager.Instance.SendLogItem(DataLogType.Item_Cube_Grade, next);
        SaveEquipItemData();
        return next;
    }

    public ClientStructure.EquipmentItem ChangeOptionValue(ulong _serialNo, int _rndIndex, ClientStructure.ValMod _mod) {
        // An unknown serial or an index past the last sub option returns null and changes nothing.
        if (EquipmentItemDict.ContainsKey(_serialNo) == false) {
            return null;
        }
        if(EquipmentItemDict[_serialNo].SubOptList.Count <= _rndIndex) {
            return null;
        }

        // The slot's change counter carries over to the new option: a slot changed twice has
        // changeCount 2, and the new value gets 3.
        int changeCount = EquipmentItemDict[_serialNo].SubOptList[_rndIndex].changeCount;
        EquipmentItemDict[_serialNo].SubOptList[_rndIndex] = _mod;
        EquipmentItemDict[_serialNo].SubOptList[_rndIndex].changeCount = changeCount + 1;


        SaveEquipItemData();

        return EquipmentItemDict[_serialNo];
    }

    /// <summary>
    /// 소비 아이템 생성
    /// </summary>
    public ClientStructure.ItemInfoBase CreateNewConsumeItem (int _id, int _count = 1) {
        ClientStructure.ItemInfoBase retItem = new ClientStructure.ItemInfoBase();
        // Consumables stack: an entry with the same table id gets _count added and is returned
        // with its old serial. Only a first copy gets a new serial, Tier_1 and Normal grade. Every
        // ItemDict entry must have ItemTbl set for this comparison.
        foreach (var item in ItemDict.Values) {
            if (item.ItemTbl.id == _id) {
                item.Count += _count;
                SaveConsumeItemData();
                return item;
            }
        }
        Table.tbl_Item itemTbl = TableData.Instance.FindItem(_id);
        
        retItem.ItemTbl = itemTbl;
        retItem.Count = _count;
        retItem.Type = ClientEnum.ItemType.Consumable;
        retItem.Tier = ClientEnum.TierType.Tier_1;
        retItem.Grade = ClientEnum.GradeType.Normal;
        retItem.ItemTblId = _id;
        retItem.SerialID = DBManager.Instance.CreateSerialNo(GetCurrentSerialNoList());

        ItemDict.Add(retItem.SerialID, retItem);
        SaveConsumeItemData();
        return retItem;
    }

    /// <summary>
    /// 새로운 장비 아이템 생성
    /// </summary>
    /// <returns></returns>
    public ClientStructure.EquipmentItem CreateNewEquipItem(
        int _itemId, 
        ClientStructure.StatBase _playerStat, 
        Table.tbl_ItemNamingGrade _itemNamingGradeTbl, 
        ClientEnum.GradeType _gradeType = ClientEnum.GradeType.None, 
        int _monRate = 1,
        bool isShowMsg = true,
        ClientEnum.TierType _tier = ClientEnum.TierType.Tier_0,
        bool _isSave = true) 
    {
        ClientStructure.EquipmentItem retItem = new ClientStructure.EquipmentItem();
        // 1. tbl_item 가져오기
        Table.tbl_Item itemTbl = TableData.Instance.FindItem(_itemId);

        // A table id with no row returns null, and nothing is stored.
        if(itemTbl == null) {
            return null;
        }
            

        retItem.ItemTblId = itemTbl.id;
        retItem.ItemTbl = itemTbl;
        retItem.Type = (ClientEnum.ItemType)itemTbl.itemType;
        retItem.EquipPartsType = (ClientEnum.EquipmentType)itemTbl.equipType;

        // 2. 네이밍 등급 계산(normal~legendary)
        ClientEnum.GradeType gradeType = CalculateGradeType(_itemNamingGradeTbl);
        // The rolled grade, not a forced _gradeType, picks the naming-grade row used to scale
        // options, so a forced grade changes only the label stored in Grade.
        Table.tbl_ItemNamingGrade namingGradeTbl = TableData.Instance.FindItemNamingGradeForDifficulty(gradeType);
        // 몬스터가 주는 장비 아이템의 경우 스테이지 등급을 따른다.
        retItem.Grade = gradeType;
        if (_gradeType != ClientEnum.GradeType.None) {
            retItem.Grade = _gradeType;
        }

        /* 3. 등급별 드랍 확률
         * 1) 플레이어의 드랍 확률 ModType.dropRate 체크
         * 2) 몬스터 등급에 따른 확률 보정
         * 3) 2의 확률 만큼 각 단계에 + 쉐어 시켜주기
         */

        // 1. 플레이어의 드랍 확률 ModType.dropRate
        List<decimal> rateList = new List<decimal>();

        // [플레이어의 드랍 확률 ModType.dropRate]
        decimal playerDropRate = 0;
        // Without a stat or FinalDict, playerDropRate stays 0 and each tier weight keeps its base
        // value. With a stat, FinalDict must hold a dropRate entry.
        if (_playerStat != null && _playerStat.FinalDict != null) {
            playerDropRate = ((decimal)_playerStat.FinalDict[ClientEnum.ModType.dropRate]._val) + 1;
        }

        List<decimal> tierRateList = TableData.Instance.GetTierDropRateList();
        ClientEnum.TierType tier = ClientEnum.TierType.Tier_1;
        for (int i = 0; i < tierRateList.Count; i++) {
            
            // weight = base + base * playerDropRate * _monRate. For example, base 0.05 with a
            // dropRate mod of 0.1 (so playerDropRate 1.1) and _monRate 1 gives 0.05 + 0.055 =
            // 0.105.
            rateList.Add(tierRateList[i] + tierRateList[i] * playerDropRate * _monRate);
        }

        // [랜덤 확률 계산]
        // 1) 등급 랜덤
        int tierIndex = RandomDecimalList(rateList.ToArray()) + 1;
        // RandomDecimalList returns a 0-based index, so +1 maps it onto TierType values from
        // Tier_1 up. The weights are not normalized: any part of the draw left over after every
        // weight falls to index 0.
        tier = (ClientEnum.TierType)tierIndex;
        
        // A value other than Tier_0 replaces the rolled tier. The shop passes a fixed tier;
        // gambling passes Tier_0.
        if (_tier != ClientEnum.TierType.Tier_0) {
            tier = _tier;
        }
        retItem.Tier = tier;


        // 2. 메인 옵션 생성
        ClientStructure.ValMod mainOpt = new ClientStructure.ValMod();
        // The main option starts at the table base. SetValueModuleVarType fills VarType, which
        // decides whether the plus ratio or the rate ratio scales it.
        mainOpt.Type = (ClientEnum.ModType)itemTbl.optionType;
        mainOpt._val = itemTbl.otpionValue;
        CalculateUtil.SetValueModuleVarType(ref mainOpt);
        // 설정 값 * 등급에 따른 던체 보정 값 * 등급에 따른 메인 배수 보정ㄱ값

        // 등급에 따른 메인 옵션 배수 보정 
        retItem.MainOpt = SetTierGradeValueRatio(mainOpt, namingGradeTbl, tier, false);
        // 3-2. 랜덤 옵션 갯수 체크(최소 2~3개등급에 따라, 희귀 등급부터 3개 추가)
        Table.tbl_ItemTierGrade tierGradeTbl = TableData.Instance.FindTierGrade(tier);

        // 4. 랜덤 옵션 생성
        retItem.SubOptList = CreateRandomOption(tier, itemTbl.itemLevel, tierGradeTbl.optionCount, (ClientEnum.EquipmentType)itemTbl.equipType);

        //등급에 따른 랜덤 옵션 배수 보정
        for (int i = 0; i < retItem.SubOptList.Count; i++) {
            // Sub options use the random-option ratios of both tables (isRandom true); the main
            // option used the main-option ratios.
            retItem.SubOptList[i] = SetTierGradeValueRatio(retItem.SubOptList[i], namingGradeTbl, tier, true);
        }
        
        // Every new item gets a set roll; SetItemResourcePath then builds the icon and image paths
        // from EquipPartsType.
        SetSetId(ref retItem);
        SetItemResourcePath(ref retItem);

        // Each new item starts with g_Arg.freeEnchantCount free enchants.
        retItem.FreeEnchantRemainCount = g_Arg.freeEnchantCount;

        // With _isSave false, the returned item has no serial and is not in EquipmentItemDict.
        if (_isSave) {
            SaveNewEquipmentItem(retItem, true);
        }

        return retItem;
    }

    /// <summary>
    /// 신규 장비 아이템 저장 메소드
    /// </summary>
    /// <param name="_item"></param>
    public void SaveNewEquipmentItem(ClientStructure.EquipmentItem _item, bool _isShowMsg) {
        // The serial is generated against both inventories. If it already exists as a key, the
        // method returns without storing the item, even though SerialID has been overwritten.
        _item.SerialID = DBManager.Instance.CreateSerialNo(GetCurrentSerialNoList());
        if (EquipmentItemDict.ContainsKey(_item.SerialID)) {
            return;
        }
        EquipmentItemDict.Add(_item.SerialID, _item);
        // Adds a new-item alert keyed by serial, which CheckAlram and GetNewAlram can then report.
        InsertNewAlram(ClientEnum.NewAlarmType.Item, _item.SerialID);
        if (_isShowMsg) {
            // The popup text comes from LanguageManager, with the equipment type name as its
            // format argument.
            string message = string.Format(SingletonLocal<LanguageManager>.Instance.GetStr(692), Client.Util.GetEquipmentTypeString(_item.EquipPartsType));
            SingletonLocal<StageUIManger>.Instance.ShowTempPopup(message);
        }
        
        // The inventory is saved before the achievement hook runs.
        SaveEquipItemData();
        SingletonLocal<AchieveDataManager>.Instance.AddItem(_item);
    }

    public ClientStructure.EquipmentItem SetSerialNo(ClientStructure.EquipmentItem _item) {
        // Works like SaveNewEquipmentItem but shows no popup and does not save. It returns null
        // when the serial already exists, so the caller can tell the item was not added.
        _item.SerialID = DBManager.Instance.CreateSerialNo(GetCurrentSerialNoList());
        if (EquipmentItemDict.ContainsKey(_item.SerialID)) {
            return null;
        }
        EquipmentItemDict.Add(_item.SerialID, _item);
        InsertNewAlram(ClientEnum.NewAlarmType.Item, _item.SerialID);

        SingletonLocal<AchieveDataManager>.Instance.AddItem(_item);
        return _item;
    }

    public ClientEnum.GradeType CalculateGradeType(Table.tbl_ItemNamingGrade _itemNamingGradeTbl, bool _log = false) {

        List<decimal> rateList = new List<decimal>();

        // The five naming-grade rates become weights for RandomDecimalList. The +1 below maps
        // indices 0..4 onto GradeType values 1..5.
        rateList.Add((decimal)_itemNamingGradeTbl.enchantNamingGrade1_rate);
        rateList.Add((decimal)_itemNamingGradeTbl.enchantNamingGrade2_rate);
        rateList.Add((decimal)_itemNamingGradeTbl.enchantNamingGrade3_rate);
        rateList.Add((decimal)_itemNamingGradeTbl.enchantNamingGrade4_rate);
        rateList.Add((decimal)_itemNamingGradeTbl.enchantNamingGrade5_rate);


        // MIN, MAX 정해진 상태에서 결과를 구할 경우에는 LOOP를 이용하고 
        // 일반적인 랜덤뿜기는 한 바퀴 뺑 돌아서 체크한다.
        return (ClientEnum.GradeType)(RandomDecimalList(rateList.ToArray()) + 1);
    }

    /// <summary>
    /// 티어 등급에 따른 가치 비율 셋팅
    /// </summary>
    /// <returns></returns>
    public ClientStructure.ValMod SetTierGradeValueRatio(ClientStructure.ValMod _mod, Table.tbl_ItemNamingGrade _itemNamingGradeTbl, ClientEnum.TierType _tier, bool isRandom) {
        // Returns a new ValMod and never writes to _mod. The ratios from the naming-grade row and
        // the tier row multiply together, and a null row counts as 1. Example: a Value-type option
        // of 20 with naming plusRatio 1.2 and tier plusRatio 1.5 becomes 20 * 1.8 = 36.
        ClientStructure.ValMod retMod = new ClientStructure.ValMod();
        retMod.Type = _mod.Type;
        retMod.VarType = _mod.VarType;
        retMod._val = _mod._val;
        retMod.changeCount = _mod.changeCount;

        // 보정 값에 따라 다른 값
        float plusRatio = 1f;
        float rateRatio = 1f;
        if (_itemNamingGradeTbl != null) {
            if (isRandom) {
                plusRatio *= _itemNamingGradeTbl.randomOption_plusRatio;
                rateRatio *= _itemNamingGradeTbl.randomOption_rateRatio;
            }
            else {
                
                plusRatio *= _itemNamingGradeTbl.mainOption_plusRatio;
                rateRatio *= _itemNamingGradeTbl.mainOption_rateRatio;
            }
        }

        Table.tbl_ItemTierGrade tierGradeTbl = TableData.Instance.FindTierGrade(_tier);
        if (tierGradeTbl != null) {
            if (isRandom) {
                plusRatio *= tierGradeTbl.randomOption_plusRatio;
                rateRatio *= tierGradeTbl.randomOption_rateRatio;
            }
            else {
                plusRatio *= tierGradeTbl.mainOption_plusRatio;
                rateRatio *= tierGradeTbl.mainOption_rateRatio;
            }
        }

        // Value uses the plus ratios and Percent the rate ratios; any other VarType keeps the
        // copied value.
        if(_mod.VarType == ClientEnum.ValueModuleVarType.Value) {
            retMod._val = _mod._val * plusRatio;
        } else if(_mod.VarType == ClientEnum.ValueModuleVarType.Percent) {
            retMod._val = _mod._val * rateRatio;
        }

        return retMod;
    }

    /// <summary>
    /// 장비아이템 세트 여부 검사
    /// </summary>
    /// <param name="_item"></param>
    public void SetSetId(ref ClientStructure.EquipmentItem _item) {
        // SetId is reset to 0 (no set) first, so a failed setOptionRate roll also clears any
        // earlier set. On success, one set row is picked with equal chance.
        _item.SetId = 0;

        if (RandomFloat(g_Arg.setOptionRate) == true) {
            List<Table.tbl_SetOption> setTbl = TableData.Instance.GetSetOptionList();

            // Range(0, Count) excludes Count, so the index is always within the list while it has
            // rows; an empty list gives index 0 and the indexer throws.
            int randomSet = UnityEngine.Random.Range(0, setTbl.Count);

            Table.tbl_SetOption rndSet = setTbl[randomSet];


            _item.SetId = rndSet.id;
        }
    }

    /// <summary>
    /// EquipmentItem is a class, since its fields are assigned on foreach variables in this file.
    /// This by-value overload therefore updates the same object, and it accepts foreach variables,
    /// which cannot be passed by ref.
    /// </summary>
    public void SetItemResourcePath (ClientStructure.EquipmentItem _item) {
        SetItemResourcePath(ref _item);
    }

    public void SetItemResourcePath (ref ClientStructure.EquipmentItem _item) {

        string path = string.Empty;

        // Each equipment type maps to a sprite folder prefix. A type not listed gets an empty
        // prefix, leaving only the table image names.
        switch (_item.EquipPartsType) {
            case ClientEnum.EquipmentType.MainWeapon:
                path = "WeaponSprites/";
                break;
            case ClientEnum.EquipmentType.SubWeapon:
                path = "ArtifactualSprites/";
                break;
            case ClientEnum.EquipmentType.Helmet:
                path = "HeadSprites/";
                break;
            case ClientEnum.EquipmentType.Amor:
                path = "ArmorSprites/";
                break;
            case ClientEnum.EquipmentType.Bracelet:
                path = "BraceletSprites/";
                break;
            case ClientEnum.EquipmentType.Earring:
                path = "EarringSprites/";
                break;
            case ClientEnum.EquipmentType.Necklace:
                path = "NecklaceSprites/";
                break;
            case ClientEnum.EquipmentType.Pants:
                path = "PantsSprites/";
                break;
            case ClientEnum.EquipmentType.Ring:
                path = "RingSprites/";
                break;
            case ClientEnum.EquipmentType.Shoes:
                path = "ShoesSprites/";
                break;
        }

        // For example, Ring with itemIconImageName "r01" gives IconPath "RingSprites/r01".
        _item.IconPath = path + _item.ItemTbl.itemIconImageName;
        _item.ImagePath = path + _item.ItemTbl.itemImageName;

    }

    public List<ClientStructure.ValMod> CreateRandomOption(ClientEnum.TierType _tier, int _level, int _count, ClientEnum.EquipmentType _equipType) {
        // 1. 노말티어 일 경우 2개 UI표시하고 연출 후 노말 옵션 중 랜덤으로 2개 추가
        // 2. 레어 이상 부터 3개 UI 표시하고 연출 후 레어 옵션 추가 -> 레어 옵션은 희귀 옵션도 추가 가능
        List<ClientStructure.ValMod> retList = new List<ClientStructure.ValMod>();

        // Rolls _count options for the equipment type. Each slot picks rare or normal by the type
        // row's two weights, then an entry from that list with equal chance, then a value from the
        // level's random-option row. A missing type row returns an empty list.
        Table.tbl_EquipTypeOption equipTypeOptionTbl = TableData.Instance.FindEquipTypeOptionForEquipType(_equipType);

        if(equipTypeOptionTbl == null) {
            return retList;
        }

        for (int i = 0; i < _count; i++) {
            ClientStructure.ValMod mod = new ClientStructure.ValMod();


            // RandomFloatList returns the index of the winning weight, so 1 means the second
            // argument, the rare rate.
            int rate = RandomFloatList(equipTypeOptionTbl.normalOption_rate, equipTypeOptionTbl.rareOption_rate);
            // 1 = 레어
            ClientEnum.ModType type = ClientEnum.ModType.None;
            if(rate == 1) {
                // Range with ints excludes Length, so any list index can come up.
                int rareOptionIndex = UnityEngine.Random.Range(0, equipTypeOptionTbl.rareOption_list.Length);
                type = (ClientEnum.ModType)equipTypeOptionTbl.rareOption_list[rareOptionIndex];
            } else {
                int normalOptionIndex = UnityEngine.Random.Range(0, equipTypeOptionTbl.normalOption_list.Length);
                type = (ClientEnum.ModType)equipTypeOptionTbl.normalOption_list[normalOptionIndex];
            }


            
            mod.Type = type;

            // 옵션 타입이 정의되지 않았을 경우에는 SKIP한다.
            if(mod.Type == ClientEnum.ModType.None) {
                // A slot whose picked type is None is dropped, so the list can be shorter than
                // _count.
                continue;
            }
            CalculateUtil.SetValueModuleVarType(ref mod);
            mod._val = GetOptionValue(mod.Type, _level);
            retList.Add(mod);
        }

        return retList;
    }

    private double GetOptionValue(ClientEnum.ModType _type, int _level) {

        // Finds the property of the level's random-option row whose name equals the ModType name
        // and draws from its two-element range. A missing row, no matching property or any other
        // property type gives 0.
        Table.tbl_EquipRandomOption equipRandomModTbl = TableData.Instance.FindEquipRandomOption(_level);
        double retValue = 0;
        if(equipRandomModTbl == null) {
            return 0;
        }
        
        // Reflection ties ModType names to tbl_EquipRandomOption property names, so renaming
        // either side makes that option roll 0.
        PropertyInfo[] details = typeof(Table.tbl_EquipRandomOption).GetProperties();

        {
            for (int i = 0; i < details.Length; i++) {
                if (details[i].Name != _type.ToString()) {
                    continue;
                }
                
                if(details[i].PropertyType == typeof(int[])) {
                    int[] arrVal = (int[])details[i].GetValue(equipRandomModTbl, null);
                    try {
                        // Int ranges include the upper bound through +1. An array shorter than two
                        // elements throws inside the try and leaves retValue at 0.
                        retValue = UnityEngine.Random.Range(arrVal[0], arrVal[1] + 1);
                    }
                    catch {

                    }
                    break;
                }
                else if(details[i].PropertyType == typeof(float[])) {
                    float[] arrVal = (float[])details[i].GetValue(equipRandomModTbl, null);
                    // Float ranges use Random.Range's float form, which includes both ends.
                    retValue = UnityEngine.Random.Range(arrVal[0], arrVal[1]);
                    break;
                }
            }
        }

        return retValue;
    }

    public void TestItem() {
    }

    /// <summary>
    /// 아이템 소비
    /// </summary>
    public bool UseItem(int _itemId, int _count) {
        // Subtracts from the first consumable with the matching table id and a count of at least
        // _count. An entry can reach 0 and stays in ItemDict. If no entry has enough, returns
        // false and changes nothing.
        foreach (var item in ItemDict.Values) {
            if(item.ItemTbl.id == _itemId && item.Count >= _count) {
                item.Count -=_count;
                SaveConsumeItemData();
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 아이템 착용여부 설정
    /// </summary>
    /// <param name="_serialNo"></param>
    /// <returns>에러메시지</returns>
    public ClientEnum.ErrorMessage EquippedChange(ulong _serialNo) {

        #region [[ 예외 처리 ]]
        // The level and job checks run before the toggle, so they apply to unequipping as well as
        // equipping.
        if (EquipmentItemDict.ContainsKey(_serialNo) == false) {       
            return ClientEnum.ErrorMessage.Error; // 여기 나오면 안됨
        }
        if (EquipmentItemDict[_serialNo].ItemTbl.useLevel > GetCurLevel()) {
            return ClientEnum.ErrorMessage.EquippedLevel;
        }
        // A useJob of 0 means any character type may use the item.
        if (EquipmentItemDict[_serialNo].ItemTbl.useJob != 0 &&
            EquipmentItemDict[_serialNo].ItemTbl.useJob != (int)curCharacterType) {
            return ClientEnum.ErrorMessage.EquippedJob;
        }
        #endregion [[ 예외 처리 ]]

        // Toggles the flag: an equipped item is unequipped, an unequipped one is equipped.
        bool isEquipped = !EquipmentItemDict[_serialNo].IsEuqipped;
        EquipmentItemDict[_serialNo].IsEuqipped = isEquipped;

        // 만약 이미 착용중인 타입을 착용하려 했을 경우 착용중의 착용을 해제해주어야 한다.
        if (isEquipped == true) {
            // Only equipping, not unequipping, calls GameManager.CheckBecomeAD.
            SingletonLocal<GameManager>.Instance.CheckBecomeAD();

            // Keeps one equipped item per EquipPartsType by unequipping every other item of the
            // same type.
            foreach (var item in EquipmentItemDict.Values) {
                // 기존의 착용여부 bool을 변경해준 목적이므로 해당 아이템은 Skip한다.
                if (item.SerialID == _serialNo) {
                    continue;
                // 같은 아이템 타입에 착용여부 체크를 해제해준다.
                } else if (EquipmentItemDict[_serialNo].EquipPartsType == item.EquipPartsType) {
                    item.IsEuqipped = false;
                }
            }
        }

        // Rebuilds the type-to-serial cache and passes the equipped list to the player stat before
        // saving.
        UpdateCurrentEquippedDict();
        SaveEquipItemData();
        
        return ClientEnum.ErrorMessage.None;
    }

    /// <summary>
    /// 현재 장착 중인 아이템 업데이트
    /// Dict(key = EquipmentType, value = SerialNo)
    /// </summary>
    public List<ClientStructure.EquipmentItem> UpdateCurrentEquippedDict() {
        // Rebuilds CurEquipmentItemDict from the IsEuqipped flags. If two items of one type are
        // flagged, the first in dictionary order wins. When a player stat exists, it receives the
        // list and its UpdateSetItemDict runs.
        CurEquipmentItemDict = new Dictionary<ClientEnum.EquipmentType, ulong>();
        List<ClientStructure.EquipmentItem> retList = new List<ClientStructure.EquipmentItem>();

        // 장착 중인 장비 아이템만 체크
        foreach (ClientStructure.EquipmentItem item in EquipmentItemDict.Values) {
            if (item.IsEuqipped == false)
                continue;

            // 장비 타입이 이미 있을 경우는 건너뜀
            if (CurEquipmentItemDict.ContainsKey(item.EquipPartsType) == true)
                continue;

            CurEquipmentItemDict.Add(item.EquipPartsType, item.SerialID);
            retList.Add(item);
        }
        if (BattleDataManager.Instance.playerStat != null) {
            BattleDataManager.Instance.playerStat.EquippedItemList = retList;
            BattleDataManager.Instance.playerStat.UpdateSetItemDict();
        }

        return retList;
    }

    /// <summary>
    /// 장비 판매 
    /// </summary>
    /// <param name="_serialNo"></param>
    public uint SellItem(ulong _serialNo) {
        // Removes the item and returns its table sellCost, but adds no gold, so the caller must
        // credit it. Equipped or locked items are not checked here, unlike in SellItemList.
        if (EquipmentItemDict.ContainsKey(_serialNo) == false)
            return 0;

        uint gold = EquipmentItemDict[_serialNo].ItemTbl.sellCost;
        EquipmentItemDict.Remove(_serialNo);
        SaveEquipItemData();

        return gold;
    }

    public ClientStructure.ItemSellResult SellItemList(int _minLevel, ClientEnum.TierType _minTier, ClientEnum.GradeType _minGrade, bool isReal = true) {
        // Bulk sale of unequipped, unlocked items whose grade, tier and item level are all at or
        // below the given limits. With isReal false, it only reports the count and total price.
        // With true, it removes the items, credits the gold and saves.
        ClientStructure.ItemSellResult retItemResult = new ClientStructure.ItemSellResult();

        List<ulong> sellList = new List<ulong>();

        foreach(var item in EquipmentItemDict) {

            // 장착한 아이템
            if (item.Value.IsEuqipped == true) {
                continue;
            }
            // 락 걸린 아이템
            if(item.Value.IsLock == true) {
                continue;
            }

            // 조건에 부합하지 못할 경우
            if ((int)item.Value.Grade > (int)_minGrade ||
                (int)item.Value.Tier > (int)_minTier ||
                item.Value.ItemTbl.itemLevel > _minLevel) {
                // Enums are compared by integer value, so an item is sold only if all three values
                // are less than or equal to the limits.
                continue;
            }

            sellList.Add(item.Key);

            retItemResult.Count++;
            retItemResult.Price += item.Value.ItemTbl.sellCost;
        }

        if (isReal == true) {
            for (int i = 0; i < sellList.Count; i++) {
                if (EquipmentItemDict.ContainsKey(sellList[i])) {
                    EquipmentItemDict.Remove(sellList[i]);
                }
            }


            // The uint total is cast to int for AddGold, which clamps the balance to maxGold.
            AddGold((int)retItemResult.Price);
            SaveAccountInfo();
            SaveEquipItemData();
        }

        return retItemResult;
    }

    public ClientStructure.EquipmentItem ShadowCube(ulong _dest, Dictionary<int, ShadowCubeUI.SlotInfo> _dict) {
        // 업적 체크
        SingletonLocal<AchieveDataManager>.Instance.AddCount(ClientEnum.AchieveType.ShadowCube);


        
        // The success rate is computed before the materials are removed.
        float successRate = CalculateUtil.ShadowCubeExp(_dest, _dict);

        // Material serials are removed whether or not the roll succeeds.
        foreach (var item in _dict.Values) {
            if(EquipmentItemDict.ContainsKey(item.serialNo)) {
                EquipmentItemDict.Remove(item.serialNo);
            }
        }

        // The cost depends on _dest and is charged and saved before the roll.
        int gold = CalculateUtil.ShadowCubeCost(_dest);
        AddGold(-gold);
        SaveAccountInfo();

        GameManager.Instance.SendLog(DataLogType.Try_Cube, gold.ToString());
        SaveEquipItemData();


        // Success upgrades _dest in place through UpgradeTier(ulong); failure returns _dest
        // unchanged.
        if (RandomFloat(successRate) == true) {

            // 업적 체크
            SingletonLocal<AchieveDataManager>.Instance.AddCount(ClientEnum.AchieveType.ShadowCubeSuccess);

            return UpgradeTier(_dest);
        } else {

            // 업적 체크
            SingletonLocal<AchieveDataManager>.Instance.AddCount(ClientEnum.AchieveType.ShadowCubeFail);
            return GetEquipmentItemInfo(_dest);
        }
    }
    /// <summary>
    /// 잡금
    /// </summary>
    /// <param name="_item"></param>
    /// <param name="_isLock"></param>
    /// <returns></returns>
    public bool SetItemLock (ulong _serialNo, bool _isLock) {
        if (EquipmentItemDict.ContainsKey(_serialNo) == true) {
            // Locked items are skipped by SellItemList.
            EquipmentItemDict[_serialNo].IsLock = _isLock;
            SaveEquipItemData();
            return true;
        }
        
        return false;
    }

    public ClientStructure.ItemInfoBase GetItemInfoForTableId (int _itemId) {
        // Returns the first consumable with this table id. CreateNewConsumeItem keeps one entry
        // per id, so items it creates give at most one match.
        foreach(var item in ItemDict.Values) {
            if (item.ItemTbl.id == _itemId) {
                return item;
            }
        }

        return null;
    }

    /// <summary>
    /// 소비아이템 정보
    /// </summary>
    /// <param name="_serialNo"> 소비아이템 Key</param>
    /// <returns></returns>
    public ClientStructure.ItemInfoBase GetItemInfo(ulong _serialNo) {
        if (ItemDict.ContainsKey(_serialNo) == false)
            return null;

        return ItemDict[_serialNo];
    }

    /// <summary>
    /// 장비아이템 정보
    /// </summary>
    /// <param name="_serialNo">장비아이템 Key</param>
    /// <returns></returns>
    public ClientStructure.EquipmentItem GetEquipmentItemInfo(ulong _serialNo) {
        if (EquipmentItemDict.ContainsKey(_serialNo) == false)
            return null;

        return EquipmentItemDict[_serialNo];
    }

    public bool IsEquipped (ulong _serialNo) {
        // An unknown serial reads as not equipped.
        if (EquipmentItemDict.ContainsKey(_serialNo) == false)
            return false;

        return EquipmentItemDict[_serialNo].IsEuqipped;
    }

    /// <summary>
    /// 장착중인 장비 아이템 정보
    /// </summary>
    /// <param name="_type"> 착용 타입</param>
    /// <returns></returns>
    public ClientStructure.EquipmentItem GetCurEquipped(ClientEnum.EquipmentType _type) {
        // 게임 실행 후 switch 문을 통해 한 번도 장비 착용 타입 설정을 하지 않았을 경우 여기에 들어온다.
        // GetEquipmentItemDict 안에서 장비 착용 타입을 한 번 업데이트 한다.
        if(CurEquipmentItemDict.Count == 0) {
            UpdateCurrentEquippedDict();
        }

        // The second ContainsKey returns null when the cache still holds a serial that is no
        // longer in EquipmentItemDict.
        if (CurEquipmentItemDict.ContainsKey(_type) == true &&
            EquipmentItemDict.ContainsKey(CurEquipmentItemDict[_type])) {
            return EquipmentItemDict[CurEquipmentItemDict[_type]];
        }

        return null;
    }

    /// <summary>
    /// 장비아이템 전체 정보
    /// </summary>
    /// <returns></returns>
    public Dictionary<ulong, ClientStructure.EquipmentItem> GetEquipmentItemDict(bool _isUpdate = true) {
        // Returns the live dictionary, not a copy.
        return EquipmentItemDict;
    }

    /// <summary>
    /// 소비아이템 전체 정보
    /// </summary>
    /// <returns></returns>
    public Dictionary<ulong, ClientStructure.ItemInfoBase> GetItemDict() {
        return ItemDict;
    }
    public ClientStructure.EquipmentItem GetEquippedItemOfType(ClientEnum.EquipmentType _type) {
        // Scans the flags directly instead of reading CurEquipmentItemDict, so the result does not
        // depend on the cache being up to date.
        foreach (ClientStructure.EquipmentItem item in EquipmentItemDict.Values) {
            if (item.IsEuqipped == false)
                continue;

            if (item.EquipPartsType == _type)
                return item;
        }

        return null;
    }

    public bool LevelUpStat(int _id, int _price, bool _isGold) {

        // The balance is checked before spending, so AddGold and AddCash never need to floor here;
        // an unaffordable price returns false and changes nothing.
        if(_isGold == true) {
            if (accountInfo.Gold < _price) {
                return false;
            }
            AddGold(-_price);
        } else {
            if (accountInfo.Cash < _price) {
                return false;
            }
            AddCash(-_price);
        }

        
        // An unknown stat id starts at 0, so the first purchase sets it to 1.
        if (GetCurStatLevelDict().ContainsKey(_id) == false) {
            GetCurStatLevelDict().Add(_id, 0);
        }

        GetCurStatLevelDict()[_id]++;
        GameManager.Instance.SendLogStatLevel(_id, GetCurStatLevelDict()[_id]);
        // Both account and stat data are saved, and the dirty flag is set for both.
        SaveAccountInfo();
        SaveStatLevel();
        isDirtyInfo = true;
        return true;
    }

    #endregion [[ public ]]

#region [[ 신규 알림 ]]
    /// <summary>
    /// 신규 알람 추가
    /// </summary>
    /// <param name="_type"></param>
    /// <param name="_parms"></param>
    public void InsertNewAlram(ClientEnum.NewAlarmType _type, params object[] _params) {
        // The list is created even when _params is empty.
        if (newAlramDict.ContainsKey(_type) == false) {
            newAlramDict.Add(_type, new List<ClientStructure.NewAlarmInfo>());
        }

        if(_params != null) {
            for (int i = 0; i < _params.Length; i++) {
                for (int j = 0; j < newAlramDict[_type].Count; j++) {
                    // Boxed serials compare by value through Equals. A duplicate ends the whole
                    // call, so params after the first duplicate are not added.
                    if(newAlramDict[_type][j].Val.Equals(_params[i])) {
                        return;
                    }
                }
                newAlramDict[_type].Add(new ClientStructure.NewAlarmInfo(_params[i]));
            }
        }
    }

    public List<object> GetNewAlram(ClientEnum.NewAlarmType _type, bool _isRemove = false) {
        // 리스트가 존재하지 않는다면 null 리턴
        if (newAlramDict.ContainsKey(_type)) {

            List<object> ret = new List<object>();
            for (int i = 0; i < newAlramDict[_type].Count; i++) {
                ret.Add(newAlramDict[_type][i].Val);
            }

            if (_isRemove == true) {
                newAlramDict.Remove(_type);
            }
            return ret;
        }

        return null;
    }

    // 알림이 있는지 체크 하는 것!
    public bool CheckAlram(ClientEnum.NewAlarmType _type, object _param = null, bool _isRemove = false) {
        // Matches by ToString, so a ulong serial and its string form count as equal. _isRemove
        // only marks the entry RemoveReady; RemoveAlram deletes it later. With _param null, any
        // list present for the type gives true.
        if (newAlramDict.ContainsKey(_type)) {
            if (_param != null) {
                for(int i = 0; i < newAlramDict[_type].Count; i++) {
                    if(newAlramDict[_type][i].Val.ToString() == _param.ToString()) {
                        if (_isRemove) {
                            newAlramDict[_type][i].State = ClientEnum.NewAlramState.RemoveReady;
                        }

                        return true;
                    }
                }
            }
            else if (_param == null) {
                return true;
            }
        }
        return false;
    }
    public void RemoveAlram(ClientEnum.NewAlarmType _type, params object[] _list) {
        if (newAlramDict.ContainsKey(_type)) {
            // Marks entries equal to any of _list as RemoveReady. A null array drops the whole
            // type.
            if(_list != null) {
                for (int i = 0; i < newAlramDict[_type].Count; i++) {
                    for (int j = 0; j < _list.Length; j++) {
                        if (newAlramDict[_type][i].Val.Equals(_list[j])) {
                            newAlramDict[_type][i].State = ClientEnum.NewAlramState.RemoveReady;
                        }
                    }
                }
            } else {
                newAlramDict.Remove(_type);
            }
        }

        // Binds to the one-argument overload, not back to this params method, so it purges the
        // marked entries without recursing.
        RemoveAlram(_type);
    }

    public void RemoveAlram(ClientEnum.NewAlarmType _type) {
        // Keys are collected and removed after the loop, because removing from newAlramDict while
        // enumerating it would throw.
        List<ClientEnum.NewAlarmType> removeKey = new List<ClientEnum.NewAlarmType>();
        foreach(var item in newAlramDict) {
            
            if(_type != item.Key) {
                continue;
            }

            List<int> removeArr = new List<int>();
            for (int i = 0; i < item.Value.Count; i++) {
                if (item.Value[i].State == ClientEnum.NewAlramState.RemoveReady) {
                    removeArr.Add(i);
                }
            }

            // Removes from the highest index down so the remaining indices still point at the
            // right entries. With marked indices 1 and 3 in a list of 5, removing 3 first leaves
            // index 1 where it was.
            for(int i = removeArr.Count - 1; i >= 0; i--) {
                item.Value.RemoveAt(removeArr[i]);
            }

            // A type whose list becomes empty is dropped, so CheckAlram with a null param then
            // returns false for it.
            if(item.Value.Count == 0) {
                removeKey.Add(item.Key);
            }
        }

        for (int i = 0; i < removeKey.Count; i++) {
            newAlramDict.Remove(removeKey[i]);
        }
    }
#endregion [[ 신규 알림 ]]

#region [[ 파일 IO ]]
    /// <summary>
    /// agConfig 파일에 계정 정보 저장(골드, 캐쉬, lastplayChapter)
    /// </summary>
    public void SaveAccountInfo() {
        Client.PlayerPref.SaveClassPref<ClientStructure.AccountInfo>("AccountInfo", accountInfo);
    }

    /// <summary>
    /// agConfig파일에 계정 정보 로드(골드, 캐쉬, lastplayChapter)
    /// </summary>
    public void LoadAccountInfo() {
        // A null from LoadClassPref gives a default AccountInfo, so after Init the getters never
        // meet a null account.
        accountInfo = Client.PlayerPref.LoadClassPref<ClientStructure.AccountInfo>("AccountInfo");
        if(accountInfo == null) {
            accountInfo = new ClientStructure.AccountInfo();
        }
    }

    public void SaveAccountInfoUpload(System.Action _oncomplete) {
        // Each block is saved to prefs, and the strings those calls return form the upload
        // payload, so local and server copies come from the same serialization. The payload
        // includes the shop purchase history from ShopDataManager; death-count, story and option
        // data are not part of the upload.
        string accountInfoJson = Client.PlayerPref.SaveClassPref<ClientStructure.AccountInfo>("AccountInfo", accountInfo);
        string itemInfoJson = Client.PlayerPref.SaveDictionaryPref<ulong, ClientStructure.ItemInfoBase>("ConsumeItemData", ItemDict);
        string equipmentItemInfoJson = Client.PlayerPref.SaveDictionaryPref<ulong, ClientStructure.EquipmentItem>("ItemData", EquipmentItemDict);
        string historyDataJson = Client.PlayerPref.SaveDictionaryPref<int, int>("PurchasedHistory", SingletonLocal<ShopDataManager>.Instance.HistoryDict);
        string achieveDataJson = Client.PlayerPref.SaveClassPref<ClientStructure.AchieveData>("AchieveData", achieveData);
        string statLevelInfoJson = Client.PlayerPref.SaveDictionaryPref<int, int>("StatLevelData", statLevelDict);
        DBManager.Instance.ReqSaveUserInfo(
            accountInfoJson, 
            itemInfoJson, 
            equipmentItemInfoJson, 
            historyDataJson, 
            achieveDataJson, 
            statLevelInfoJson, 
            _oncomplete
            );
        // Resetting here means a manual upload also delays the next periodic upload by a full 600
        // seconds.
        saveDelta = 0f;
    }

    /// <summary>
    /// agConfig 파일에 스탯 정보 저장(key = statID, value = statLevel)
    /// </summary>
    public void SaveStatLevel() {
        Client.PlayerPref.SaveDictionaryPref<int, int>("StatLevelData", statLevelDict);
    }

    /// <summary>
    /// agConfig 파일에 스탯 정보 로드(key = statID, value = statLevel)
    /// </summary>
    public void LoadStatLevel() {
        statLevelDict = Client.PlayerPref.LoadDictionaryPref<int, int>("StatLevelData");
        // Null becomes an empty dictionary, so LevelUpStat can add its first entry.
        if(statLevelDict == null) {
            statLevelDict = new Dictionary<int, int>();
        }
    }

    /// <summary>
    /// agConfig 파일에 업적 정보 저장
    /// </summary>
    public void SaveAchieve() {
        Client.PlayerPref.SaveClassPref<ClientStructure.AchieveData>("AchieveData", achieveData);
    }

    /// <summary>
    /// agConfig 파일에 업적 정보 로드
    /// </summary>
    public void LoadAchieve() {
        achieveData = Client.PlayerPref.LoadClassPref<ClientStructure.AchieveData>("AchieveData");
        // Null becomes a new AchieveData, so the upload and save paths always have an object to
        // write.
        if(achieveData == null) {
            achieveData = new ClientStructure.AchieveData();
        }
    }

    /// <summary>
    /// agConfig 파일에 장비 정보 저장(key = serialNo, value = EquipmentItem)
    /// </summary>
    public void SaveEquipItemData() {
        Client.PlayerPref.SaveDictionaryPref<ulong, ClientStructure.EquipmentItem>("ItemData", EquipmentItemDict);
    }

    /// <summary>
    /// agConfig 파일에 소비아이템 정보 저장(key = serialNo, value = Table.ItemInfo)
    /// </summary>
    public void SaveConsumeItemData() {
        Client.PlayerPref.SaveDictionaryPref<ulong, ClientStructure.ItemInfoBase>("ConsumeItemData", ItemDict);
    }

    /// <summary>
    /// agConfig 파일에서 아이템 정보 로드(key = serialNo, value = Table.ItemInfo)
    /// </summary>
    public void LoadItemData() {
        // Equipment entries get their table row, parts type and sprite paths rebuilt; consumables
        // get only a missing table row, as in SetEquipInfo and SetItemInfo.
        EquipmentItemDict = Client.PlayerPref.LoadDictionaryPref<ulong, ClientStructure.EquipmentItem>("ItemData");
        if (EquipmentItemDict == null) {
            EquipmentItemDict = new Dictionary<ulong, ClientStructure.EquipmentItem>();
        } else {
            foreach (var item in EquipmentItemDict.Values) {
                item.ItemTbl = TableData.Instance.FindItem(item.ItemTblId);
                item.EquipPartsType = (ClientEnum.EquipmentType)item.ItemTbl.equipType;
                SetItemResourcePath(item);
            }
        }

        ItemDict = Client.PlayerPref.LoadDictionaryPref<ulong, ClientStructure.ItemInfoBase>("ConsumeItemData");
        if (ItemDict == null) {
            ItemDict = new Dictionary<ulong, ClientStructure.ItemInfoBase>();
        }
        else {
            foreach (var item in ItemDict.Values) {
                if (item.ItemTbl == null) {
                    item.ItemTbl = TableData.Instance.FindItem(item.ItemTblId);
                }
            }
        }
    }

    /// <summary>
    /// 죽은 횟수 정보 저장
    /// </summary>
    public void SaveDeadCount() {
        Client.PlayerPref.SaveClassPref<ClientStructure.DeadCountInfo>("DeadCount", deadCountInfo);
    }

    /// <summary>
    /// 죽은 횟수 정보 로드
    /// </summary>
    private void LoadDeadCount() {
        deadCountInfo = Client.PlayerPref.LoadClassPref<ClientStructure.DeadCountInfo>("DeadCount");
        // Null becomes a new DeadCountInfo, which then goes through the day check below.
        if (deadCountInfo == null) {
            deadCountInfo = new ClientStructure.DeadCountInfo();
        }

        // 날짜가 바뀌었으면 카운트 초기화
        if (deadCountInfo.SaveTime.Date != SingletonLocal<TimeManager>.Instance.Now.Date) {
            // When the stored SaveTime is on a different calendar day from TimeManager.Now, the
            // count resets, IsReady is set and the result is saved. A new DeadCountInfo with a
            // default SaveTime takes this path too.
            deadCountInfo.DeadCount = 0;
            deadCountInfo.IsReady = true;
            SaveDeadCount();
        }

    }

    /// <summary>
    /// 스토리 정보 저장
    /// </summary>
    public void SaveStory() {
        Client.PlayerPref.SaveDictionaryPref<int, ClientStructure.StoryInfo>("StoryData", storyDict);
    }

    /// <summary>
    /// 스토리 정보 로드
    /// </summary>
    private void LoadStory() {
        storyDict = Client.PlayerPref.LoadDictionaryPref<int, ClientStructure.StoryInfo>("StoryData");
        // Null becomes an empty dictionary, so storyDict is never null after Init.
        if (storyDict == null) {
            storyDict = new Dictionary<int, ClientStructure.StoryInfo>();
        }
    }
#endregion [[ 파일 IO ]]

    public string GetStatLevelDataJson() {
        // Serializes the live stat dictionary with JsonFx.
        return JsonFx.Json.JsonWriter.Serialize(GetCurStatLevelDict());
    }

    public string GetEquippedItemDataJson() {
        // Packs each item flagged as equipped into a short JEquipment record and serializes the
        // list. Unlike UpdateCurrentEquippedDict, it does not remove duplicates by equipment type.
        List<ClientStructure.EquipmentItem> list = new List<ClientStructure.EquipmentItem>();
        List<JsonStructure.JEquipment> equipList = new List<JsonStructure.JEquipment>();
        
        foreach (var item in EquipmentItemDict.Values) {
            if (item.IsEuqipped) {
                list.Add(item);
            }
        }
        
        for (int i = 0; i < list.Count; i++) {
            JsonStructure.JEquipment jEquip = new JsonStructure.JEquipment();
            jEquip.Type = (int)list[i].Type;
            jEquip.ti = (int)list[i].Tier;
            jEquip.gd = (int)list[i].Grade;
            jEquip.tbl = list[i].ItemTblId;
            jEquip.SetId = list[i].SetId;
            // Writes into jEquip.main and jEquip.sub directly, so JEquipment must create both
            // itself.
            jEquip.main.t = (int)list[i].MainOpt.Type;
            jEquip.main.vt = (int)list[i].MainOpt.VarType;
            jEquip.main.v = list[i].MainOpt._val;
            for (int j = 0; j < list[i].SubOptList.Count; j++) {
                JsonStructure.JValMod jSubOpt = new JsonStructure.JValMod();
                jSubOpt.t = (int)list[i].SubOptList[j].Type;
                jSubOpt.vt = (int)list[i].SubOptList[j].VarType;
                jSubOpt.v = list[i].SubOptList[j]._val;
                jEquip.sub.Add(jSubOpt);
            }
            equipList.Add(jEquip);
        }
        
        return JsonFx.Json.JsonWriter.Serialize(equipList);
    }

    private int RandomFloatList(params float[] _val) {
        // Table에서 파싱된 값들로 등급 셋팅을 할 필요가 있음(eg. 노말 : 50.55% = 100개, 인챈트 : 39.45% = 100-50 * 0.5)
        List<int> pool = new List<int>();
        // Builds a pool in which each index appears (int)(weight * 100) times, then picks one
        // entry with equal chance. Weights 0.8 and 0.2 give 80 and 20 entries, an 80% chance of
        // index 0. Fractions below 0.01 are cut off, and all-zero weights leave the pool empty, so
        // pool[index] throws.
        for (int i = 0; i < _val.Length; i++) {
            int weight = (int)(_val[i] * 100);
            for (int j = 0; j < weight; j++) {
                pool.Add(i);
            }
        }

        int index = UnityEngine.Random.Range(0, pool.Count);
        return pool[index];
    }

    // 잭팟 확률 계산
    public bool RandomFloat(float _val) {
        // True when a draw in [0, 1] is at most _val. A _val of 0.3 passes about 30% of the time,
        // and any value of 1 or more always passes.
        float rand = UnityEngine.Random.Range(0f, 1f);
        if (rand <= _val)
            return true;

        return false;
    }

    // 잭팟 확률 계산
    private bool RandomDecimal(decimal _value) {
        // 비교를 하기 위해 소수점을 10 자리 밀어준 값으로 비교 처리
        // ex) 2.7654321235346500000000000000000M => 276,543,212,353,464,999,999,999,999,999
        long value = (long)(_value * 100000000000L);

        // 일반 랜덤을 사용할 경우 long형으로 캐스팅 했을 때 이상한 값이 나온다.
        // (long)field_Drop_Probability : -9223372036854775808 정상적인 값 : 276,543,212,353,464,999
        long rand = LongRandom(0, 100000000000L);
        // Both sides are scaled to fixed point with 10^11 per unit, so a chance of 0.25 becomes
        // 25,000,000,000 and passes when the draw from [0, 10^11) is at or below it.
        if (rand <= value)
            return true;

        return false;
    }

    public int RandomDecimalList(params decimal[] _val) {
        int val = 0;
        // One scaled draw is walked from the last weight down, subtracting each weight until the
        // remainder fits one. With weights 0.6, 0.3, 0.1 and a draw of 0.35: 0.35 > 0.1 leaves
        // 0.25, which is at most 0.3, so the result is index 1. A remainder that fits no weight
        // gives index 0.
        long rand = LongRandom(0, 100000000000L);
        for (int i = _val.Length - 1; i >= 0; i--) {
            // 비교를 하기 위해 소수점을 10 자리 밀어준 값으로 비교 처리
            // ex) 2.7654321235346500000000000000000M => 276,543,212,353,464,999,999,999,999,999
            long item = (long)(_val[i] * 100000000000L);
            if(rand <= item) {
                val = i;
                break;
            } else {
                rand -= item;

                if(rand <= 0) {
                    rand = 0;
                }
            }
        }
        return val;
    }

    // Range 구할 때 long을 사용하기 위한 함수!
    private long LongRandom(long min, long max) {
        // Returns a value from min (inclusive) to max (exclusive), using Rand, which RandomTick
        // sets.
        ulong uRange = (ulong)(max - min);

        ulong rand64;
        do {
            byte[] buf = new byte[8];
            Rand.NextBytes(buf);
            rand64 = (ulong)System.BitConverter.ToInt64(buf, 0);
        } while (rand64 > ulong.MaxValue - ((ulong.MaxValue % uRange) + 1) % uRange);

        return (long)(rand64 % uRange) + min;
    }
    /// <summary>
    /// Replaced by RandomTick every 5 seconds; LongRandom reads it.
    /// </summary>
    public System.Random Rand;
#endregion [[ Method ]]
    IEnumerator RandomTick() {
        while(true) {
            // Seeded from DateTime.Now.Millisecond, a value from 0 to 999. WaitForSeconds uses
            // scaled time, so reseeding stops while Time.timeScale is 0.
            Rand = new System.Random(System.DateTime.Now.Millisecond);
            yield return new WaitForSeconds(5f);
        }
    }
}
