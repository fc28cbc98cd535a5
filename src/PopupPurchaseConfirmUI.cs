/*
 * Purchase confirmation popup built from a shop table row. It shows the item's localized name
 * followed by a localized confirm line, a currency icon chosen by cost type, and the cost as a
 * negative amount. Either button runs its callback if one is set, then destroys the popup object.
 */
using UnityEngine;
using Table;
using System;

using ClientEnum;

public class PopupPurchaseConfirmUI : PopupBase
{
  public UILabel      titleLabel;
  public UILabel      descLabel;
  public UISprite     iconSprite;
  public UILabel      costLabel;

  System.Action onOk;
  System.Action onCancel;

  public void Init(tbl_Shop _tbl, System.Action _ok, System.Action _cancel)
  {
    onOk     = _ok;
    onCancel = _cancel;
    
    descLabel.text = SingletonLocal<LanguageManager>.Instance.GetStr(_tbl.name) + "\n" + SingletonLocal<LanguageManager>.Instance.GetStr(1025);

    // A currency type outside these four cases leaves the sprite name as it was.
    switch((ShopCostType)_tbl.cost_currencyType)
    {
      case ShopCostType.Gold:   iconSprite.spriteName = "icon_gold"; break;
      case ShopCostType.Dia:    iconSprite.spriteName = "icon_diamond"; break;
      case ShopCostType.Hornor: iconSprite.spriteName = "icon_p8_badge"; break;
      case ShopCostType.Cash:   iconSprite.spriteName = "icon_p7_won"; break;
    }
    
    // For example, a cost of 12000 shows as "-12,000" with the current culture's digit grouping.
    costLabel.text = "-" + _tbl.cost_currencyValue.ToString("N0");
  }

  public void OnClickOk()
  {
    if(onOk != null)
    {
      onOk();
    }

    Destroy(gameObject);
  }

  public void OnClickCancel()
  {
    if(onCancel != null)
    {
      onCancel();
    }

    Destroy(gameObject);
  }
} 
