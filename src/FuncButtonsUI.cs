/*
 * Handles the in-battle function buttons: game speed, achievements, PVP, give up, boss fight and
 * options. It keeps the achievement alarm, the PVP ticket counter and the PVP lock in step with
 * the data managers. Most buttons only toggle or show panels through StageUIManger. PVP stays
 * locked until the Battle tutorial is complete.
 */
using UnityEngine;
using System.Collections.Generic;

public class FuncButtonsUI : MonoBehaviour
{
    public List<GameObject> speedStepList;
    public UISprite achieveAlramIconSprite;

    public UILabel ticketCountLabel;

    public GameObject pvpBtns;
    public GameObject stageBtns;
    public GameObject fightBossBtn;

    public UISprite pvpLockSprite;

    /// <summary>
    /// Starts at 1 to match the first indicator in speedStepList.
    /// </summary>
    int gameSpeedStep = 1;

    void Start()
    {
        achieveAlramIconSprite.gameObject.SetActive(false);
    }

    public void OnClickGameSpeed()
    {
        // TimeScaleManager decides the next step from the current one; the returned step picks the
        // indicator.
        gameSpeedStep = SingletonLocal<TimeScaleManager>.Instance.UpdateGameSpeed(gameSpeedStep);
        UpdateGameSpeed(gameSpeedStep);
    }

    public void OnClickAchivement()
    {
        if (SingletonLocal<StageUIManger>.Instance.IsShowUI(UIType.Achievement))
        {
            SingletonLocal<StageUIManger>.Instance.HideUI(UIType.Achievement);
        }
        else
        {
            SingletonLocal<StageUIManger>.Instance.ShowUI(UIType.Achievement);
        }
    }

    public void OnClickPvp()
    {
        if (!SingletonLocal<TutorialDataManager>.Instance.IsComplete(ClientEnum.Tutorial.Battle))
        {
            // Locked PVP shows a toast with the Battle tutorial level formatted into it.
            SingletonLocal<PopupManager>.Instance.ShowToastMsg(string.Format(SingletonLocal<LanguageManager>.Instance.GetStr(1100), SingletonLocal<TutorialDataManager>.Instance.TutoLevel(ClientEnum.Tutorial.Battle)));
            return;
        }

        if (SingletonLocal<StageUIManger>.Instance.IsShowUI(UIType.PvpMain))
        {
            SingletonLocal<StageUIManger>.Instance.HideUI(UIType.PvpMain);
        }
        else
        {
            if (SingletonLocal<UIManager>.Instance.ExistUI(UIType.Tutorial))
            {
                // An open tutorial is told that the Battle step was clicked.
                SingletonLocal<StageUIManger>.Instance.GetUI<TutorialUI>(UIType.Tutorial).OnClick(ClientEnum.Tutorial.Battle);
            }

            // Init runs before ShowUI so the panel opens with fresh data.
            SingletonLocal<StageUIManger>.Instance.GetUI<PvpMainUI>(UIType.PvpMain).Init();
            SingletonLocal<StageUIManger>.Instance.ShowUI(UIType.PvpMain);
        }
    }

    public void OnClickGiveUp()
    {
        // The battle is paused before the popup; its two callbacks let the player give up or
        // resume.
        SingletonLocal<GameManager>.Instance.battlePvp.PauseGame();
        SingletonLocal<PopupManager>.Instance.ShowOkCancelPopup(SingletonLocal<LanguageManager>.Instance.GetStr(737), SingletonLocal<LanguageManager>.Instance.GetStr(738), SingletonLocal<GameManager>.Instance.battlePvp.OnClickGiveUp, SingletonLocal<GameManager>.Instance.battlePvp.OnClickResume);
    }


    //UI에서 배틀 시작버튼
    public void OnClickFightBoss()
    {
        SingletonLocal<GameManager>.Instance.GoBoss();
    }

    public void OnClickOption()
    {
        SingletonLocal<StageUIManger>.Instance.ShowUI(UIType.Option);
    }

    public void UpdateInfo()
    {
        // The one alarm icon is shared by achievements and daily missions; either one turns it on.
        if (SingletonLocal<GameDataManager>.Instance.CheckAlram(ClientEnum.NewAlarmType.Achievement) || SingletonLocal<GameDataManager>.Instance.CheckAlram(ClientEnum.NewAlarmType.DailyMission))
        {
            achieveAlramIconSprite.gameObject.SetActive(true);
        }
        else
        {
            achieveAlramIconSprite.gameObject.SetActive(false);
        }

        // Shows tickets held over the fixed maximum, for example "3/5".
        ticketCountLabel.text = SingletonLocal<PvpDataManager>.Instance.PvpData.TicketCount.ToString() + "/"+ g_Arg.battleTicketMax.ToString(); 

        if (SingletonLocal<TutorialDataManager>.Instance.IsComplete(ClientEnum.Tutorial.Battle) == false)
        {
            pvpLockSprite.gameObject.SetActive(true);
        }
        else
        {
            pvpLockSprite.gameObject.SetActive(false);
        }
    }

    public void UpdateGameSpeed(int _step)
    {
		for(int i=0; i<speedStepList.Count; i++){
			speedStepList[i].SetActive(false);
		}
		
		// _step is 1-based: step 1 shows index 0, so it must lie between 1 and
		// speedStepList.Count.
		speedStepList[_step-1].gameObject.SetActive(true);
    }
}
