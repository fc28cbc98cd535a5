/*
 * Shows the current chapter-stage label, the stage's map icon, a marker on the step for the
 * current monster count, and a new-chapter alarm. UpdateInfo reads all of these from
 * BattleDataManager and GameDataManager and creates a new marker only when the target step
 * changes.
 */
using UnityEngine;
using System.Collections.Generic;
using ClientStructure;
using ClientEnum;
using Client;

public class StageIndicatorUI : MonoBehaviour
{
	public UILabel stageLabel;
	public List<Transform> stageStepList;
	public GameObject newAlramSprite;

	public UITexture mapIconTexture;
	public UISprite bossIconSprite;

	public GameObject newStageAlramObj;

	public TweenAlpha indiRsc;
	public TweenAlpha indiBossRsc;

	private TweenAlpha prevIndiTween;

	public void Init(){
		bossIconSprite.gameObject.SetActive(false);
		UpdateInfo();
	}

	public void UpdateInfo(){
		int chapterID = SingletonLocal<BattleDataManager>.Instance.CurChapterID;
		int monsterCount = SingletonLocal<BattleDataManager>.Instance.CurMonsterCount;
		int stageIndex = SingletonLocal<BattleDataManager>.Instance.CurStageIndex;

		//text
		stageLabel.text = chapterID + "-" + stageIndex;

		//맵 이미지
		Texture mapIconTex = Resources.Load("Textures/" + SingletonLocal<BattleDataManager>.Instance.curStageTbl.bgIconImgName) as Texture;
		// A texture that fails to load leaves the previous map icon in place.
		if(mapIconTex != null){
			mapIconTexture.mainTexture = mapIconTex;
		}


		//인디 아이콘 보여줌
		int index = monsterCount - 1;
		// Monster count 1 maps to step 0, and a count of 0 or one past the list adds no marker. A
		// count of 10 uses the boss marker: with ten steps, it marks step 9 with indiBossRsc.
		if(index >= 0 && index < stageStepList.Count &&
			(prevIndiTween == null || prevIndiTween.transform.parent != stageStepList[index].transform)){
			CreateIndicateIcon(stageStepList[index].transform, monsterCount == 10);
		}

		//새로운 스테이지 unlock이 있는지 체크해서 알람을 on off
		List<object> list = SingletonLocal<GameDataManager>.Instance.GetNewAlram(ClientEnum.NewAlarmType.ChapterOpen, false);
		// Any non-null list, even an empty one, turns the alarm on.
		if(list != null){
			newStageAlramObj.SetActive(true);
		} else {
			newStageAlramObj.SetActive(false);
		}
	}

	private void CreateIndicateIcon(Transform _parent, bool _isBoss){

		//보스 스테이지 인지 아닌지에 따라 리소스를 다르게 가져옴
		TweenAlpha indiObj = null;

		if(_isBoss){
			indiObj = GameObject.Instantiate(indiBossRsc);

			bossIconSprite.gameObject.SetActive(false);
		} else {
			indiObj = GameObject.Instantiate(indiRsc);
		}

		_parent.ChangeParent(indiObj.transform, false);
		indiObj.gameObject.SetActive(true);

		// Creating a new marker enables the previous marker's tween; the old marker object itself
		// is kept.
		if(prevIndiTween != null){
			prevIndiTween.enabled = true;
		}

		prevIndiTween = indiObj;
	}

	//맵 선택창
	public void OnClickIndicator() {

		SingletonLocal<StageUIManger>.Instance.ShowUI(UIType.MapSelect);
		SingletonLocal<StageUIManger>.Instance.GetUI<MapSelectUI>(UIType.MapSelect).Init(SingletonLocal<BattleDataManager>.Instance.CurDifficulty);

		// While the tutorial is open, it is told the chapter indicator was used.
		if(SingletonLocal<UIManager>.Instance.ExistUI(UIType.Tutorial)) {
			SingletonLocal<StageUIManger>.Instance.GetUI<TutorialUI>(UIType.Tutorial).OnClick(Tutorial.Chapther);
		}
		
	}
}
