/*
 * Options panel: audio switches, social login and logout, one-time reward links to community
 * pages, the terms link, coupons, and choosing between device and server save data after a social
 * login. OnEnable refreshes each section from GameDataManager flags. Each click handler changes a
 * flag, saves, and reruns the matching Update method. Login results arrive in
 * OnSocialLoginResultCallBack. If the server has no data, it uploads the device data; otherwise it
 * opens a confirm popup whose upload and download buttons finish the flow. fbID and gID carry the
 * ids from the callback to those buttons.
 */
using UnityEngine;
using System.Collections;
using SA.Common.Models;
using SA.Common.Pattern;
using System.Collections.Generic;

public class OptionUI : MonoBehaviour
{
    public UIButton musicBtn;
    public UILabel musicLabel;
    public UIButton soundBtn;
    public UILabel soundLabel;
    public GameObject googlePlayLoginObj;
    public GameObject gamecenterLoginObj;
    public GameObject facebookLoginObj;
    public GameObject logoutObj;
    public UIButton facebookLikeBtn;
    public UILabel facebookLabel;
    public GameObject fbRewardIcon;

    public UIButton kakaoStoryBtn;
    public UILabel kakaoStoryLabel;

    public GameObject kaStoryIcon;

    public UIButton kakaoPlusBtn;
    public UILabel kakaoPlusLabel;
    public GameObject kaPlusIcon;

    public UILabel securityLabel;

    public GameObject loginConfirmPopup;
    public UILabel userInfoLabel;

    /// <summary>
    /// Ids from the latest social login result. They are kept until the player picks upload or
    /// download, and cleared by OnClickCancel.
    /// </summary>
    private string fbID;
    private string gID;

    /// <summary>
    /// The LogOut coroutine waits on this every frame; UploadLogoutComplete sets it.
    /// </summary>
    private bool isUploadData;
    /// <summary>
    /// Set by Login and cleared by UploadLoginComplete.
    /// </summary>
    private bool isLoginProcess;

    private string kakaoStoryURL = "https://story.example/ch/game";
    private string kakaoPlusURL = "https://plus.example/channel";

    private string facebookKR = "https://facebook.example/page-kr";
    private string facebookJP = "https://facebook.example/page-jp";
    private string facebookTW = "https://facebook.example/page-tw";
    private string facebookEN = "https://facebook.example/page-en";

    private string securityKR = "http://terms.example/provision.php?lang=ko";
    private string securityEN = "http://terms.example/provision.php?lang=en";

    public void OnEnable()
    {
        UpdateMusic();
        UpdateSound();
        UpdateLogin();
        UpdateFacebook();
        UpdateKakaoStory();
        UpdateKakaoPlus();

        // The login confirm popup always starts hidden when the panel opens.
        loginConfirmPopup.SetActive(false);
    }

    /// <summary>
    /// Enabled gives a white label and the "btn,box_p10_2" sprite; disabled gives the hex-tinted
    /// label and "btn,box_p10_1". Music and sound share this styling.
    /// </summary>
    void StatusChange(UIButton _btn, UILabel _label, bool _isEnable)
    {
        if (_isEnable)
        {
            _label.color = Color.white;
            _btn.normalSprite = "btn,box_p10_2";
        }
        else
        {
            _label.color = Client.Util.HexToColor("876ABFFF");
            _btn.normalSprite = "btn,box_p10_1";
        }
    }

    void UpdateMusic()
    {
        // The label names the state a click switches to: with music on it reads "MUSIC OFF". The
        // button is styled enabled while music is on.
        if (SingletonLocal<GameDataManager>.Instance.optionInfo.IsMusic)
        {
            musicLabel.text = "MUSIC OFF";
        }
        else
        {
            musicLabel.text = "MUSIC ON";
        }
        StatusChange(musicBtn, musicLabel, SingletonLocal<GameDataManager>.Instance.optionInfo.IsMusic);
    }

    void UpdateSound()
    {
        if (SingletonLocal<GameDataManager>.Instance.optionInfo.IsSound)
        {
            soundLabel.text = "SOUND OFF";
        }
        else
        {
            soundLabel.text = "SOUND ON";
        }

        StatusChange(soundBtn, soundLabel, SingletonLocal<GameDataManager>.Instance.optionInfo.IsSound);
    }

    void UpdateLogin()
    {
        // Social users see only logout, and guests see the Facebook and Google Play login. The
        // game center object is hidden in both cases.
        if (SingletonLocal<GameDataManager>.Instance.IsSocialUser)
        {
            logoutObj.SetActive(true);
            facebookLoginObj.SetActive(false);
            googlePlayLoginObj.SetActive(false);
            gamecenterLoginObj.SetActive(false);
        }
        else
        {
            logoutObj.SetActive(false);
            facebookLoginObj.SetActive(true);
            googlePlayLoginObj.SetActive(true);
            gamecenterLoginObj.SetActive(false);
        }
    }

    void UpdateFacebook()
    {
        if (SingletonLocal<GameDataManager>.Instance.IsFacebookLike)
        {
            facebookLabel.text = SingletonLocal<LanguageManager>.Instance.GetStr(1033);
            facebookLabel.color = Color.grey;
            facebookLikeBtn.isEnabled = false;
            fbRewardIcon.SetActive(false);
        }
        else
        {
            // An unclaimed reward shows "+50", which matches the AddCash(50) in OnClickFacebook. A
            // claimed one shows string 1033, and its button is disabled.
            facebookLabel.text = "+" + 50.ToString();
            facebookLabel.color = Color.white;
            facebookLikeBtn.isEnabled = true;
            fbRewardIcon.SetActive(true);
        }
    }

    void UpdateKakaoStory()
    {
        // The two Kakao buttons appear only when the language is Korean; otherwise they are hidden
        // and skip their state checks.
        if (SingletonLocal<LanguageManager>.Instance.currentLanguage == LanguageManager.LanguageType.Korean)
        {
            kakaoStoryBtn.gameObject.SetActive(true);

            if (SingletonLocal<GameDataManager>.Instance.IsKakaoStory)
            {
                kakaoStoryLabel.text = SingletonLocal<LanguageManager>.Instance.GetStr(1033);
                kakaoStoryLabel.color = Color.grey;
                kakaoStoryBtn.isEnabled = false;
                kaStoryIcon.SetActive(false);
            }
            else
            {
                kakaoStoryLabel.text = "+" + 50.ToString();
                kakaoStoryLabel.color = Color.white;
                kakaoStoryBtn.isEnabled = true;
                kaStoryIcon.SetActive(true);
            }
        }
        else
        {
            kakaoStoryBtn.gameObject.SetActive(false);
        }
    }

    void UpdateKakaoPlus()
    {
        if (SingletonLocal<LanguageManager>.Instance.currentLanguage == LanguageManager.LanguageType.Korean)
        {
            kakaoPlusBtn.gameObject.SetActive(true);

            if (SingletonLocal<GameDataManager>.Instance.IsKakaoPlus)
            {
                kakaoPlusLabel.text = SingletonLocal<LanguageManager>.Instance.GetStr(1033);
                kakaoPlusLabel.color = Color.grey;
                kakaoPlusBtn.isEnabled = false;
                kaPlusIcon.SetActive(false);
            }
            else
            {
                kakaoPlusLabel.text = "+" + 50.ToString();
                kakaoPlusLabel.color = Color.white;
                kakaoPlusBtn.isEnabled = true;
                kaPlusIcon.SetActive(true);
            }
        }
        else
        {
            kakaoPlusBtn.gameObject.SetActive(false);
        }
    }

    public void OnClickMusic()
    {
        // The click flips the flag and applies it to AudioController. If music is now on and the
        // battle BGM is not playing, it starts that BGM. It then saves and refreshes the label.
        SingletonLocal<GameDataManager>.Instance.optionInfo.IsMusic = !SingletonLocal<GameDataManager>.Instance.optionInfo.IsMusic;

        AudioController.EnableMusic(SingletonLocal<GameDataManager>.Instance.optionInfo.IsMusic);

        if (SingletonLocal<GameDataManager>.Instance.optionInfo.IsMusic && AudioController.IsPlaying("StageBattleBGM") == false)
        {
            SingletonLocal<SoundManager>.Instance.PlayMusic("StageBattleBGM");
        }
        
        SingletonLocal<GameDataManager>.Instance.SaveOption();
        UpdateMusic();
    }

    public void OnClickSound()
    {
        SingletonLocal<GameDataManager>.Instance.optionInfo.IsSound = !SingletonLocal<GameDataManager>.Instance.optionInfo.IsSound;

        // NGUI mutes while the sound flag is off.
        NGUITools.isSoundMute = !SingletonLocal<GameDataManager>.Instance.optionInfo.IsSound;

        SingletonLocal<GameDataManager>.Instance.SaveOption();
        UpdateSound();
    }

    /// <summary>
    /// One button serves both cases: social users log out, and guests start the login coroutine.
    /// </summary>
    public void OnClickLogIn()
    {
        if (SingletonLocal<GameDataManager>.Instance.IsSocialUser)
        {
            StartCoroutine(LogOut());
        }
        else
        {
            StartCoroutine(Login());
        }
    }

    public void OnClickGoogleLogin()
    {
        SingletonLocal<PopupManager>.Instance.ShowLoading();
        SingletonLocal<DBManager>.Instance.GoogleLogin(OnSocialLoginResultCallBack);
    }

    public void OnClickGameCenterLogin()
    {
    }

    public void OnClickFacebookLogin()
    {
        SingletonLocal<PopupManager>.Instance.ShowLoading();
        // The result callback is set before either init path, so the result reaches this panel.
        // When Facebook is already initialised, the init callback is called directly instead of
        // initialising again.
        SingletonLocal<DBManager>.Instance.OnSocialLoginResult = OnSocialLoginResultCallBack;

        if(SingletonLocal<DBManager>.Instance.IsFBInit() == false)
        {
            SingletonLocal<DBManager>.Instance.FacebookInit();
        }
        else
        {
            SingletonLocal<DBManager>.Instance.FacebookInitCallBack();
        }
    }

    public void OnClickFacebook()
    {
        // The reward is granted at most once per account flag: the page opens, the flag is set, 50
        // cash is added and saved, and the UI refreshes. The page follows the language, with
        // English as the fallback, and later clicks do nothing.
        if (SingletonLocal<GameDataManager>.Instance.IsFacebookLike == false)
        {
            if (SingletonLocal<LanguageManager>.Instance.currentLanguage == LanguageManager.LanguageType.Taiwan)
            {
                Application.OpenURL(facebookTW);
            }
            else if (SingletonLocal<LanguageManager>.Instance.currentLanguage == LanguageManager.LanguageType.Jpn)
            {
                Application.OpenURL(facebookJP);
            }
            else if (SingletonLocal<LanguageManager>.Instance.currentLanguage == LanguageManager.LanguageType.Korean)
            {
                Application.OpenURL(facebookKR);
            }
            else
            {
                Application.OpenURL(facebookEN);
            }

            // The flag is set as soon as the page opens; nothing here waits for a like.
            SingletonLocal<GameDataManager>.Instance.IsFacebookLike = true;
            SingletonLocal<GameDataManager>.Instance.AddCash(50);
            SingletonLocal<GameDataManager>.Instance.SaveAccountInfo();
            UpdateFacebook();

            SingletonLocal<PopupManager>.Instance.ShowLikeRewardPopup(50);
            SingletonLocal<StageUIManger>.Instance.UpdateInfo();
        }
    }

    public void OnClickKakaoStory()
    {
        if (SingletonLocal<GameDataManager>.Instance.IsKakaoStory == false)
        {
            // Same one-time reward flow as OnClickFacebook, keyed on IsKakaoStory.
            Application.OpenURL(kakaoStoryURL);

            SingletonLocal<GameDataManager>.Instance.IsKakaoStory = true;
            SingletonLocal<GameDataManager>.Instance.AddCash(50);
            SingletonLocal<GameDataManager>.Instance.SaveAccountInfo();
            UpdateKakaoStory();

            SingletonLocal<PopupManager>.Instance.ShowLikeRewardPopup(50);
            SingletonLocal<StageUIManger>.Instance.UpdateInfo();
        }
    }

    public void OnClickKakaoPlus()
    {
        if (SingletonLocal<GameDataManager>.Instance.IsKakaoPlus == false)
        {
            // Same one-time reward flow as OnClickFacebook, keyed on IsKakaoPlus.
            Application.OpenURL(kakaoPlusURL);

            SingletonLocal<GameDataManager>.Instance.IsKakaoPlus = true;
            SingletonLocal<GameDataManager>.Instance.AddCash(50);
            SingletonLocal<GameDataManager>.Instance.SaveAccountInfo();
            UpdateKakaoPlus();

            SingletonLocal<PopupManager>.Instance.ShowLikeRewardPopup(50);
            SingletonLocal<StageUIManger>.Instance.UpdateInfo();
        }
    }

    public void OnClickSecurity()
    {
        if (SingletonLocal<LanguageManager>.Instance.currentLanguage == LanguageManager.LanguageType.Korean)
        {
            Application.OpenURL(securityKR);
        }
        else
        {
            Application.OpenURL(securityEN);
        }
    }

    public void OnClickCoupon()
    {
        SingletonLocal<PopupManager>.Instance.ShowCouponPopup();
    }

    public void OnClickClose()
    {
        SingletonLocal<StageUIManger>.Instance.HideUI(UIType.Option);
    }

    /// <summary>
    /// The steps must run in order. First the account data is uploaded and the coroutine waits for
    /// UploadLogoutComplete. Then it logs out of the DB and Facebook and waits until Facebook
    /// reports logged out, then disconnects Google Play. Last, it empties every local data set and
    /// reloads the Main scene.
    /// </summary>
    IEnumerator LogOut()
    {
        isUploadData = false;

        SingletonLocal<PopupManager>.Instance.ShowLoading();
        SingletonLocal<GameDataManager>.Instance.SaveAccountInfoUpload(UploadLogoutComplete);

        while (isUploadData == false)
        {
            // Yielding 0 waits one frame before polling again.
            yield return 0;
        }

        SingletonLocal<DBManager>.Instance.LogOut();

        SingletonLocal<DBManager>.Instance.FacebookLogout();

        while(SingletonLocal<DBManager>.Instance.IsFBLogin())
        {
            yield return 0;
        }

        Singleton<GooglePlayConnection>.Instance.Disconnect();

        // Local data is replaced with empty containers, so the reloaded Main scene starts from a
        // blank account.
        SingletonLocal<GameDataManager>.Instance.SetAccountInfo(new ClientStructure.AccountInfo());
        SingletonLocal<GameDataManager>.Instance.SetEquipInfo(new Dictionary<ulong, ClientStructure.EquipmentItem>());
        SingletonLocal<GameDataManager>.Instance.SetItemInfo(new Dictionary<System.UInt64, ClientStructure.ItemInfoBase>());
        SingletonLocal<GameDataManager>.Instance.SetAchieveInfo(new ClientStructure.AchieveData());
        SingletonLocal<GameDataManager>.Instance.SetStatLevel(new Dictionary<int, int>());
        SingletonLocal<ShopDataManager>.Instance.SetHistory(new Dictionary<int, int>());

        yield return 0;

        SingletonLocal<PopupManager>.Instance.ShowLoading(false);
		SingletonLocal<SceneLoadManager>.Instance.LoadScene(Scene.Main);

        yield return 0;
    }

    void UploadLogoutComplete()
    {
        isUploadData = true;
    }

    IEnumerator Login()
    {
        // Login goes only through Facebook init; the outcome arrives in
        // OnSocialLoginResultCallBack.
        isLoginProcess = true;

        SingletonLocal<DBManager>.Instance.OnSocialLoginResult = OnSocialLoginResultCallBack;
        SingletonLocal<DBManager>.Instance.FacebookInit();

        yield return 0;
    }

    public void OnClickOSLogin()
    {
    }

    public void OnSocialLoginResultCallBack(ClientEnum.ErrorMessage _err, ClientStructure.SocialLoginResult _result)
    {
        // The ids are stored before branching so the confirm popup buttons can use them later.
        fbID = _result.FbID;
        gID = _result.GID;

        SingletonLocal<PopupManager>.Instance.ShowLoading(false);

        // Login_NoneData means the server holds nothing for this login, so the device data is
        // uploaded under the new ids without asking.
        if (_err == ClientEnum.ErrorMessage.Login_NoneData)
        {
            SingletonLocal<PopupManager>.Instance.ShowLoading();
            SingletonLocal<GameDataManager>.Instance.FbID = _result.FbID;
            SingletonLocal<GameDataManager>.Instance.GpID = _result.GID;
            SingletonLocal<GameDataManager>.Instance.SaveAccountInfoUpload(UploadLoginComplete);
        }
        else
        {
            // Each non-zero part of the time since the server save is appended with strings 1034,
            // 1035 and 1036, then string 1037. For 1 day, 0 hours and 5 minutes, only the day and
            // minute parts appear. Seconds are ignored, so under a minute gives just the suffix.
            System.TimeSpan timeSpan = SingletonLocal<TimeManager>.Instance.Now - _result.SaveDate;
            string recentTimeStr = string.Empty;
            if (timeSpan.Days != 0)
            {
                recentTimeStr += string.Format(SingletonLocal<LanguageManager>.Instance.GetStr(1034), timeSpan.Days);
            }

            if (timeSpan.Hours != 0)
            {
                recentTimeStr += string.Format(SingletonLocal<LanguageManager>.Instance.GetStr(1035), timeSpan.Hours);
            }
            
            if (timeSpan.Minutes != 0)
            {
                recentTimeStr += string.Format(SingletonLocal<LanguageManager>.Instance.GetStr(1036), timeSpan.Minutes);
            }

            recentTimeStr += " " + SingletonLocal<LanguageManager>.Instance.GetStr(1037);

            userInfoLabel.text = "Lv." + _result.Level.ToString() + " " + _result.Name + "\n" + recentTimeStr;
            loginConfirmPopup.SetActive(true);
        }
    }

    public void OnClickUploadData()
    {
        // After OK, the server data is replaced by this device's data through
        // OnClickConfirmUploadOk.
        SingletonLocal<PopupManager>.Instance.ShowOkCancelPopup(SingletonLocal<LanguageManager>.Instance.GetStr(815), "서버에 저장된 데이터가 현재기기의 데이터로 교체됩니다. \n 계속 하시겠습니까?", OnClickConfirmUploadOk);
    }
    public void OnClickDownloadData()
    {
        // After OK, OnClickConfirmDownloadOk loads the server data onto this device.
        SingletonLocal<PopupManager>.Instance.ShowOkCancelPopup(SingletonLocal<LanguageManager>.Instance.GetStr(815), SingletonLocal<LanguageManager>.Instance.GetStr(1038), OnClickConfirmDownloadOk);
    }

    public void OnClickCancel()
    {
        // Cancelling clears the pending ids and logs Facebook out, so the declined login stays
        // inactive.
        fbID = string.Empty;
        gID = string.Empty;
        SingletonLocal<DBManager>.Instance.FacebookLogout();

        loginConfirmPopup.SetActive(false);
    }

    public void OnClickConfirmUploadOk()
    {
        SingletonLocal<PopupManager>.Instance.ShowLoading();
        // Same upload as the Login_NoneData branch, using the ids stored by the callback.
        SingletonLocal<GameDataManager>.Instance.FbID = fbID;
        SingletonLocal<GameDataManager>.Instance.GpID = gID;
        SingletonLocal<GameDataManager>.Instance.SaveAccountInfoUpload(UploadLoginComplete);

        loginConfirmPopup.SetActive(false);
    }

    public void OnClickConfirmDownloadOk()
    {
        // The game is paused while the download runs. The ids are saved locally first, and
        // DownLoadComplete restores time and reloads the Main scene.
        Time.timeScale = 0;

        SingletonLocal<GameDataManager>.Instance.FbID = fbID;
        SingletonLocal<GameDataManager>.Instance.GpID = gID;
        SingletonLocal<GameDataManager>.Instance.SaveAccountInfo();
        SingletonLocal<DBManager>.Instance.DownLoadUserInfo(DownLoadComplete);
    }

    public void DownLoadComplete()
    {
        Time.timeScale = 1;
        SingletonLocal<SceneLoadManager>.Instance.LoadScene(Scene.Main);
    }

    public void UploadLoginComplete()
    {
        SingletonLocal<PopupManager>.Instance.ShowLoading(false);
        isLoginProcess = false;

        // The toast follows whichever id is set, and Facebook wins when both are. If neither is
        // set, no toast shows. UpdateLogin then switches the panel to the logout button.
        if (string.IsNullOrEmpty(SingletonLocal<GameDataManager>.Instance.FbID) == false)
        {
            SingletonLocal<PopupManager>.Instance.ShowToastMsg(SingletonLocal<LanguageManager>.Instance.GetStr(1039));
        }
        else if (string.IsNullOrEmpty(SingletonLocal<GameDataManager>.Instance.GpID) == false)
        {
            SingletonLocal<PopupManager>.Instance.ShowToastMsg(SingletonLocal<LanguageManager>.Instance.GetStr(1088));
        }

        UpdateLogin();
    }
}
