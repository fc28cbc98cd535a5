/*
 * One-button message popup. Init sets the title, text and button caption, using a localized
 * default caption when _btn is null or empty. OK runs the callback if one is set, then deactivates
 * the popup.
 */
using UnityEngine;
using System;

public class PopupOkUI : PopupBase
{
  public UILabel      titleLabel;
  public UILabel      descLabel;
  public UILabel      btnLabel;

  System.Action onOk;

  public void Init(string _title, string _desc, string _btn, System.Action _ok)
  {
    onOk       = _ok;
    titleLabel.text = _title;
    descLabel.text  = _desc;

    if (String.IsNullOrEmpty(_btn) == true)
      btnLabel.text = SingletonLocal<LanguageManager>.Instance.GetStr(815);
    else
      btnLabel.text = _btn;
  }

  public void OnClickOk()
  {
    if(onOk != null)
    {
      onOk();
    }

    gameObject.SetActive(false);
  }
} 
