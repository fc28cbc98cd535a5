/*
 * Keeps one scene-surviving manager that connects the battle stage to game data, stage UI, popups,
 * ads and analytics. Init starts a one-shot AdTimer that sets isAdReady after
 * g_Arg.midAdLimitTime. CheckBecomeAD then uses up that flag and restarts the timer, which limits
 * mid-game ads to one per interval. Item sales and equipment changes go to GameDataManager first,
 * then StageUIManger is refreshed so the UI shows the new state. The logging methods turn typed
 * events into string name and value pairs, and the two SendRetention overloads pass them to the
 * analytics plugin.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Table;
using System;
using Client;
using SA.Common.Pattern;
public class GameManager : SingletonLocal<GameManager>
{

    public BattleStageManager battleStage;
    public BattlePvpManager battlePvp;

    public bool isCompanyAdSuccess = false;

    /// <summary>
    /// Guards Init so only one AdTimer is started, however often Init is called.
    /// </summary>
    private bool isInit = false;
    /// <summary>
    /// Set by AdTimer and cleared by CheckBecomeAD; while false, no mid-game ad can be requested.
    /// </summary>
    private bool isAdReady = false;
    public string marketUrl;
    
    
    void Start()
    {
        // Keeps this object and its running coroutines alive across scene loads.
        DontDestroyOnLoad(this);
    }

    public void Init()
    {
        if (!isInit)
        {
            isInit = true;
            StartCoroutine(AdTimer());
            
        }
        
    }

    /// <summary>
    /// Holds the last speed accepted by SetPlaySpeed, always between 1 and
    /// g_Arg.tapBoosterSpeedMax.
    /// </summary>
    private float playerAtkSpd = 1;

    public void OpenReviewPage()
    {
		Application.OpenURL(marketUrl);
    }

    IEnumerator MemoryCheck() {
		while (true) {
            yield return new WaitForSeconds(5f);
            // Passing true makes GetTotalMemory wait for a garbage collection before measuring.
            var startBytes = System.GC.GetTotalMemory(true);
        }
    }

    /// <summary>
    /// Runs once per start; the next interval begins only when CheckBecomeAD starts the coroutine
    /// again.
    /// </summary>
    IEnumerator AdTimer()
    {
        yield return new WaitForSeconds(g_Arg.midAdLimitTime);
        isAdReady = true;
    }

    /// <summary>
    /// The level check decides only whether an ad is shown. The flag is cleared and the timer
    /// restarted either way. So a player below g_Arg.midAdLimitLevel still uses up the interval and
    /// sees no ad.
    /// </summary>
    public void CheckBecomeAD()
    {
        if (isAdReady && !SingletonLocal<GameDataManager>.Instance.GetAccountInfo().IsRemoveAd)
        {
            if (SingletonLocal<GameDataManager>.Instance.GetCurLevel() >= g_Arg.midAdLimitLevel)
            {
                BC21ADLib.ReqADMid(BC21ADLib.AniType.none);
            }
            isAdReady = false;
            StartCoroutine(AdTimer());
        }
    }
    public void ShowExitAD()
    {
        // Players who removed ads get an exit confirmation popup instead, built from strings 1084
        // and 1085, and its OK button quits the app.
        if (!SingletonLocal<GameDataManager>.Instance.GetAccountInfo().IsRemoveAd)
        {
            BC21ADLib.ReqADEnd();
        }
        else
        {
            SingletonLocal<PopupManager>.Instance.ShowOkCancelPopup(
                  SingletonLocal<LanguageManager>.Instance.GetStr(1084),
                  SingletonLocal<LanguageManager>.Instance.GetStr(1085), OnClickExit, null);
        }
        

    }

    public void OnClickExit()
    {
        Application.Quit();
    }

    public void UpdateInfo()
    {
        SingletonLocal<StageUIManger>.Instance.UpdateInfo();
    }

    /// <summary>
    /// Sells through GameDataManager, adds the returned amount as gold, saves, and refreshes the
    /// UI. The toast appears even when nothing was earned. "N0" formats 12345 as "12,345" in an
    /// English culture. Returns true only when the sale earned more than 0.
    /// </summary>
    public bool SellItem(UInt64 _serialNo)
    {
        uint money = SingletonLocal<GameDataManager>.Instance.SellItem(_serialNo);
        SingletonLocal<GameDataManager>.Instance.AddGold((int)money);
        SingletonLocal<GameDataManager>.Instance.SaveAccountInfo();
        SingletonLocal<StageUIManger>.Instance.UpdateInfo();

        SingletonLocal<StageUIManger>.Instance.ShowTempPopup(money.ToString("N0") + " " + SingletonLocal<LanguageManager>.Instance.GetStr(705));

        if (money > 0)
            return true;

        return false;
    }

    /// <summary>
    /// Sells in bulk through GameDataManager with the given minimum level, tier and grade, then
    /// refreshes the UI. The result is passed back to the caller unchanged.
    /// </summary>
    public ClientStructure.ItemSellResult SellItemList(int _minLevel, ClientEnum.TierType _minTier, ClientEnum.GradeType _minGrade)
    {
        ClientStructure.ItemSellResult result = SingletonLocal<GameDataManager>.Instance.SellItemList(_minLevel, _minTier, _minGrade, true);
        SingletonLocal<StageUIManger>.Instance.UpdateInfo();
        return result;
    }

    public ClientEnum.ErrorMessage EquippedChange(UInt64 _serialNo)
    {
        // Fight power is read before the change so ShowBattlePointUpdate can show both the old and
        // the new value.
        double curPower = battleStage.player.stat.FightPowerAll;
        ClientEnum.ErrorMessage recode = SingletonLocal<GameDataManager>.Instance.EquippedChange(_serialNo);

        if (recode == ClientEnum.ErrorMessage.OK)
        {
            UpdateCharacterParts();
            SingletonLocal<StageUIManger>.Instance.ShowBattlePointUpdate(curPower, battleStage.player.stat.FightPowerAll);
            SingletonLocal<StageUIManger>.Instance.HideUI(UIType.ItemCompare);
        }
        else
        {
            SingletonLocal<StageUIManger>.Instance.ShowTempPopup(Client.Util.GetErrorMessage(recode));
        }

        return recode;
    }

    /// <summary>
    /// Rebuilds the player's visible parts from its equipped list, then refreshes the stage UI.
    /// Setting isDirtyInfo tells GameDataManager that account info has changed.
    /// </summary>
    public void UpdateCharacterParts()
    {
        battleStage.player.UpdateParts(battleStage.player.stat.EquippedItemList, false);

        // UI에 업데이트 요청
        SingletonLocal<StageUIManger>.Instance.UpdateInfo();
        SingletonLocal<StageUIManger>.Instance.UpdateParts();

        SingletonLocal<GameDataManager>.Instance.isDirtyInfo = true;
    }
    public void PressTapAttack()
    {
        if (battleStage != null)
        {
            battleStage.TapAttack();
        }
	}

    public void SetPlaySpeed(float _spd)
    {
        // Example: 0.5 becomes 1, and if tapBoosterSpeedMax is 3, then 5 becomes 3. The value is
        // stored even when no player exists, but it is not applied until SetPlaySpeed runs again.
        playerAtkSpd = Mathf.Clamp(_spd, 1f, g_Arg.tapBoosterSpeedMax);
        if (battleStage != null && battleStage.player != null)
        {
           battleStage.player.AddAtkSpd = playerAtkSpd;
        }

    }

    public void GoBoss()
    {
        battleStage.GoBoss();
    }

	public void CheckTimeEvent()
	{
		// The callback is registered before CheckEvent, so a result delivered during the check
		// still reaches OnTimeEventReward.
		Singleton<TimeEventManager>.Instance.OnHasEvent = OnTimeEventReward;
		Singleton<TimeEventManager>.Instance.CheckEvent();
	}

	public void OnTimeEventReward(DataServerEvent _result)
	{
		// A null or empty reward list returns early: nothing is applied and no popup is shown.
		if (_result.compList == null || _result.compList.Length == 0) return;

        List<ClientStructure.ShopRewardItemInfo> info = new List<ClientStructure.ShopRewardItemInfo>();
		for (int i = 0; i < _result.compList.Length; ++i) {
            var item = new ClientStructure.ShopRewardItemInfo();
            // compIdx is cast directly to ShopRewardType, so the server's indices must match that
            // enum's values.
            item.Type = (ClientEnum.ShopRewardType)_result.compList[i].compIdx;
            item.Count = _result.compList[i].compCnt;
            info.Add(item);
		}

        // Rewards are applied to the data before the popup and the UI refresh, so both show the
        // new totals.
        SingletonLocal<GameDataManager>.Instance.ApplyShopReward(info);

        SingletonLocal<PopupManager>.Instance.ShowTimeEventRewardPopup(_result);
        SingletonLocal<StageUIManger>.Instance.UpdateInfo();
	}

    public void ShowErrMsgPopup(ClientEnum.ErrorMessage _msg)
    {
        SingletonLocal<StageUIManger>.Instance.ShowTempPopup(_msg);
    }
  
    public void SendLogLevelUp(int _level)
    {
        SendRetention(DataLogType.CharLevel.ToString(), _level.ToString());
    }

    public void SendLogStatLevel(int _statId, int _level)
    {
        SendRetention(DataLogType.StatLevel.ToString() + "_" + _statId.ToString(), _level.ToString());
    }

    public void SendLogPvpGrade(int _id)
    {
        SendRetention(DataLogType.PvpGrade.ToString() + "_" + _id.ToString());
    }

    public void SendLogPurchased(int _id)
    {
        SendRetention(DataLogType.Purchased.ToString(), _id.ToString());
    }

    public void SendLogDiaGamble(int _count)
    {
        SendRetention(DataLogType.Dia_Gamble.ToString(), _count.ToString());
    }

    public void SendLogDiaEnchant(int _count)
    {
        SendRetention(DataLogType.Dia_Enchant.ToString(), _count.ToString());
    }

    /// <summary>
    /// Only grades of Rare or above and tiers of Silver or above are logged; anything lower stays 0
    /// and is skipped. Example: Item_Gamble_Grade with a Rare item of a tier below Silver sends
    /// only Item_Gamble_Grade. Log types not handled by the switch send nothing.
    /// </summary>
    public void SendLogItem(DataLogType type, ClientStructure.EquipmentItem _item)
    {
        int grade = 0;
        int tier = 0;

        if (_item.Grade >= ClientEnum.GradeType.Rare) grade = (int)_item.Grade;
        if (_item.Tier >= ClientEnum.TierType.Silver) tier = (int)_item.Tier;

        switch (type)
		{
			case DataLogType.Item_Cube_Grade:
				if (grade != 0) SendRetention(DataLogType.Item_Cube_Grade.ToString(), grade.ToString());
				if (tier != 0) SendRetention(DataLogType.Item_Cube_Tier.ToString(), tier.ToString());
				break;

			case DataLogType.Item_Gamble_Grade:
				if (grade != 0) SendRetention(DataLogType.Item_Gamble_Grade.ToString(), grade.ToString());
				if (tier != 0) SendRetention(DataLogType.Item_Gamble_Tier.ToString(), tier.ToString());
				break;

			case DataLogType.Item_Monster_Grade:
				if (grade != 0) SendRetention(DataLogType.Item_Monster_Grade.ToString(), grade.ToString());
				if (tier != 0) SendRetention(DataLogType.Item_Monster_Tier.ToString(), tier.ToString());
				break;

			case DataLogType.Item_Shop_Grade:
				if (grade != 0) SendRetention(DataLogType.Item_Shop_Grade.ToString(), grade.ToString());
				if (tier != 0) SendRetention(DataLogType.Item_Shop_Tier.ToString(), tier.ToString());
				break;
        }
    }

    public void SendLog(DataLogType _type, string _param = "")
    {
        // A null or empty parameter uses the overload that sends the event name only.
        if (string.IsNullOrEmpty(_param)){
            SendRetention(_type.ToString());
		}else{
            SendRetention(_type.ToString(), _param);
		}
    }
    void SendRetention(string _type){

        IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.retention(_type);
    }
    void SendRetention(string _type, string _val){

        IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.retention(_type, _val);
    }

}
