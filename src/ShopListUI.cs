/*
 * Fills one shop row from a tbl_Shop entry: title, description, icon, buy or ad button, cost,
 * badge, purchase limit and bonus progress. Ad rows whose ad timer is unavailable refresh their
 * timer text once per real second from Update. Clicks are forwarded to ShopUI, and UpdateInfo
 * reruns Init with the stored entry.
 */
using ClientEnum;
using ClientStructure;
using DG.Tweening;
using Table;
using UnityEngine;

public class ShopListUI : MonoBehaviour
{
	[SerializeField]	public	UILabel		tierLabel= null;
	[SerializeField]	public	UILabel		lvLabel= null;
	[SerializeField]	public	UISprite	iconSprite= null;
	[SerializeField]	public	UIScaler	uiScaler= null;
	[SerializeField]	public	UILabel		titleLabel= null;
	[SerializeField]	public	UILabel		descLabel= null;
	[SerializeField]	public	UISprite	badgeIconSprite= null;
	[SerializeField]	public	UILabel		badgeLabel= null;
	[SerializeField]	public	UIButton	purchaseBtn= null;
	[SerializeField]	public	UISprite	costIconSprite= null;
	[SerializeField]	public	UILabel		costLabel= null;
	[SerializeField] 	public	UIButton 	showAdBtn= null;
	[SerializeField] 	public	UILabel 	adLabel= null;
	[SerializeField] 	public	UILabel 	timerLabel= null;
	[SerializeField]	public	GameObject	progressObj = null;
	[SerializeField]	public	UILabel		progressLabel= null;
	[SerializeField]	public	UISprite	progressBar= null;
	
	/// <summary>
	/// Set by Init; UpdateInfo and both click handlers need Init to have run first.
	/// </summary>
	private tbl_Shop 		tblData;
	private AdTimer			adTimer;
	
	private GameObject 		shopObj;
	
	/// <summary>
	/// Unscaled seconds since the last timer refresh; reset at 1 so UpdateTimer runs about once per
	/// second.
	/// </summary>
	private float			coolTimeElaps;
	private bool			isTimerUpdate = false;
	
	public void Init(tbl_Shop _tbl)
	{
		tblData = _tbl;
		
		titleLabel.text = SingletonLocal<LanguageManager>.Instance.GetStr(tblData.name);
		descLabel.text = SingletonLocal<LanguageManager>.Instance.GetStr(tblData.desc);
		
		timerLabel.gameObject.SetActive(false);
		
		if (_tbl.list_type == 1)
		{
			iconSprite.spriteName = tblData.icon_name;
			iconSprite.MakePixelPerfect();
		}
		else if (_tbl.list_type == 2)
		{
			// The prefab icon is created once per row and reused by later Init calls; a missing
			// resource under Shop/ leaves the row without an icon.
			if(shopObj == null)
			{
				GameObject rsc = Resources.Load("Shop/"+tblData.icon_name) as GameObject;
				if(rsc != null)
				{
					shopObj = GameObject.Instantiate(rsc);
					Client.Util.ChangeParent(this.transform, shopObj.transform, false);
				}
			}
		}
		
		if(tblData.ad_use == 1)
		{
			purchaseBtn.gameObject.SetActive(false);
			showAdBtn.gameObject.SetActive(true);
			showAdBtn.isEnabled = true;
			adTimer = SingletonLocal<ShopDataManager>.Instance.GetAdTimer( tblData.id );
			// While the ad is disabled or cooling down, the buy button replaces the ad button and
			// the per-second timer refresh is switched on.
			if(adTimer.IsEnable == false || adTimer.IsCoolTime == true)
			{
				isTimerUpdate = true;
				purchaseBtn.gameObject.SetActive(true);
				showAdBtn.gameObject.SetActive(false);
			}
			
			UpdateTimer();
		}
		else
		{
			purchaseBtn.gameObject.SetActive(true);
			showAdBtn.gameObject.SetActive(false);
		}
		
		// Cash icons depend on the current language, and any language not listed falls back to the
		// default icon; cost types not listed keep the previous sprite.
		switch((ShopCostType)tblData.cost_currencyType){
		case ShopCostType.Gold:
      	    costIconSprite.spriteName = "icon_gold";
			break;
		case ShopCostType.Dia:
      	    costIconSprite.spriteName = "icon_diamond";
			break;
		case ShopCostType.Hornor:
			costIconSprite.spriteName = "icon_p8_badge";
			break;
		case ShopCostType.Cash:
			switch(SingletonLocal<LanguageManager>.Instance.currentLanguage){
			case LanguageManager.LanguageType.Kor:
				costIconSprite.spriteName = "icon_p7_won";
				break;
			case LanguageManager.LanguageType.Jpn:
				costIconSprite.spriteName = "icon_p7_won_jp";
				break;
			case LanguageManager.LanguageType.Taiwan:
				costIconSprite.spriteName = "icon_p7_won_ta";
				break;
			default:
				costIconSprite.spriteName = "icon_p7_won_us";
				break;
			}
			break;
		}
		costIconSprite.MakePixelPerfect();
		
		if(tblData.cost_currencyType == (int)ShopCostType.Cash)
		{
			// Korean prices are formatted with N0 grouping (12000 shows as 12,000 in
			// comma-grouping cultures); other languages show their own table value through plain
			// ToString.
			int cost = (int)tblData.cost_currencyValue;
			costLabel.text = cost.ToString("N0");
			switch(SingletonLocal<LanguageManager>.Instance.currentLanguage){
			case LanguageManager.LanguageType.Kor:
				costLabel.text = cost.ToString("N0");
				break;
			case LanguageManager.LanguageType.Jpn:
				costLabel.text = tblData.cost_currencyValue_jp.ToString();
				break;
			case LanguageManager.LanguageType.Taiwan:
				costLabel.text = tblData.cost_currencyValue_ta.ToString();
				break;
			default:
				costLabel.text = tblData.cost_currencyValue_us.ToString();
				break;
			}
		}
		else
		{
			int cost = (int)tblData.cost_currencyValue;
			costLabel.text = cost.ToString("N0");
		}


		if (string.IsNullOrEmpty(tblData.icon_badgeName))
		{
      	    badgeIconSprite.gameObject.SetActive(false);
		}
		else
		{
	        badgeIconSprite.gameObject.SetActive(true);
			badgeIconSprite.spriteName = tblData.icon_badgeName;
		}
		
		// 벨런스의 제한이 존재할 경우
		if( tblData.buy_limitCount > 0 )
		{
			timerLabel.gameObject.SetActive(true);
			
			int count = SingletonLocal<ShopDataManager>.Instance.GetHistoryCount( tblData.id );
			timerLabel.text = count.ToString() + " / " + tblData.buy_limitCount.ToString();
		}
		
		// 이벤트 해당상품
		if (tblData.bonus_requireCount != 0)
		{
			progressObj.SetActive(true);
			int count = SingletonLocal<ShopDataManager>.Instance.GetHistoryCount( tblData.id );
			int limit = tblData.bonus_requireCount;
			progressLabel.text = count.ToString() + " / " + limit.ToString();
			// Fill is count over limit, so 2 of 5 gives 0.4; the value is not clamped.
			progressBar.fillAmount = (float)count/(float)limit;
		}
		else
		{ 
			progressObj.SetActive(false);
		}
		
	}
	
	private void Update()
	{
		// Uses unscaled time, so pauses and time scale do not slow the countdown.
		if (isTimerUpdate == true)
		{
			coolTimeElaps += Time.unscaledDeltaTime;
			if(coolTimeElaps >= 1)
			{
				coolTimeElaps = 0;
				if (adTimer != null)
				{
					UpdateTimer();
				}
			}
		}
	}
	
	private void UpdateTimer()
	{
		// Needs adTimer, which Init assigns before the first call. The ad count shows as
		// [shown/max], and the cooldown text appears only while the ad is disabled or cooling.
		string strAdCount = "["+adTimer.ShowCount + "/" + adTimer.MaxCount+"]";
		if(adTimer.IsEnable == false)
		{
			timerLabel.text = SingletonLocal<LanguageManager>.Instance.GetStr(810)+" "+adTimer.CoolTimeStr;
			isTimerUpdate = true;
			timerLabel.gameObject.SetActive(true);
		}
		else if(adTimer.IsCoolTime == true)
		{
			timerLabel.text = SingletonLocal<LanguageManager>.Instance.GetStr(810)+" "+adTimer.CoolTimeStr;
			isTimerUpdate = true;
			timerLabel.gameObject.SetActive(true);
		}
		
		adLabel.text = strAdCount;
	}
	
	public void UpdateInfo()
	{
		Init( tblData );
	}
	
	public void OnClickPurchase()
	{
		// Gold rewards are refused when they would reach the cap: with a cap of 1000, gold 900 and
		// a reward of 100, the sum equals the cap and a toast is shown.
		if(tblData.reward_currencyType == (int)ShopRewardType.Gold)
		{
			int curGold = SingletonLocal<GameDataManager>.Instance.GetCurGold();
			if(curGold + tblData.reward_currencyValue >= g_Arg.maxGold)
			{
				SingletonLocal<PopupManager>.Instance.ShowToastMsg(SingletonLocal<LanguageManager>.Instance.GetStr(1099));
				return;
			}
		}
		
		SingletonLocal<StageUIManger>.Instance.GetUI<ShopUI>(UIType.Shop).OnClickPurchasedItem( tblData );
	}
	
	public void OnClickShowAd()
	{
		SingletonLocal<StageUIManger>.Instance.GetUI<ShopUI>(UIType.Shop).OnClickShowAd ( tblData );
	}
}
