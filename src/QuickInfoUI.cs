/*
 * Shows a character's name, element rate, and HP and MP bars, and keeps them current by
 * subscribing to the character's OnUpdateInfo event. Each update compares HP and MP with the last
 * seen values, and for any rise it pops a floating "+N" label from the object pool and tweens it
 * sideways. Popped labels stay in addValueList until their tween completes or the component is
 * disabled, and in both cases they go back to the pool.
 */
using System.Collections.Generic;
using UnityEngine;

using gu3.widget;
using System;

public class QuickInfoUI : MonoBehaviour
{
	public UISlider hpSlider;
	public UISlider mpSlider;

    public UILabel nameLabel;
    public UILabel hpLabel;
    public UILabel mpLabel;
    public Transform rootTrans;

    public UILabel typePercentLabel;
    public UISprite typeIconSprite;

	private int prevHp;
	private int prevMp;

	public PvpBattleStatusUI pvpUi;

    List<GameObject> addValueList = new List<GameObject>();

	public void Init(CharacterBase _target) 
	{
        string typePrefix = string.Empty;
        // Elite and boss monsters get a localized prefix followed by a space; other types get
        // none.
        switch (_target.stat.Type)
        {
            case ClientEnum.CharacterType.MonsterNormal:
                typePrefix = string.Empty;
                break;
            case ClientEnum.CharacterType.MonsterElite:
                typePrefix = SingletonLocal<LanguageManager>.Instance.GetStr(277) + " ";
                break;
            case ClientEnum.CharacterType.MonsterBoss:
                typePrefix = SingletonLocal<LanguageManager>.Instance.GetStr(278) + " ";
                break;
        }

        nameLabel.text = "Lv." + _target.stat.Level.ToString() + " " + typePrefix + _target.stat.Name;

        // 몬스터의 속성 정보 표시
        if(typePercentLabel != null && typeIconSprite != null) {
            // Both element widgets are optional, and a zero rate hides them.
            if(_target.stat.EleRate == 0) {
                typePercentLabel.gameObject.SetActive(false);
                typeIconSprite.gameObject.SetActive(false);
            }
            else {
                typePercentLabel.gameObject.SetActive(true);
                typeIconSprite.gameObject.SetActive(true);

                typePercentLabel.color = SingletonLocal<ColorPrefab>.Instance.GetDamageColor(_target.stat.ElementType);
                // The percent format multiplies by 100, so a rate of 0.25 shows as 25%.
                typePercentLabel.text = string.Format("{0:0%}", (float)_target.stat.EleRate);
                typeIconSprite.spriteName = Client.Util.GetEleTypeIconName(_target.stat.ElementType);
            }
        }

		_target.OnUpdateInfo += UpdateInfo;

		// Seeding the previous values before the first update keeps it from popping gain labels
		// for the starting HP and MP.
		prevHp = _target.stat.Health;
		prevMp = _target.stat.Mp;

		UpdateInfo(_target);
    }

	public void UpdateInfo(CharacterBase _target)
	{
		// Health over max health, clamped to the 0 to 1 range the slider takes.
		hpSlider.value = Mathf.Clamp01((float)_target.stat.Health / (float)_target.stat.MaxHealth);
		hpLabel.text = _target.stat.Health.ToString();

		if(pvpUi != null)
			pvpUi.UpdateInfo(_target);

		// The MP widgets are optional, so a panel without them shows only HP.
		if(mpSlider != null) { 
			mpSlider.value = Mathf.Clamp01((float)_target.stat.Mp / (float)_target.stat.MaxMp);
			mpLabel.text = _target.stat.Mp.ToString();
		}

		// Only rises show a label, e.g. 80 to 95 HP pops "+15"; a drop just records the new value.
		if (prevHp < _target.stat.Health) {
            TweenRestart("+" + (_target.stat.Health - prevHp), false);
			prevHp = _target.stat.Health;
		} else {
			prevHp = _target.stat.Health;
		}

		if (prevMp < _target.stat.Mp) {
            TweenRestart("+" + (_target.stat.Mp - prevMp), true);
			prevMp = _target.stat.Mp;
		} else {
			prevMp = _target.stat.Mp;
		}

		if(mpSlider != null) { 
			mpSlider.value = Mathf.Clamp01((float)_target.stat.Mp / (float)_target.stat.MaxMp);
		}
	}

    private void TweenRestart(string _val, bool isMp)
    {
        var obj = SingletonLocal<ObjPoolManager>.Instance.PopObj(ClientEnum.ObjPoolType.AddValueLabelUI, rootTrans);

        // The pool can hand back an object that is already tracked, so it is added only once.
        if (!addValueList.Contains(obj))
        {
            addValueList.Add(obj);
        }
        var label = obj.GetComponent<UILabel>();
        label.text = _val;

        var tweenEvt = obj.GetComponent<UITweenEventReceiver>();
        tweenEvt.onComplete = OnAddValueTweenCompleteCallback;

        obj.SetActive(true);

        var tweenPos = obj.GetComponent<TweenPosition>();
        var tweenAlpha = obj.GetComponent<TweenAlpha>();
        // Resetting to the beginning lets a reused object replay its fade from the start.
        tweenAlpha.ResetToBeginning();
        tweenAlpha.PlayForward();

        // MP labels run 15 units below HP labels, and both slide from x 90 to 110 while fading.
        if (isMp) 
        {
            tweenPos.from = new Vector3(90.0f, -15.0f, 0.0f);
            tweenPos.to = new Vector3(110.0f, -15.0f, 0.0f);

            label.color = SingletonLocal<ColorPrefab>.Instance.AddValueMp;
        }
        else
        {
            tweenPos.from = new Vector3(90.0f, 0.0f, 0.0f);
            tweenPos.to = new Vector3(110.0f, 0.0f, 0.0f);

            label.color = SingletonLocal<ColorPrefab>.Instance.AddValueHp;
        }

        tweenPos.ResetToBeginning();
        tweenPos.PlayForward();
    }

    public void OnAddValueTweenCompleteCallback(GameObject _obj)
    {
        if (addValueList.Contains(_obj)) {
            addValueList.Remove(_obj);
        }
        SingletonLocal<ObjPoolManager>.Instance.ReturnObj(ClientEnum.ObjPoolType.AddValueLabelUI, _obj);
    }

    void OnDisable()
    {
        // Without a pool instance there is nothing to return the labels to.
        if (SingletonLocal<ObjPoolManager>._instance == null || addValueList == null)
            return;

        for(int i = 0; i < addValueList.Count; i++) {
            if (addValueList[i] == null) continue;
            SingletonLocal<ObjPoolManager>.Instance.ReturnObj(ClientEnum.ObjPoolType.AddValueLabelUI, addValueList[i]);
        }
        addValueList.Clear();
    }
}
