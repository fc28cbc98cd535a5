/*
 * Hosts the achievement window, which has two tabs: daily missions and achievements. Each tab
 * builds one AchievementItemUI for every table row the player's level unlocks. Switching tabs
 * destroys the current rows through ResetItems and rebuilds them from the matching table under
 * gridRoot. The achievement tab also moves reward-ready rows to the top and clears the achievement
 * alarm. itemList is the shared list of live rows; UpdateInfo refreshes each one in place.
 */
using UnityEngine;
using System.Collections.Generic;
using Client;
using ClientEnum;
using Table;
using System.Linq;

public class AchievementUI : MonoBehaviour 
{
    public UILabel titleLabel;
    public GameObject remainTimerObj;
    public UIScrollView scrollView;
    public UIGrid gridRoot;
    public AchievementItemUI itemRsc;
    public UISprite dailyAlramSprite;
    public UISprite achievemntAlramSprite;

    /// <summary>
    /// This list is created in Init, so ResetItems and UpdateInfo must not run before Init.
    /// </summary>
    public List<AchievementItemUI> itemList;

    public enum AchieveTapType
    {
	None = 0,
	Daily,
	Achievement,
    }

    /// <summary>
    /// Only OnChangeTap sets this. OnClickDaily and OnClickAchieve rebuild a tab without changing
    /// it, so the re-sort in UpdateInfo follows this value, not the list on screen.
    /// </summary>
    AchieveTapType tapType;

    /// <summary>
    /// Guards OnEnable, which Unity calls before Start on first activation, from refreshing an item
    /// list that does not exist yet.
    /// </summary>
    bool isInit;

    public void Start()
    {
	Init();
    }

    public void Init()
    {
	itemList = new List<AchievementItemUI>();
	// Init opens the daily tab, while tapType keeps its default None until a toggle fires.
	UpdateDaily();
	isInit = true;
    }

    public void UpdateDaily()
    {		
	titleLabel.text = SingletonLocal<LanguageManager>.Instance.GetStr(843);
	remainTimerObj.gameObject.SetActive(true);
	ResetItems();
	List<tbl_DayMission> tblList = SingletonLocal<TableData>.Instance.GetDayMissionList();
	for (int i = 0; i < tblList.Count; i++)
	    {
		// Rows that need a higher hero level than the current one are left out entirely.
		if (tblList[i].reqHeroLevel > SingletonLocal<GameDataManager>.Instance.GetCurLevel())
		    continue;

		// Clones the template row. The template itself is not added to itemList.
		AchievementItemUI achivItem = GameObject.Instantiate(itemRsc);
		Client.Util.ChangeParent(gridRoot.transform, achivItem.transform, false);
		achivItem.gameObject.SetActive(true);
		achivItem.InitDayMission(tblList[i]);

		itemList.Add(achivItem);
	    }

	// With smooth animation off, Reposition places the rows at once.
	gridRoot.animateSmoothly = false;
	gridRoot.Reposition();

	scrollView.ResetPosition();
    }

    public void UpdateMission()
    {
	titleLabel.text = SingletonLocal<LanguageManager>.Instance.GetStr(844);
	remainTimerObj.gameObject.SetActive(false);
	ResetItems();
	List<tbl_Achievement> tblList = SingletonLocal<TableData>.Instance.GetAchievementList();
	for (int i = 0; i < tblList.Count; i++)
	    {
		if (tblList[i].reqHeroLevel > SingletonLocal<GameDataManager>.Instance.GetCurLevel())
		    continue;

		AchievementItemUI achivItem = GameObject.Instantiate(itemRsc);
		Client.Util.ChangeParent(gridRoot.transform, achivItem.transform, false);
		achivItem.gameObject.SetActive(true);
		achivItem.InitAchievement(tblList[i]);

		itemList.Add(achivItem);
	    }

	// Opening the achievement tab clears its alarm.
	SingletonLocal<GameDataManager>.Instance.RemoveAlram(NewAlarmType.Achievement);
	// OrderBy is a stable sort, so reward-ready rows move first and each group keeps its table
	// order. For example, A, B(ready), C, D(ready) becomes B, D, A, C.
	var orderedItems = from achi in itemList
			   orderby (achi.GetRewardReady() == true ? 0 : 1)
			   select achi;

	int index = 0;
	foreach (AchievementItemUI achi in orderedItems)
	    {
		// Reordering the transforms before Reposition is what makes the sort show in the layout.
		achi.transform.SetSiblingIndex(index);
		index++;
	    }

	gridRoot.animateSmoothly = false;
	gridRoot.Reposition();

	scrollView.ResetPosition();
    }

    public void UpdateInfo()
    {
	// Refreshes existing rows in place and adds no rows that have been unlocked since the tab was
	// built.
	for(int i = 0; i < itemList.Count; i++)
	    {
		itemList[i].UpdateInfo();
	    }

	// 업적이면 리스트 재정렬
	if (tapType == AchieveTapType.Achievement)
	    {
		var orderedItems = from achi in itemList
				   orderby (achi.GetRewardReady() == true ? 0 : 1)
				   select achi;
		int index = 0;
		foreach (AchievementItemUI achi in orderedItems)
		    {
			achi.transform.SetSiblingIndex(index);
			index++;
		    }
		gridRoot.animateSmoothly = false;
		gridRoot.Reposition();
	    }
    }

    public void UpdateRemainTime()
    {
    }

    void ResetItems()
    {
	// 리스트 초기화
	if (itemList.Count > 0)
	    {
		for (int i = 0; i < itemList.Count; i++)
		    {
			// DestroyImmediate removes the old rows at once, not at the end of the frame, so the
			// Reposition call later in the same rebuild does not lay them out.
			GameObject.DestroyImmediate(itemList[i].gameObject);
		    }
		itemList.Clear();
	    }
    }


    void OnEnable()
    {
	// This runs each time the window is shown, so the alarms, and after Init the rows, are
	// refreshed on every reopen.
	UpdateAlarm();

	if(isInit)
	    {
		UpdateInfo();
	    }
    }

    public void UpdateAlarm()
    {
	// 일일 미션 알람
	if (SingletonLocal<GameDataManager>.Instance.CheckAlram(NewAlarmType.DailyMission))
	    {
		dailyAlramSprite.gameObject.SetActive(true);
	    }
	else
	    {
		dailyAlramSprite.gameObject.SetActive(false);
	    }

	// 업적 알람
	if (SingletonLocal<GameDataManager>.Instance.CheckAlram(NewAlarmType.Achievement))
	    {
		achievemntAlramSprite.gameObject.SetActive(true);
	    }
	else
	    {
		achievemntAlramSprite.gameObject.SetActive(false);
	    }
    }
    public void OnClickDaily()
    {
	UpdateDaily();
    }

    public void OnClickAchieve()
    {
	UpdateMission();
    }

    public void OnChangeTap()
    {
	UIToggle toggle = UIToggle.current;
	// Toggle groups also fire for the toggle being switched off; only the newly selected toggle
	// goes on.
	if (toggle.value == false)
	    return;

	// The tab is picked from a substring of the toggle's GameObject name, so those object names
	// must keep these substrings.
	if(toggle.name.Contains("_AchiDaily"))
	    {
		tapType = AchieveTapType.Daily;
		UpdateDaily();
	    }
	else if(toggle.name.Contains("_AchiMission"))
	    {
		tapType = AchieveTapType.Achievement;
		UpdateMission();
	    }
    }

    public void OnClickClose()
    {
	SingletonLocal<StageUIManger>.Instance.HideUI(UIType.Achievement);
    }
}
