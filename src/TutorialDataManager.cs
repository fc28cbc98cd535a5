/*
 * Tracks which tutorials are done, saved as a dictionary under the "TutorialData" pref key, plus
 * the player level each one needs, taken from SetData. Init must load the flags before CheckTuto,
 * GamblePoint, IsComplete or CompleteTuto run. Arrows appear only when the tutorial panel exists.
 */
using UnityEngine;
using System.Collections.Generic;

using ClientStructure;

public class TutorialDataManager : SingletonLocal<TutorialDataManager> {
	private Dictionary<ClientEnum.Tutorial, bool> tutorial;
	/// <summary>
	/// Required player level per tutorial; when a type appears twice, only its first entry is kept.
	/// </summary>
	private Dictionary<ClientEnum.Tutorial, int> tutoCondition = new Dictionary<ClientEnum.Tutorial, int>();
	private string pref = "TutorialData";

	#region UIAccess
	public TutorialUI ui { get { return StageUIManger.Instance.GetUI<TutorialUI>(UIType.Tutorial); } }
	#endregion

	void Start () {
		DontDestroyOnLoad(this);
	}

	public void SetData(List<TutoData> list) {
		tutoCondition = new Dictionary<ClientEnum.Tutorial, int>();
		if (list == null) {
			return;
		}
		for (int i = 0; i < list.Count; ++i) {
			if (!tutoCondition.ContainsKey(list[i].Type)) {
				tutoCondition.Add(list[i].Type, list[i].Level);
			}
		}
	}

	public void Init() {
		LoadTuto();
	}
	public void LoadTuto() {
		tutorial = Client.PlayerPref.LoadDictionaryPref<ClientEnum.Tutorial, bool>(pref);
		if (tutorial == null) {
			tutorial = new Dictionary<ClientEnum.Tutorial, bool>();
		}
		// A missing or empty save is seeded with six tutorials, all marked not done.
		if(tutorial.Count == 0) {
			tutorial.Add(ClientEnum.Tutorial.Gamble, false);
			tutorial.Add(ClientEnum.Tutorial.Chapther, false);
			tutorial.Add(ClientEnum.Tutorial.Enchant, false);
			tutorial.Add(ClientEnum.Tutorial.HeroLevelUp, false);
			tutorial.Add(ClientEnum.Tutorial.Battle, false);
			tutorial.Add(ClientEnum.Tutorial.ShadowCube, false);
		}
	}
	private void SaveTuto() {
		Client.PlayerPref.SaveDictionaryPref<ClientEnum.Tutorial, bool>(pref, tutorial);
	}

	public void GamblePoint() {
		if (!tutorial[ClientEnum.Tutorial.Gamble] && ui != null) {
			ui.ShowArr(ClientEnum.Tutorial.Gamble);
		}
	}

	public void CheckTuto(ClientEnum.Tutorial _type) {
		if(tutoCondition.ContainsKey(_type))
		{
			// Below the required level nothing is shown; types without a level rule always pass.
			if (GameDataManager.Instance.GetCurLevel() < tutoCondition[_type]) return;
		}

		// Unknown types are added as not done and are written out only when some tutorial
		// completes.
		if (!tutorial.ContainsKey(_type))
			tutorial.Add(_type, false);

		if (!tutorial[_type] && ui != null) {
			ui.ShowArr(_type);
		}
	}
	public bool IsComplete(ClientEnum.Tutorial _type) {
		bool _result = true;
		if (tutorial.ContainsKey(_type))
		{
			_result = tutorial[_type];
		}
		// Unknown types count as done. A type not marked done also counts as done once the player
		// reaches its required level.
		if (!_result && tutoCondition.ContainsKey(_type))
		{
			if (tutoCondition[_type] <= GameDataManager.Instance.GetCurLevel())
			{
				_result = true;
			}
		}

		return _result;
	}
	public int TutoLevel(ClientEnum.Tutorial _type) {
		// Throws KeyNotFoundException for a type with no level rule.
		return tutoCondition[_type];
	}

	public void CompleteTuto(ClientEnum.Tutorial _type) {
		// Only types already in the dictionary can be completed, and each completion is saved
		// immediately.
		if (tutorial.ContainsKey(_type)) {
			tutorial[_type] = true;
			SaveTuto();
		}
	}
}
