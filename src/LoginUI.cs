/*
 * Boots the client's data on start and handles the login buttons. Table data loads first, and only
 * in its completion callback are the game, DB, achievement, tutorial, shop, PvP and sound managers
 * set up in that order. The tutorial manager gets tutoDataList right after its own Init. Guest
 * login loads the battle scene on success and shows the error as a toast otherwise.
 */
using UnityEngine;

public class LoginUI : MonoBehaviour
{
	// 튜토리얼 시작 조건 (레벨)
	public System.Collections.Generic.List<TutoData> tutoDataList;

	void Start()
	{
		Init();
	}

	public void Init()
	{
		SingletonLocal<TableData>.Instance.Init(Debug.Log, () =>
		{
			SingletonLocal<GameDataManager>.Instance.Init();
			SingletonLocal<DBManager>.Instance.Init();
			SingletonLocal<AchieveDataManager>.Instance.Init();
			SingletonLocal<TutorialDataManager>.Instance.Init();
			SingletonLocal<TutorialDataManager>.Instance.SetData(tutoDataList);
			SingletonLocal<ShopDataManager>.Instance.Init();
			SingletonLocal<PvpDataManager>.Instance.Init();
			SingletonLocal<SoundManager>.Instance.Init();
		});
	}
	
	public void OnClickFacebookLogin()
	{
	}
	
	public void OnClickGuestLogin()
	{
		SingletonLocal<DBManager>.Instance.Login(_result =>
		{
			if (_result == ClientEnum.ErrorMessage.None)
				SingletonLocal<SceneLoadManager>.Instance.LoadScene(Scene.StageBattle);
			else
				SingletonLocal<PopupManager>.Instance.ShowToastMsg(_result);
		});
	}
}
