/*
 * Sets the label to chapter-stage plus the localized chapter name, and calls onFinish when its
 * tween reports completion, leaving removal of the UI to whoever set onFinish.
 */
using UnityEngine;
using System;

public class StageNameUI : MonoBehaviour
{
	public UILabel label;
	public Action onFinish;


	public void Init(){
		int chapterID = SingletonLocal<BattleDataManager>.Instance.CurChapterID;
		int stageIndex = SingletonLocal<BattleDataManager>.Instance.CurStageIndex;
		
		
		label.text = chapterID + "-" + stageIndex + " " + SingletonLocal<LanguageManager>.Instance.GetStr(SingletonLocal<BattleDataManager>.Instance.curChapterTbl.chapterName);
	}

	/// <summary>  트윈이 끝났을 때 실행되어서 이름 UI 제거 </summary>
	public void OnTweenFinish() {
		if(onFinish != null){
			onFinish();
		}
	}
}
