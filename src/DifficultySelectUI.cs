/*
 * One tab in the difficulty list. Init writes the localized grade name in that grade's color from
 * ColorPrefab and gives the tab its on sprite only when it is the current difficulty. A click
 * passes the tab itself to whoever subscribed to OnClick.
 */
using UnityEngine;
using System;

public class DifficultySelectUI : MonoBehaviour {
	
	public UIButton button;
    public BoxCollider2D boxCollider;

    public UILabel label;

    public MapSelectUI mapSelectUI;


    /// <summary>
    /// The sender is passed so one handler can serve all tabs and read their difficulty field.
    /// </summary>
    public Action<DifficultySelectUI> OnClick;

    public ClientEnum.GradeType difficulty;
	
	/// <summary>
	/// _cur is the difficulty now selected; only the tab whose value equals it gets the on sprite.
	/// </summary>
	public void Init(ClientEnum.GradeType _difficulty, ClientEnum.GradeType _cur){
		difficulty = _difficulty;
        switch (difficulty)
        {
            case ClientEnum.GradeType.Normal:
                label.text = Client.Util.ColorString(SingletonLocal<LanguageManager>.Instance.GetStr(280), SingletonLocal<ColorPrefab>.Instance.gradeNormal);
                break;
            case ClientEnum.GradeType.Nightmare:
                label.text = Client.Util.ColorString(SingletonLocal<LanguageManager>.Instance.GetStr(281), SingletonLocal<ColorPrefab>.Instance.gradeNightmare);
                break;
            case ClientEnum.GradeType.Hell:
                label.text = Client.Util.ColorString(SingletonLocal<LanguageManager>.Instance.GetStr(282), SingletonLocal<ColorPrefab>.Instance.gradeHell);
                break;
            case ClientEnum.GradeType.Purgatory:
                label.text = Client.Util.ColorString(SingletonLocal<LanguageManager>.Instance.GetStr(283), SingletonLocal<ColorPrefab>.Instance.gradePurgatory);
                break;
            case ClientEnum.GradeType.Heaven:
                label.text = Client.Util.ColorString(SingletonLocal<LanguageManager>.Instance.GetStr(284), SingletonLocal<ColorPrefab>.Instance.gradeHeaven);
                break;
        }

        
        if (_difficulty != _cur)
        {
            button.normalSprite = "tap_p3_off";
        }
        else
        {
            button.normalSprite = "tap_p3_on";
        }
	}
	
	public void OnClickButton(){
        // With no subscriber a click does nothing.
        if (OnClick != null)
        {
            OnClick(this);
        }
	}
	
	
}
