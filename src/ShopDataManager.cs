/*
 * Runs the in-game shop: it checks whether a shop table entry can be bought, picks how to pay for
 * it, grants the rewards and reports the outcome through _onComplete. StartPurchase checks ad
 * availability, currency balance, package existence and purchase limit. It then sends the purchase
 * to a video ad (ShowAdComplete), a store purchase (InAppCallback) or a direct charge, and each of
 * these calls ApplyPurchased. Per-entry ad state lives in AdTimeDict, and per-entry purchase
 * counts live in HistoryDict; both are kept in player prefs. The timers are refreshed every second
 * and reset when the calendar day changes. Both dictionaries stay null until Init or their Load
 * methods run, so Init must come before any purchase.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SA.Common.Pattern;
using IgaworksUnityAOS;

public class ShopDataManager : SingletonLocal<ShopDataManager>
{
    /// <summary>
    /// Each offerwall success adds one Dia entry holding the credited amount.
    /// </summary>
    public Queue<ClientStructure.ShopResultInfo> adRewardQ = new Queue<ClientStructure.ShopResultInfo>();

    /// <summary>
    /// Keyed by shop table id; holds the cooldown end, daily show count, daily maximum and enabled
    /// flag of each ad-capable entry.
    /// </summary>
    Dictionary<int, ClientStructure.AdTimer> AdTimeDict;
    /// <summary>
    /// Shop table id to purchases counted since the last purchase-count bonus; the bonus resets the
    /// count to zero.
    /// </summary>
    public Dictionary<int, int> HistoryDict;

    /// <summary>
    /// Set when a purchase starts so that ShowAdComplete, which runs later from the ad callback,
    /// knows which shop id the ad was for.
    /// </summary>
    ClientStructure.PurchasedInfo purchaseInfo;
    /// <summary>
    /// Called with the error code, the shop id and the applied reward results; the list is null
    /// whenever a check fails.
    /// </summary>
    public Action<ClientEnum.ErrorMessage, int, List<ClientStructure.ShopResultInfo>> _onComplete;

    const string SAVE_PREF_ADTIMER = "AdTimer";

    public ClientEnum.ShopTapType openTapType;
    public bool isReadyAd = false;
    
    private void Start()
    {
        // Keeps the manager across scene loads, so the one-second timer coroutine keeps running.
        DontDestroyOnLoad(this);
        StartCoroutine(UpdateAdTimerCoroutine());
    }

    public void Init()
    {
        // The package name must be set before the in-app manager's Init runs.
        Singleton<BecomeInappManager>.Instance.PackageName = Application.identifier;
        Singleton<BecomeInappManager>.Instance.Init();
        // Store purchase success is routed to InAppCallback, which is how Cash-priced entries get
        // their rewards.
        BecomeInappManager.PurchaseSucceedEvent = InAppCallback;

        BecomeOfferwallAds.Event_OfferwallSuccess = OnCallBackOfferwallSuccess;

        LoadAdTimer();
        LoadHistory();
    }

    #region AdTimer
    public void LoadAdTimer()
    {
        // Saved timers keep their counts and dates, but cooldown and daily limit are re-read from
        // the shop table, so table changes apply to saved entries; entries whose id is no longer
        // in the table keep their saved values.
        AdTimeDict = Client.PlayerPref.LoadDictionaryPref<int, ClientStructure.AdTimer>(SAVE_PREF_ADTIMER);        
        if (AdTimeDict == null)
        {
            AdTimeDict = new Dictionary<int, ClientStructure.AdTimer>();
        }
        foreach(KeyValuePair<int,ClientStructure.AdTimer> kv in AdTimeDict)
        {
            Table.tbl_Shop tbl_shop = SingletonLocal<TableData>.Instance.FindShop(kv.Key);
            if (tbl_shop == null)
            {
                continue;
            }
            kv.Value.CoolTimeSec = tbl_shop.ad_coolTime;
            kv.Value.MaxCount = tbl_shop.ad_dayLimitCount;
        }

        // Runs the day-rollover check at once, so entries saved on an earlier day are reset before
        // the first coroutine tick.
        UpdateAdTimer();
    }

    public void SaveAdTimer()
    {
        Client.PlayerPref.SaveDictionaryPref<int, ClientStructure.AdTimer>(SAVE_PREF_ADTIMER, AdTimeDict);
    }

    /// <summary>
    /// Creates an entry on first request from the table's cooldown and daily limit; the map is
    /// saved on every call, including when the entry already existed.
    /// </summary>
    public ClientStructure.AdTimer GetAdTimer(int _id)
    {
        if (AdTimeDict.ContainsKey(_id) == false)
        {
            ClientStructure.AdTimer saveData = new ClientStructure.AdTimer();
            Table.tbl_Shop tbl_shop = SingletonLocal<TableData>.Instance.FindShop(_id);
            saveData.CoolTimeSec = tbl_shop.ad_coolTime;
            saveData.MaxCount = tbl_shop.ad_dayLimitCount;
            AdTimeDict.Add(_id, saveData);
        }

        SaveAdTimer();
        return AdTimeDict[_id];
    }

    /// <summary>
    /// Ad-watched path: the reward is applied with _isAd true, so no currency is charged and ad
    /// removal is not granted, and then the cooldown starts.
    /// </summary>
    public void ShowAdComplete()
    {
        SingletonLocal<GameManager>.Instance.SendLog(DataLogType.Ad_Shop, string.Empty);
        ApplyPurchased(purchaseInfo.ShopTblID, true);

        // ApplyPurchased has replaced purchaseInfo by now, but it set ShopTblID to the same shop
        // id, so the id is still the one the ad was shown for.
        int id = purchaseInfo.ShopTblID;
        // The entry is created by GetAdTimer during StartPurchaseCoroutine; without one, no
        // cooldown or count is recorded.
        if (AdTimeDict.ContainsKey(id))
        {
            AdTimeDict[id].IsCoolTime = true;
            AdTimeDict[id].CoolTime = SingletonLocal<TimeManager>.Instance.Now.AddSeconds((double)AdTimeDict[id].CoolTimeSec);
            // Example: ShowCount 2 and MaxCount 3 gives 3, which reaches the limit, so cooldown is
            // dropped and the entry is disabled until the day changes.
            AdTimeDict[id].ShowCount = Mathf.Clamp(AdTimeDict[id].ShowCount + 1, 0, AdTimeDict[id].MaxCount);

            if (AdTimeDict[id].ShowCount >= AdTimeDict[id].MaxCount)
            {
                AdTimeDict[id].IsCoolTime = false;
                AdTimeDict[id].IsEnable = false;
            }

            SaveAdTimer();
        }

        UpdateAdTimer();
    }

    #region Update Timer 
    IEnumerator UpdateAdTimerCoroutine()
    {
        // Waits one frame before the first tick.
        yield return 0;

        while(true)
        {
            yield return new WaitForSeconds(1f);
            UpdateAdTimer();
        }
    }

    /// <summary>
    /// Sorts each entry into one of four states: new day, cooling down, used up for today, or
    /// available. isReadyAd ends true if any entry is available or has just become available.
    /// </summary>
    public void UpdateAdTimer()
    {
        if (AdTimeDict == null)
        {
            return;
        }
        
        // 광고 가능 여부 체크
        isReadyAd = false;
        try
        {
            foreach (KeyValuePair<int, ClientStructure.AdTimer> kv in AdTimeDict)
            {
                // Only the calendar day is compared through the yyyyMMdd strings, so any change of
                // day, forward or backward, counts as a new day.
                string curDate = SingletonLocal<TimeManager>.Instance.Now.ToString("yyyyMMdd");
                string saveDate = kv.Value.SaveDate.ToString("yyyyMMdd");
                DateTime now = SingletonLocal<TimeManager>.Instance.Now;
                if (curDate != saveDate)
                {
                    // 날짜가 다름
                    kv.Value.SaveDate = now;
                    kv.Value.ShowCount = 0;
                    kv.Value.IsEnable = true;
                    // A default DateTime clears any pending cooldown end.
                    kv.Value.CoolTime = new DateTime();
                    SaveAdTimer();
                    isReadyAd = true;

                    continue;
                }

                if (kv.Value.IsCoolTime && kv.Value.IsEnable)
                {
                    // A negative remainder means the cooldown has passed.
                    TimeSpan remainTimeSpan = kv.Value.CoolTime - now;

                    if (remainTimeSpan.TotalMilliseconds < 0.0)
                    {
                        kv.Value.IsCoolTime = false;
                        isReadyAd = true;
                        SaveAdTimer();
                    }
                    else
                    {
                        try
                        {
                            string remain = remainTimeSpan.ToString();
                            // A TimeSpan with a fractional part prints as hh:mm:ss.fffffff, and
                            // cutting at the last '.' drops the fraction, e.g. 00:04:59.5000000
                            // becomes 00:04:59. With no '.' present, Substring throws and the
                            // catch keeps the previous text.
                            kv.Value.CoolTimeStr = remain.Substring(0, remain.LastIndexOf('.'));
                        }
                        catch
                        {

                        }
                    }
                }
                else if (kv.Value.IsEnable == false)
                {
                    // Entries used up for today show a countdown to the next midnight; e.g. at
                    // 21:30:15 the text becomes 02:29:45.
                    DateTime tomorrow = now.AddDays(1);
                    DateTime tomorrow00 = new DateTime(tomorrow.Year, tomorrow.Month, tomorrow.Day, 0, 0, 0);

                    double totalSec = (tomorrow00 - now).TotalSeconds;
                    TimeSpan tSpan = TimeSpan.FromSeconds(totalSec);
                    kv.Value.CoolTimeStr = string.Format("{0:D2}:{1:D2}:{2:D2}", tSpan.Hours, tSpan.Minutes, tSpan.Seconds);
                }
                else
                {
                    // Enabled and not cooling down, so an ad can be shown now.
                    isReadyAd = true;
                }
            }
        }
        catch
        {
            // Any exception in the loop throws away every timer and saves an empty map; the
            // entries are rebuilt later by GetAdTimer.
            AdTimeDict = new Dictionary<int, ClientStructure.AdTimer>();
            isReadyAd = true;
            SaveAdTimer();
            Debug.LogError("AdTimer Error!");
        }
    }
    #endregion
    #endregion

    #region History
    /// <summary>
    /// Returns 0 for ids never bought, which makes the purchase-limit check pass for them.
    /// </summary>
    public int GetHistoryCount(int _id)
    {
        if (HistoryDict.ContainsKey(_id))
        {
            return HistoryDict[_id];
        }

        return 0;
    }
    /// <summary>
    /// Adds a missing id at 0 before incrementing, so a first purchase gives 1; the map is saved on
    /// each call.
    /// </summary>
    public void IncreaseHistory(int _id)
    {
        if (HistoryDict.ContainsKey(_id) == false)
        {
            HistoryDict.Add(_id, 0);
        }

        HistoryDict[_id] += 1;

        SaveHistory();
    }

    /// <summary>
    /// Zeroes only ids already present, but saves either way.
    /// </summary>
    public void InitHistory(int _id)
    {
        if (HistoryDict.ContainsKey(_id))
        {
            HistoryDict[_id] = 0;
        }

        SaveHistory();
    }

    // 단일 데이터에 대해서만 저장
    public void LoadHistory()
    {
        // Uses the same pref key as SaveHistory; a missing save gives an empty map.
        HistoryDict = Client.PlayerPref.LoadDictionaryPref<int, int>("PurchasedHistory");
        if (HistoryDict == null)
        {
            HistoryDict = new Dictionary<int, int>();
        }
    }

    public void SaveHistory()
    {
        Client.PlayerPref.SaveDictionaryPref<int, int>("PurchasedHistory", HistoryDict);
    }

    public void SetHistory(Dictionary<int, int> _data)
    {
        // Builds a new dictionary, so later changes to _data do not reach HistoryDict, and the old
        // counts are replaced entirely before saving.
        HistoryDict = new Dictionary<int, int>();

        foreach (KeyValuePair<int, int> kv in _data)
        {
            HistoryDict.Add(kv.Key, kv.Value);
        }

        SaveHistory();
    }
    #endregion

    /// <summary>
    /// Offerwall rewards are credited as cash and the account is saved at once, outside the
    /// purchase flow and without touching purchaseInfo.
    /// </summary>
    public void OnCallBackOfferwallSuccess(int _val)
    {
        ClientStructure.ShopResultInfo saveInfo = new ClientStructure.ShopResultInfo();
        saveInfo.Type = ClientEnum.ShopRewardType.Dia;
        saveInfo.Count = _val;
        adRewardQ.Enqueue(saveInfo);

        SingletonLocal<GameDataManager>.Instance.AddCash(_val);
        SingletonLocal<GameDataManager>.Instance.SaveAccountInfo();
    }

    /// <summary>
    /// Results arrive through _onComplete, either within this coroutine or later from the ad or
    /// store callback.
    /// </summary>
    public void StartPurchase(Table.tbl_Shop _tbl)
    {
        StartCoroutine(StartPurchaseCoroutine(_tbl));
    }

    IEnumerator StartPurchaseCoroutine(Table.tbl_Shop _tbl)
    {
        // Waits one frame before checking.
        yield return 0;

        #region Cost System
        purchaseInfo = new ClientStructure.PurchasedInfo();
        purchaseInfo.CostType = (ClientEnum.ShopCostType)_tbl.cost_currencyType;
        purchaseInfo.CostCount = (int)_tbl.cost_currencyValue;
        purchaseInfo.ShopTblID = _tbl.id;
        purchaseInfo.ProductID = _tbl.productId_AOS;

        ClientEnum.ErrorMessage resultMsg = ClientEnum.ErrorMessage.None;
        bool isAd = false;
        // The ad route is used only while under the table's daily limit, not cooling down and
        // still enabled; otherwise the entry falls back to its normal cost.
        if (_tbl.ad_use == 1)
        {
            ClientStructure.AdTimer adTimer = GetAdTimer(_tbl.id);
            if (adTimer.ShowCount >= _tbl.ad_dayLimitCount || adTimer.IsCoolTime || adTimer.IsEnable == false) // 쿨타임
            {
                isAd = false;
            }
            else
            {
                // 광고 가능
                isAd = true;
            }
        }

        // Balance checks are skipped on the ad route; Cash entries have no case here because the
        // store takes the payment.
        if (isAd == false)
        {
            switch (purchaseInfo.CostType)
            {
                case ClientEnum.ShopCostType.Dia:
                    if (SingletonLocal<GameDataManager>.Instance.GetCurCash() < purchaseInfo.CostCount)
                    {
                        resultMsg = ClientEnum.ErrorMessage.Shop_Enough_Dia;
                    }
                    break;

                case ClientEnum.ShopCostType.Gold:
                    if (SingletonLocal<GameDataManager>.Instance.GetCurGold() < purchaseInfo.CostCount)
                    {
                        resultMsg = ClientEnum.ErrorMessage.Shop_Enough_Gold;
                    }
                    break;
                case ClientEnum.ShopCostType.Hornor:
                    if (SingletonLocal<GameDataManager>.Instance.HonorPoint < purchaseInfo.CostCount)
                    {
                        resultMsg = ClientEnum.ErrorMessage.Shop_Enough_Honor;
                    }
                    break;
            }
        }
        #endregion
        // 패키지 정보가 없으면 비용을 받기 전에 실패
        if (_tbl.reward_packageId != 0 && SingletonLocal<TableData>.Instance.FindShopPackage(_tbl.reward_packageId) == null)
        {
            resultMsg = ClientEnum.ErrorMessage.Error;
        }
        #region Buy Count Limit
        // A buy_limitCount of 0 means unlimited. Example: with a limit of 3 and a count of 3, the
        // purchase is blocked. Because the bonus resets the count, the limit applies to purchases
        // since the last bonus.
        int buyCount = GetHistoryCount(_tbl.id);
        if (_tbl.buy_limitCount != 0 && buyCount >= _tbl.buy_limitCount)
        {
            // 구매 횟슈 소진
            resultMsg = ClientEnum.ErrorMessage.Shop_BuyCountLimit;
        }
        #endregion

        // Each later check overwrites resultMsg, so when several checks fail, the limit error wins
        // over the package error, which wins over the currency error.
        if (resultMsg != ClientEnum.ErrorMessage.None)
        {
            // 비용 부족
            _onComplete?.Invoke(resultMsg, _tbl.id, null);

            yield break;
        }

        #region Buy Complete
        if (isAd)
        {
            // The reward is applied only if the ad manager calls ShowAdComplete.
            Singleton<Day7VideoAdManager>.Instance.ShowVideoAd(ShowAdComplete);
        }
        else if (purchaseInfo.CostType == ClientEnum.ShopCostType.Cash)
        {                                    
            // Nothing is granted here; InAppCallback applies the reward when the store reports
            // success.
            Singleton<BecomeInappManager>.Instance.InappPurchase(_tbl.productId_AOS);
        }
        else
        {
            // Currency-priced entries are charged and rewarded immediately.
            ApplyPurchased(_tbl.id);
            SingletonLocal<GameManager>.Instance.SendLogPurchased(_tbl.id);
        }
        #endregion
    }

    public void InAppCallback(BecomeInappManager.Product _product)
    {
        // Maps the store product id back to a shop entry; purchases of unknown products are
        // ignored.
        Table.tbl_Shop tbl_Shop = SingletonLocal<TableData>.Instance.FindShopForProductID(_product.product_id);
        if(tbl_Shop == null)
        {
            return;
        }
        #region Adbrix
        // Reports the purchase price to the analytics plugin, for Cash-priced entries only.
        if (tbl_Shop.cost_currencyType == (int)ClientEnum.ShopCostType.Cash)
        {
            // KRW 원화 분류값 (소수점 없음)
            IgaworksUnityPluginAOS.Adbrix.purchase(string.Empty, _product.product_id, SingletonLocal<LanguageManager>.Instance.GetStr(tbl_Shop.name), (double)tbl_Shop.cost_currencyValue, 1, IgaworksUnityPluginAOS.Adbrix.Currency.KR_KRW, SingletonLocal<DBManager>.Instance.GetUserID());
        }
        #endregion
        SingletonLocal<GameManager>.Instance.SendLogPurchased(tbl_Shop.id);
        // ApplyPurchased charges nothing for Cash-priced entries, because its cost switch has no
        // Cash case.
        ApplyPurchased(tbl_Shop.id);
    }

    /// <summary>
    /// Rebuilds purchaseInfo from the table, charges the cost unless the reward came from an ad,
    /// and builds the reward list. It then updates the history and any bonus, applies everything
    /// through GameDataManager and reports success.
    /// </summary>
    void ApplyPurchased(int _shopID, bool _isAd = false)
    {
        #region Test
        Table.tbl_Shop tbl_Shop = SingletonLocal<TableData>.Instance.FindShop(_shopID);

        purchaseInfo = new ClientStructure.PurchasedInfo();
        purchaseInfo.CostType = (ClientEnum.ShopCostType)tbl_Shop.cost_currencyType;
        purchaseInfo.CostCount = (int)tbl_Shop.cost_currencyValue;
        purchaseInfo.ShopTblID = tbl_Shop.id;
        #endregion

        #region Cost System
        if (_isAd == false)
        {
            switch (purchaseInfo.CostType)
            {
                case ClientEnum.ShopCostType.Dia:
                    SingletonLocal<GameDataManager>.Instance.AddCash(-purchaseInfo.CostCount);
                    break;

                case ClientEnum.ShopCostType.Gold:
                    SingletonLocal<GameDataManager>.Instance.AddGold(-purchaseInfo.CostCount);
                    break;
                case ClientEnum.ShopCostType.Hornor:
                    SingletonLocal<GameDataManager>.Instance.HonorPoint -= purchaseInfo.CostCount;
                    break;
            }

            // Ad removal comes with paid purchases only, not with ad rewards.
            if (tbl_Shop.bonus_adDelete == 1)
            {
                SingletonLocal<GameDataManager>.Instance.GetAccountInfo().IsRemoveAd = true;
            }
        }
        #endregion

        #region Reward System
        purchaseInfo.RewardList = new List<ClientStructure.ShopRewardItemInfo>();
        // The reward comes from one of three sources: a package, repeated random draws, or a
        // single fixed or random reward.
        if (tbl_Shop.reward_packageId != 0)
        {
            // Package
            Table.tbl_ShopPackage tbl_ShopPackage = SingletonLocal<TableData>.Instance.FindShopPackage(tbl_Shop.reward_packageId);
            if (tbl_ShopPackage == null)
            {
                // ERROR
            }

            purchaseInfo.RewardList.AddRange(GetPackageRewardList(tbl_ShopPackage));
        }
        else if (tbl_Shop.reward_randomItemCount >= 1)
        {
            // 겜블 박스
            for (int i = 0; i < tbl_Shop.reward_randomItemCount; ++i)
            {
                ClientStructure.ShopRewardItemInfo rewardItem = GetRewardItem(tbl_Shop);
                purchaseInfo.RewardList.Add(rewardItem);
            }
        }
        else
        {
            ClientStructure.ShopRewardItemInfo rewardItem = GetRewardItem(tbl_Shop);
            purchaseInfo.RewardList.Add(rewardItem);
        }
        #endregion
        
        // The count is raised before the bonus check. Example: with bonus_requireCount 5, the
        // fifth purchase reaches 5, gets the bonus and resets to 0, so every fifth purchase earns
        // it.
        IncreaseHistory(tbl_Shop.id);
        // 구매 횟수에 따른 보너스
        if (tbl_Shop.bonus_requireCount != 0 && GetHistoryCount(tbl_Shop.id) >= tbl_Shop.bonus_requireCount)
        {
            ClientStructure.ShopRewardItemInfo rewardItem = new ClientStructure.ShopRewardItemInfo();
            rewardItem.Type = (ClientEnum.ShopRewardType)tbl_Shop.bonus_currencyType;
            rewardItem.Count = tbl_Shop.bonus_currencyValue;
            rewardItem.IsBonus = true;

            purchaseInfo.RewardList.Add(rewardItem);

            InitHistory(tbl_Shop.id);
        }

        #region GameDataManager에 보상 적용 및 클라 데이터 적용
        // Rewards are applied to the player data here, and the returned results go to _onComplete.
        List<ClientStructure.ShopResultInfo> clientResultInfoList = SingletonLocal<GameDataManager>.Instance.ApplyShopReward(purchaseInfo.RewardList);        
        #endregion

        _onComplete?.Invoke(ClientEnum.ErrorMessage.None, _shopID, clientResultInfoList);
    }

    /// <summary>
    /// A nonzero reward_randomItemType produces a random item whose id range, tier and grade come
    /// from tables; otherwise the reward is the entry's fixed currency type and amount.
    /// </summary>
    ClientStructure.ShopRewardItemInfo GetRewardItem(Table.tbl_Shop _tbl)
    {
        ClientStructure.ShopRewardItemInfo clientInfo = new ClientStructure.ShopRewardItemInfo();
        if (_tbl.reward_randomItemType != 0)
        {
            // Picks the gamble row for the player's level. Types 1 to 4 choose its id range; any
            // other nonzero type leaves the range at 0..0.
            Table.tbl_GambleBoxItem tbl_Gamble = SingletonLocal<TableData>.Instance.FindGambleBoxItemForPlayerLevel(SingletonLocal<GameDataManager>.Instance.GetCurLevel());
            int itemMin = 0;
            int itemMax = 0;
            if (_tbl.reward_randomItemType == 1)
            {
                itemMin = tbl_Gamble.gambleItemId_min;
                itemMax = tbl_Gamble.gambleItemId_max;
            }
            else if (_tbl.reward_randomItemType == 2)
            {
                itemMin = tbl_Gamble.summonItemId_min;
                itemMax = tbl_Gamble.summonItemId_max;
            }
            else if (_tbl.reward_randomItemType == 3)
            {
                itemMin = tbl_Gamble.battleItemId_min;
                itemMax = tbl_Gamble.battleItemId_max;
            }
            else if (_tbl.reward_randomItemType == 4)
            {
                itemMin = tbl_Gamble.diaItemId_min;
                itemMax = tbl_Gamble.diaItemId_max;
            }

            clientInfo.ItemID = NGUITools.RandomRange(itemMin, itemMax);

            
            #region 등급 체크
            // Every tier weight w becomes w + w * rateDrop. rateDrop is the player's dropRate stat
            // plus 1, or 0 when the stat is missing. Example: w 0.5 with dropRate 0.2 gives 0.5 +
            // 0.5 * 1.2 = 1.1.
            List<System.Decimal> rateList = new List<System.Decimal>();
            List<System.Decimal> shopRate = SingletonLocal<TableData>.Instance.GetShopTierList();
            System.Decimal rateDrop = new System.Decimal(0);
            // DropRate
            if (SingletonLocal<BattleDataManager>.Instance.playerStat != null && SingletonLocal<BattleDataManager>.Instance.playerStat.FinalDict != null && SingletonLocal<BattleDataManager>.Instance.playerStat.FinalDict.ContainsKey(ClientEnum.ModType.dropRate))
            {
                rateDrop = (System.Decimal)SingletonLocal<BattleDataManager>.Instance.playerStat.FinalDict[ClientEnum.ModType.dropRate]._val + 1;
            }
            for (int i = 0; i < shopRate.Count; i++)
            {
                rateList.Add(shopRate[i] + shopRate[i] * rateDrop * 1);
            }


            // The chosen index is zero-based, so 1 is added to make the tier, which is then raised
            // to the entry's minimum tier.
            int itemTier = SingletonLocal<GameDataManager>.Instance.RandomDecimalList(rateList.ToArray()) + 1;
            if (_tbl.reward_randdomItemTierMin > itemTier)
            {
                itemTier = _tbl.reward_randdomItemTierMin;
            }

            // The grade is based on the difficulty of the last cleared chapter, then raised to the
            // entry's minimum name grade.
            Table.tbl_Chapter lastChapterTbl = SingletonLocal<TableData>.Instance.FindChapter(SingletonLocal<GameDataManager>.Instance.GetLastClearChapterID());
            Table.tbl_ItemNamingGrade tbl_ItemGrade = SingletonLocal<TableData>.Instance.FindItemNamingGradeForDifficulty((ClientEnum.GradeType)lastChapterTbl.difficulty);
            ClientEnum.GradeType gradeType = SingletonLocal<GameDataManager>.Instance.CalculateGradeType(tbl_ItemGrade, true);
            if (_tbl.reward_randdomItemNameMin > (int)gradeType)
            {
                gradeType = (ClientEnum.GradeType)_tbl.reward_randdomItemNameMin;
            }

            clientInfo.Type = ClientEnum.ShopRewardType.Item;
            clientInfo.Tier = (ClientEnum.TierType)itemTier;
            clientInfo.Grade = gradeType;
            #endregion
        }
        else
        {
            clientInfo.Type = (ClientEnum.ShopRewardType)_tbl.reward_currencyType;
            clientInfo.Count = _tbl.reward_currencyValue;
        }

        return clientInfo;
    }

    List<ClientStructure.ShopRewardItemInfo> GetPackageRewardList(Table.tbl_ShopPackage _tbl)
    {
        List<ClientStructure.ShopRewardItemInfo> clientInfoList = new List<ClientStructure.ShopRewardItemInfo>();

        // There are three currency slots and five item slots; a type or id of 0 marks an empty
        // slot.
        if (_tbl.currency1_type != 0)
        {
            ClientStructure.ShopRewardItemInfo rewardItem1 = new ClientStructure.ShopRewardItemInfo();
            rewardItem1.Type = (ClientEnum.ShopRewardType)_tbl.currency1_type;
            rewardItem1.Count = _tbl.currency1_value;
            clientInfoList.Add(rewardItem1);
        }
        if (_tbl.currency2_type != 0)
        {
            ClientStructure.ShopRewardItemInfo rewardItem2 = new ClientStructure.ShopRewardItemInfo();
            rewardItem2.Type = (ClientEnum.ShopRewardType)_tbl.currency2_type;
            rewardItem2.Count = _tbl.currency2_value;
            clientInfoList.Add(rewardItem2);
        }
        if (_tbl.currency3_type != 0)
        {
            ClientStructure.ShopRewardItemInfo rewardItem3 = new ClientStructure.ShopRewardItemInfo();
            rewardItem3.Type = (ClientEnum.ShopRewardType)_tbl.currency3_type;
            rewardItem3.Count = _tbl.currency3_value;
            clientInfoList.Add(rewardItem3);
        }

        // One minimum grade, taken from the last cleared chapter, is computed once and applied to
        // every item slot below.
        Table.tbl_Chapter lastChapterTbl = SingletonLocal<TableData>.Instance.FindChapter(SingletonLocal<GameDataManager>.Instance.GetLastClearChapterID());
        Table.tbl_ItemNamingGrade tbl_ItemGrade = SingletonLocal<TableData>.Instance.FindItemNamingGradeForDifficulty((ClientEnum.GradeType)lastChapterTbl.difficulty);
        ClientEnum.GradeType gradeType = SingletonLocal<GameDataManager>.Instance.CalculateGradeType(tbl_ItemGrade, true);

        if (_tbl.item1_id != 0)
        {
            ClientStructure.ShopRewardItemInfo rewardItem4 = new ClientStructure.ShopRewardItemInfo();
            rewardItem4.Type = ClientEnum.ShopRewardType.Item;
            rewardItem4.ItemID = _tbl.item1_id;
            rewardItem4.Count = _tbl.item1_count;
            rewardItem4.Tier = (ClientEnum.TierType)_tbl.item1_tierGrade;
            rewardItem4.Grade = (ClientEnum.GradeType)_tbl.item1_nameGrade;
            // The table's name grade is kept only if it is not lower than that minimum.
            if (rewardItem4.Grade < gradeType)
            {
                rewardItem4.Grade = gradeType;
            }
            
            clientInfoList.Add(rewardItem4);
        }
        if (_tbl.item2_id != 0)
        {
            ClientStructure.ShopRewardItemInfo rewardItem5 = new ClientStructure.ShopRewardItemInfo();
            rewardItem5.Type = ClientEnum.ShopRewardType.Item;
            rewardItem5.ItemID = _tbl.item2_id;
            rewardItem5.Count = _tbl.item2_count;
            rewardItem5.Tier = (ClientEnum.TierType)_tbl.item2_tierGrade;
            rewardItem5.Grade = (ClientEnum.GradeType)_tbl.item2_nameGrade;
            if (rewardItem5.Grade < gradeType)
            {
                rewardItem5.Grade = gradeType;
            }

            clientInfoList.Add(rewardItem5);
        }
        if (_tbl.item3_id != 0)
        {
            ClientStructure.ShopRewardItemInfo rewardItem6 = new ClientStructure.ShopRewardItemInfo();
            rewardItem6.Type = ClientEnum.ShopRewardType.Item;
            rewardItem6.ItemID = _tbl.item3_id;
            rewardItem6.Count = _tbl.item3_count;
            rewardItem6.Tier = (ClientEnum.TierType)_tbl.item3_tierGrade;
            rewardItem6.Grade = (ClientEnum.GradeType)_tbl.item3_nameGrade;
            if (rewardItem6.Grade < gradeType)
            {
                rewardItem6.Grade = gradeType;
            }
            
            clientInfoList.Add(rewardItem6);
        }
        if (_tbl.item4_id != 0)
        {
            ClientStructure.ShopRewardItemInfo rewardItem7 = new ClientStructure.ShopRewardItemInfo();
            rewardItem7.Type = ClientEnum.ShopRewardType.Item;
            rewardItem7.ItemID = _tbl.item4_id;
            rewardItem7.Count = _tbl.item4_count;
            rewardItem7.Tier = (ClientEnum.TierType)_tbl.item4_tierGrade;
            rewardItem7.Grade = (ClientEnum.GradeType)_tbl.item4_nameGrade;
            if (rewardItem7.Grade < gradeType)
            {
                rewardItem7.Grade = gradeType;
            }
            
            clientInfoList.Add(rewardItem7);
        }
        if (_tbl.item5_id != 0)
        {
            ClientStructure.ShopRewardItemInfo rewardItem8 = new ClientStructure.ShopRewardItemInfo();
            rewardItem8.Type = ClientEnum.ShopRewardType.Item;
            rewardItem8.ItemID = _tbl.item5_id;
            rewardItem8.Count = _tbl.item5_count;
            rewardItem8.Tier = (ClientEnum.TierType)_tbl.item5_tierGrade;
            rewardItem8.Grade = (ClientEnum.GradeType)_tbl.item5_nameGrade;
            if (rewardItem8.Grade < gradeType)
            {
                rewardItem8.Grade = gradeType;
            }
            
            clientInfoList.Add(rewardItem8);
        }

        return clientInfoList;
    }

    /// <summary>
    /// Both arguments are ignored; the reward goes to the shop id stored in purchaseInfo by the
    /// last purchase start.
    /// </summary>
    public void OnShowAdComplete(Table.tbl_Shop _tbl, Action<ClientEnum.ErrorMessage> _onComplete)
    {
        ShowAdComplete();
    }

    public void OnCallBackOfferwall()
    {
        
    }
}
