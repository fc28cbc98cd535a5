using UnityEngine;

public class LoginUI : MonoBehaviour
{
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
			SingletonLocal<ShopDataManager>.Instance.Init();
			SingletonLocal<PvpDataManager>.Instance.Init();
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
