/*
 * Opens popups as children of this manager and pushes each one onto objQ, which records the order
 * for back-key handling. The ok, ok-cancel, purchase, toast and time-event popups are new
 * instances of prefab references. The coupon, result and shop sale popups reuse one shared
 * instance that is only activated. OnBackBtn closes the top entry of the stack. It first drops
 * entries that were destroyed or already hidden, so popups closed by their own buttons need no
 * other cleanup.
 */
using SA.Common.Pattern;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopupManager : SingletonLocal<PopupManager>
{
    public Transform uiRoot;
    public GameObject NetLoadingObj;
    public TempPopup ToastPopupObj;
    public PopupOkUI okPopupUI;
    public PopupOkCancelUI okCancelPopupUI;
    public PopupPurchaseConfirmUI purchaseConfirmPopupUI;
    public PopupCoupon popupCoupon;
    public ShopResultUI resultUI;
    public PopupShopSaleUI shopSaleUI;

	//스택으로 Back키 누르면 마지막에 연 팝업부터 닫음
	public Stack<PopupBase> objQ = new Stack<PopupBase>();

    public void Start()
    {
        // Persists across scenes, so the popup fields and the stack outlive scene changes.
        DontDestroyOnLoad(this);
        ShowLoading(false);
        // Replaces the stack, which discards anything pushed before Start ran.
        objQ = new Stack<PopupBase>();
    }


    public void Init()
    {
    }
   
    private void FindUIRoot()
    {
        // Looked up by name. If nothing is found, the previous uiRoot is kept.
        GameObject uiRootObj = GameObject.Find("UI Root");
        if (uiRootObj != null)
        {
            uiRoot = uiRootObj.transform;
        }
    }

    public void ChangeScene()
    {
        FindUIRoot();
    }
    

    public void ShowLoading(bool _isShow = true)
    {
        if (NetLoadingObj != null)
        {

            NetLoadingObj.SetActive(_isShow);

        }
        
    }
    
    /// <summary>
    /// Toasts are never pushed onto objQ, so the back key does not close them.
    /// </summary>
    public void ShowToastMsg(string _msg)
    {
      
        TempPopup popup = Instantiate(ToastPopupObj);
        Client.Util.ChangeParent(transform, popup.transform, false);
        popup.gameObject.SetActive(true);
        popup.SetMessage(_msg);
    }

    /// <summary>
    /// The popup is returned so callers can adjust it after opening, for example by setting
    /// isBackKey.
    /// </summary>
    public PopupOkUI ShowOkPopup(string _title , string _desc , string _btn , Action _ok)
    {
        PopupOkUI ui = Instantiate(okPopupUI);
        Client.Util.ChangeParent(transform, ui.transform, false);
        ui.Init(_title, _desc, _btn, _ok);
        ui.gameObject.SetActive(true);
        objQ.Push(ui);
        return ui;
    }

    public PopupOkCancelUI ShowOkCancelPopup(string _title, string _desc, Action _ok, Action _cancel = null)
    {
        PopupOkCancelUI ui = Instantiate(okCancelPopupUI);
        Client.Util.ChangeParent(transform, ui.transform, false);
        ui.Init(_title, _desc, _ok, _cancel);
        ui.gameObject.SetActive(true);
        objQ.Push(ui);
        return ui;
    }

    public void ShowPurchaseConfirmPopup(Table.tbl_Shop _tbl, Action _ok, Action _cancel = null)
    {
        PopupPurchaseConfirmUI ui = Instantiate(purchaseConfirmPopupUI);
        Client.Util.ChangeParent(transform, ui.transform, false);
        ui.Init(_tbl, _ok, _cancel);
        ui.gameObject.SetActive(true);
        objQ.Push(ui);
    }

    public void ShowCouponPopup()
    {
        popupCoupon.gameObject.SetActive(true);
        popupCoupon.Init();
        objQ.Push(popupCoupon);
    }
    public void ShowCouponResultPopup(CouponServerData.Reward[] _list)
    {
        // resultUI is shared, so showing it again pushes the same instance a second time.
        // OnBackBtn later removes the duplicate once the popup is hidden.
        resultUI.gameObject.SetActive(true);
        resultUI.InitCouponReward(_list);
        objQ.Push(resultUI);
    }

    public void ShowAdRewardPopup(ClientStructure.ShopResultInfo _info)
    {
        resultUI.gameObject.SetActive(true);
        resultUI.InitAdReward(_info);
        objQ.Push(resultUI);
    }

    public void ShowRestRewardPopup(int _count)
    {
        resultUI.gameObject.SetActive(true);
        resultUI.InitRestReward(_count);
        objQ.Push(resultUI);
    }

	public void ShowLikeRewardPopup(int _count)
	{
		resultUI.gameObject.SetActive(true);
		resultUI.InitLikeReward(_count);
		objQ.Push(resultUI);
	}


	/// <summary>
	/// Uses its own copy of resultUI with isDestroy set, so the back key destroys it instead of
	/// hiding the shared one.
	/// </summary>
	public void ShowTimeEventRewardPopup(DataServerEvent _info)
	{
		var ui = Instantiate(resultUI);
		Client.Util.ChangeParent(transform, ui.transform, false);

		List<CouponServerData.Reward> tmpList = new List<CouponServerData.Reward>();
		for (int i = 0; i < _info.compList.Length; ++i)
		{
			CouponServerData.Reward tmpData = new CouponServerData.Reward(_info.compList[i].compIdx, _info.compList[i].compCnt, _info.compList[i].compDesc);
			tmpList.Add(tmpData);
		}

		ui.InitTimeEventReward(tmpList.ToArray());
		ui.isDestroy = true;
		ui.gameObject.SetActive(true);

		var panel = ui.GetComponent<UIPanel>();
		if (panel != null)
			panel.depth = panel.depth + objQ.Count;

		objQ.Push(ui);
	}

  
    public void ShowShopReward(int _tblID , List<ClientStructure.ShopResultInfo> _list, Action _onClickOk = null)
    {
        resultUI.gameObject.SetActive(true); 
         
        resultUI.Init(_tblID ,_list, _onClickOk);
        objQ.Push(resultUI);
    }
    public void ShowShopSale(int _tblID, Action _onClose)
    {
        shopSaleUI.gameObject.SetActive(true);
        shopSaleUI.Init(_tblID, _onClose);
        objQ.Push(shopSaleUI);
    }

    /// <summary>
    /// Only hides the popup; its stack entry is removed later when OnBackBtn finds it inactive.
    /// </summary>
    public void HideShopSale()
    {
        shopSaleUI.gameObject.SetActive(false);
    }

    public void ShowToastMsg(ClientEnum.ErrorMessage _errMsg)
    {
        ShowToastMsg(Client.Util.GetErrorMessage(_errMsg));
    }

    /// <summary>
    /// A failed purchase shows its error as a toast, and a success shows the reward popup. The
    /// stage UI is refreshed in both cases.
    /// </summary>
    public void OnCallbackPurchase(ClientEnum.ErrorMessage _result , int _tblID , List<ClientStructure.ShopResultInfo> _list)
    {
        if (_result != ClientEnum.ErrorMessage.OK)
        {
            ShowToastMsg(_result);
        }
        else
        {
            ShowShopReward(_tblID, _list, null);
        }
        SingletonLocal<StageUIManger>.Instance.UpdateInfo();

    }


    /// <summary>
    /// Returns true when a popup was closed. Returns false when no open popup is left, or when the
    /// top popup has isBackKey off; that popup stays on the stack.
    /// </summary>
    public bool OnBackBtn()
    {
        // 자기 버튼으로 이미 닫힌 팝업은 건너뜀
        while (objQ.Count > 0 && (objQ.Peek() == null || !objQ.Peek().gameObject.activeSelf))
            objQ.Pop();
        if (objQ.Count > 0) {
			PopupBase obj = objQ.Peek();
            if (!obj.isBackKey)
                return false;
            objQ.Pop();

            if (obj.isDestroy)
            {
                Destroy(obj.gameObject);
            }
            else
            {
                obj.gameObject.SetActive(false);
             
            }
            
            return true;
        }
		return false;
    }
}
