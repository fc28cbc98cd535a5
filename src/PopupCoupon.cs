/*
 * Coupon entry popup. Enabling it sets the input placeholder and registers OnReward and OnFail as
 * CouponManager's callbacks. OK sends the typed code and shows the loading indicator, which both
 * callbacks hide again. A reward converts the server entries into shop reward items, applies them,
 * closes the popup, shows the result popup and refreshes the stage UI. A failure maps known codes
 * to localized toast messages.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SA.Common.Pattern;

public class PopupCoupon : PopupBase
{ 
  public UIInput input;
  public string couponID;

  void OnEnable()
  {
    input.defaultText = SingletonLocal<LanguageManager>.Instance.GetStr(865);

    // Plain assignment replaces any earlier handlers, so results go to this popup alone.
    Singleton<CouponManager>.Instance.OnReward = OnReward;
    Singleton<CouponManager>.Instance.OnFailed = OnFail;
  }

  public void Init()
  {
  }

  public void OnClickOk()
  {
    couponID = input.value;

    SingletonLocal<PopupManager>.Instance.ShowLoading(true);

    
    Singleton<CouponManager>.Instance.CouponCheck(couponID);
  }

  public void OnClickCancel()
  {
    gameObject.SetActive(false);
  }

  public void OnReward(CouponServerData.Reward[] _list)
  {
    List<ClientStructure.ShopRewardItemInfo> addList = new List<ClientStructure.ShopRewardItemInfo>();

    for(int i = 0; i < _list.Length; i++)
    {
      var item = new ClientStructure.ShopRewardItemInfo();
      // compIdx is cast straight to ShopRewardType, and compCnt becomes the count.
      item.Type = (ClientEnum.ShopRewardType)_list[i].compIdx;
      item.Count = _list[i].compCnt;

      addList.Add(item);
    }

    SingletonLocal<GameDataManager>.Instance.ApplyShopReward(addList);
    SingletonLocal<PopupManager>.Instance.ShowLoading(false);

    // Deactivated before the result popup opens and the stage info refreshes.
    gameObject.SetActive(false);

    SingletonLocal<PopupManager>.Instance.ShowCouponResultPopup(_list);
    SingletonLocal<StageUIManger>.Instance.UpdateInfo();
  }

  public void OnFail(string _code, string _desc)
  {
    SingletonLocal<PopupManager>.Instance.ShowLoading(false);

    string msg;

    switch(_code)
    {
      case "CUBU":
        msg = SingletonLocal<LanguageManager>.Instance.GetStr(1019);
      break;
      case "CUA":
        msg = SingletonLocal<LanguageManager>.Instance.GetStr(1020);
        break;
      case "CEA":
        msg = SingletonLocal<LanguageManager>.Instance.GetStr(1021);
        break;      
      case "IC":
        msg = SingletonLocal<LanguageManager>.Instance.GetStr(1022);
        break;      
      case "NEU":
        msg = SingletonLocal<LanguageManager>.Instance.GetStr(1023);
        break;      
      case "N":
        msg = SingletonLocal<LanguageManager>.Instance.GetStr(1024);
        break;

      default:
        // Unknown codes show the server text with the code, for example "desc text (XYZ)".
        msg = string.Format("{0} ({1})", _desc, _code);
        break;
    }
    SingletonLocal<PopupManager>.Instance.ShowToastMsg(msg);
  }
}
