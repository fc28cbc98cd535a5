/*
 * Sale popup showing a single shop row looked up by id. The stored onClose callback runs both on
 * the close button and whenever the object is disabled another way.
 */
using UnityEngine;

public class PopupShopSaleUI : PopupBase
{
  public ShopListUI itemInfoUI;
  public System.Action onClose;

  public void Init(int _id, System.Action _onClose)
  {
    onClose = _onClose;

    var tbl = SingletonLocal<TableData>.Instance.FindShop(_id);

    itemInfoUI.Init(tbl);
  }

  public void OnClose()
  {
    gameObject.SetActive(false);
  }

  public void OnClickClose()
  {
    if(onClose != null)
    {
      onClose();
    }
    // Cleared before deactivating, so OnDisable does not run the callback a second time.
    onClose = null;
    gameObject.SetActive(false);
  }

  public void OnDisable()
  {
    if( onClose != null )
    {
      onClose();
    }
  }
}
