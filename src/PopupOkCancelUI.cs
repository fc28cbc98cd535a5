/*
 * Two-button confirmation popup. Init stores the title, the text and both callbacks. Each button
 * runs its callback if one is set, then deactivates the popup rather than destroying it.
 */
using UnityEngine;
using System;

public class PopupOkCancelUI : PopupBase
{
  public UILabel      titleLabel;
  public UILabel      descLabel;

  System.Action onOk;
  System.Action onCancel;

  public void Init(string _title, string _desc, System.Action _ok, System.Action _cancel)
  {
    onOk       = _ok;
    onCancel   = _cancel;
    titleLabel.text = _title;
    descLabel.text  = _desc;
  }

  public void OnClickOk()
  {
    if(onOk != null)
    {
      onOk();
    }

    gameObject.SetActive(false);
  }

  public void OnClickCancel()
  {
    if(onCancel != null)
    {
      onCancel();
    }

    gameObject.SetActive(false);
  }
} 
