/*
 * Keeps the game's account, cloud save and PvP ladder in step with a Parse backend, running each
 * server call as a Unity coroutine that polls its Task through Waiting and judges it with
 * IsSuccess. Guest login creates a UserId record whose object id becomes both username and
 * password, while Google Play and Facebook logins look up a saved UserInfo row by GID or FID.
 * Cloud save and restore share the isSaving flag so only one runs at a time. PvP code keeps one
 * DbRanking row per user whose Rank numbers form the ladder, swaps two rows after a winning upset,
 * and pushes results into PvpDataManager and GameDataManager. Init must run before any other call
 * so the typed record classes are registered.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Parse;
using System.Threading.Tasks2;
using SA.Common.Pattern;
using Facebook.Unity;
using System.Linq;
using Newtonsoft.Json;

public class DBManager : SingletonLocal<DBManager>
{
    //로그인할때 작업중 에러결과가 나올때 보낼 에러 ID
    private ClientEnum.ErrorMessage LoginResult;

    private const string CLASS_DbPvpUserInfo = "DbPvpUserInfo";

    /// <summary>
    /// Single listener for the Google and Facebook flows; each call to GoogleLogin replaces the
    /// previous listener.
    /// </summary>
    public Action<ClientEnum.ErrorMessage, ClientStructure.SocialLoginResult> OnSocialLoginResult;

    /// <summary>
    /// Raised only after a cloud save succeeds, unlike the per-call completion action, which runs
    /// after every finished save.
    /// </summary>
    public Action OnUploadComplete;

    /// <summary>
    /// Attempt counter for PvpUserCount; as a field it is shared by every count loop that is
    /// running.
    /// </summary>
    private int checkCount;

    private string packageName = "com.example.shadowhunter";

    /// <summary>
    /// Guest account id, used as both username and password for the Parse login; it is filled from
    /// the saved value or from a newly created UserId record.
    /// </summary>
    private string userId = string.Empty;

    /// <summary>
    /// Facebook user id, taken first from the access token and replaced by the Graph "id" when that
    /// query runs.
    /// </summary>
    private string facebookID = string.Empty;

    /// <summary>
    /// Proxy to PvpDataManager, so the ladder size counted here is the same value the PvP screens
    /// read.
    /// </summary>
    private int totalUserCount
    {
        get
        {
            return PvpDataManager.Instance.totalUserCount;
        }
        set
        {
            PvpDataManager.Instance.totalUserCount = value;
        }
    }

    void Start()
    {
        // Keeps this manager alive across scene loads, so coroutines started on it are not cut off
        // by a scene change.
        DontDestroyOnLoad(this);
    }

    /// <summary>
    /// Returns the Parse object id when logged in and falls back to the local nickname otherwise,
    /// so the value is not always a server id.
    /// </summary>
    public string GetUserID()
    {
        if (ParseUser.CurrentUser != null)
            return ParseUser.CurrentUser.ObjectId;
        else
            return GameDataManager.Instance.NickName;
    }

    /// <summary>
    /// Configures the Parse client and registers the typed record classes; the registration must
    /// come before any query or Create on these types.
    /// </summary>
    public void Init()
    {
        string serverAddress = string.Empty;
        serverAddress = "https://parse.example/parse/" + packageName;

        ParseClient.Initialize(new ParseClient.Configuration
        {
            ApplicationId = packageName,
            Server = serverAddress,
            WindowsKey = string.Empty
        });

        // Registering each subclass makes queries and Create return these typed classes, so their
        // properties map to fields in the matching server classes.
        ParseObject.RegisterSubclass<DbStructure.UserId>();
        ParseObject.RegisterSubclass<DbStructure.UserInfo>();
        ParseObject.RegisterSubclass<DbStructure.DbItemData>();
        ParseObject.RegisterSubclass<DbStructure.DbPvpUserInfo>();
        ParseObject.RegisterSubclass<DbStructure.DbRanking>();
        ParseObject.RegisterSubclass<DbStructure.CheckLog>();
        ParseObject.RegisterSubclass<DbStructure.BlockUser>();
    }

    #region 로그인

    /// <summary>
    /// Counts as logged in only when both a Parse session exists and a guest id is stored locally;
    /// either one alone is not enough.
    /// </summary>
    public bool IsLogin()
    {
        if (ParseUser.CurrentUser != null && !string.IsNullOrEmpty(GameDataManager.Instance.HonPoint))
            return true;
        return false;
    }

    //물음표나 그냥 API로 가입한 유저용 로그인
    public void Login(Action<ClientEnum.ErrorMessage> _onCompleteCallBack = null)
    {
        LoginResult = ClientEnum.ErrorMessage.None;
        StartCoroutine(LoginStart(_onCompleteCallBack));
    }

    private IEnumerator LoginStart(Action<ClientEnum.ErrorMessage> _onCompleteCallBack)
    {
        // Waiting on the inner coroutine makes the callback run only after all nested steps have
        // written LoginResult.
        yield return StartCoroutine(LoginAsync());
        if (_onCompleteCallBack != null)
            _onCompleteCallBack(LoginResult);
    }

    /// <summary>
    /// With no stored id: drop any old session, create a UserId record, sign up with its object id,
    /// then log in and restrict the record's ACL. With a stored id, only the login and ACL steps
    /// run.
    /// </summary>
    IEnumerator LoginAsync()
    {
        userId = GameDataManager.Instance.HonPoint;

        if (string.IsNullOrEmpty(userId))
        {
            // Signing up while another session is active would leave that session current, so it
            // is closed first.
            if (ParseUser.CurrentUser != null)
            {
                Task logout = ParseUser.LogOutAsync();
                yield return StartCoroutine(Waiting(logout));
            }

            yield return StartCoroutine(CreateGuestUser());

            // An empty userId here means CreateGuestUser failed and has already set LoginResult.
            if (!string.IsNullOrEmpty(userId))
            {
                ParseUser user = new ParseUser()
                {
                    Username = userId,
                    Password = userId
                };
                ParseACL acl = new ParseACL();
                // The user row gets no public read or write; with no owner entry added, later
                // access depends on the Parse session of that same user.
                acl.PublicReadAccess = false;
                acl.PublicWriteAccess = false;
                user.ACL = acl;

                Task signUp = user.SignUpAsync();
                yield return StartCoroutine(Waiting(signUp));

                // The id is stored and saved locally only after sign-up succeeds; if sign-up fails
                // the login below still runs with the same id.
                if (IsSuccess(signUp))
                {
                    GameDataManager.Instance.HonPoint = userId;
                    GameDataManager.Instance.SaveAccountInfo();
                }
            }
        }

        // Stops before logging in when record creation failed; a failed sign-up does not set
        // LoginResult, so it does not stop here.
        if (LoginResult != ClientEnum.ErrorMessage.None)
            yield break;

        Task loginTask = ParseUser.LogInAsync(userId, userId);
        yield return StartCoroutine(Waiting(loginTask));
        if (IsSuccess(loginTask))
        {
            // Only a successful login proceeds to the permission step, since SetReadAccess needs
            // ParseUser.CurrentUser.
            yield return StartCoroutine(SetUserInfoPermission());
        }
        else
        {
            LoginResult = ClientEnum.ErrorMessage.Login_ParseLoginErr;
        }
    }

    /// <summary>
    /// Saves an empty UserId record and takes its server object id as the new guest id, also
    /// keeping a copy in PlayerPrefs under "UserId".
    /// </summary>
    IEnumerator CreateGuestUser()
    {
        DbStructure.UserId user = ParseObject.Create<DbStructure.UserId>();
        Task task = user.SaveAsync();
        yield return StartCoroutine(Waiting(task));

        if (IsSuccess(task))
        {
            userId = user.ObjectId;
            PlayerPrefs.SetString("UserId", user.ObjectId);
        }
        else
        {
            LoginResult = ClientEnum.ErrorMessage.Login_CreateGuestErr;
        }
    }

    /// <summary>
    /// Fetches the user's UserId record by its object id and, only when it has no ACL yet, makes it
    /// readable by the current user alone; a record that already has an ACL is left as it is.
    /// </summary>
    IEnumerator SetUserInfoPermission()
    {
        Task<DbStructure.UserId> query = (new ParseQuery<DbStructure.UserId>()).GetAsync(userId);
        yield return StartCoroutine(Waiting(query));

        if (IsSuccess(query))
        {
            if (query.Result.ACL == null)
            {
                ParseACL acl = new ParseACL();
                acl.PublicReadAccess = false;
                acl.PublicWriteAccess = false;
                acl.SetReadAccess(ParseUser.CurrentUser, true);

                query.Result.ACL = acl;
                Task task = query.Result.SaveAsync();
                yield return StartCoroutine(Waiting(task));

                if (!IsSuccess(task))
                {
                    LoginResult = ClientEnum.ErrorMessage.Login_SetPermission;
                }
            }
        }
        else
        {
            LoginResult = ClientEnum.ErrorMessage.Login_GetUserIdErr;
        }

        // Yielding one more frame lets the caller's coroutine resume on the next update.
        yield return 0;
    }

    public void LogOut()
    {
        StartCoroutine(LogOutCoroutine());
    }

    /// <summary>
    /// Returns at once when no session exists; otherwise waits for the Parse logout to finish.
    /// </summary>
    public IEnumerator LogOutCoroutine()
    {
        if (ParseUser.CurrentUser == null)
            yield break;

        Task logout = ParseUser.LogOutAsync();
        yield return StartCoroutine(Waiting(logout));
        yield return 0;
    }

    #endregion

    #region 구글 + 페이스북 로그인

    public bool IsGpLogin()
    {
        return Singleton<GooglePlayConnection>.Instance.IsConnected;
    }

    /// <summary>
    /// Registers the result handler and then either runs the GID lookup directly when already
    /// connected or starts a connection whose result arrives in GoogleLoginCallBack.
    /// </summary>
    public void GoogleLogin(Action<ClientEnum.ErrorMessage, ClientStructure.SocialLoginResult> _onCallback)
    {
        OnSocialLoginResult = _onCallback;
        // Removing before adding keeps exactly one subscription, so repeated calls do not run the
        // lookup twice per connection result.
        GooglePlayConnection.ActionConnectionResultReceived -= GoogleLoginCallBack;
        GooglePlayConnection.ActionConnectionResultReceived += GoogleLoginCallBack;
        if (Singleton<GooglePlayConnection>.Instance.IsConnected)
        {
            StartCoroutine(CheckUserGID(Singleton<GooglePlayManager>.Instance.player.playerId));
        }
        else
        {
            Singleton<GooglePlayConnection>.Instance.Connect();
        }
    }

    /// <summary>
    /// On success looks up the saved record for the connected player's id; on failure reports
    /// Login_GoogleErr with no result data.
    /// </summary>
    void GoogleLoginCallBack(GooglePlayConnectionResult _result)
    {
        if (_result.IsSuccess)
        {
            StartCoroutine(CheckUserGID(Singleton<GooglePlayManager>.Instance.player.playerId));
        }
        else
        {
            if (OnSocialLoginResult != null)
            {
                OnSocialLoginResult(ClientEnum.ErrorMessage.Login_GoogleErr, null);
            }
        }
    }

    public bool IsFBLogin()
    {
        if (FB.IsInitialized == false)
            return false;

        return FB.IsLoggedIn;
    }

    public bool IsFBInit()
    {
        return FB.IsInitialized;
    }

    /// <summary>
    /// When the SDK is not initialized, logout waits for FB.Init to finish through its callback,
    /// because FB.LogOut needs an initialized SDK.
    /// </summary>
    public void FacebookLogout()
    {
        if (FB.IsInitialized == false)
        {
            FB.Init(FacebookInitForLogoutCallBack);
        }
        else
        {
            FB.LogOut();
        }
    }

    public void FacebookInitForLogoutCallBack()
    {
        FB.LogOut();
    }

    /// <summary>
    /// When the SDK is already initialized, the callback is called directly instead of through
    /// FB.Init, then the app activation event is sent.
    /// </summary>
    public void FacebookInit()
    {
        if (!FB.IsInitialized)
        {
            FB.Init(FacebookInitCallBack, OnHideUnity);
        }
        else
        {
            FacebookInitCallBack();
            FB.ActivateApp();
        }
    }

    /// <summary>
    /// Already logged in: only logs app activation. Otherwise opens a login asking for the
    /// public_profile read permission, answered in AuthCallback.
    /// </summary>
    public void FacebookInitCallBack()
    {
        if (FB.IsLoggedIn)
        {
            FB.ActivateApp();
        }
        else
        {
            var perms = new List<string>() { "public_profile" };
            FB.LogInWithReadPermissions(perms, AuthCallback);
        }
    }

    public void OnHideUnity(bool isGameShown)
    {
    }

    /// <summary>
    /// A cancelled login is reported to the listener. When logged in, the token's user id is kept,
    /// and the Graph "me" query runs only when that id does not parse as an int.
    /// </summary>
    void AuthCallback(ILoginResult result)
    {
        if (result.Cancelled)
        {
            OnSocialLoginResult(ClientEnum.ErrorMessage.Login_Cancel, null);
        }

        if (FB.IsLoggedIn)
        {
            AccessToken token = AccessToken.CurrentAccessToken;
            facebookID = token.UserId;
            int intTest = 0;
            if (!int.TryParse(token.UserId, out intTest))
            {
                FB.API("me?fields=id&access_token=" + token.TokenString, HttpMethod.GET, GraphMeCallback);
            }
        }
    }

    /// <summary>
    /// A Graph error is reported as Login_GetUserIdErr; a reply that carries an "id" starts the FID
    /// lookup with that id.
    /// </summary>
    void GraphMeCallback(IGraphResult result)
    {
        if (result.Error != null)
        {
            if (OnSocialLoginResult != null)
                OnSocialLoginResult(ClientEnum.ErrorMessage.Login_GetUserIdErr, null);
        }
        else if (result.ResultDictionary != null && result.ResultDictionary.ContainsKey("id"))
        {
            facebookID = (string)result.ResultDictionary["id"];
            StartCoroutine(CheckUserFbID());
        }
    }
    #endregion

    #region 기본 정보 다운받기

    /// <summary>
    /// Finds the first UserInfo row whose FID matches and reads only the fields needed for the
    /// login screen.
    /// </summary>
    IEnumerator CheckUserFbID()
    {
        ParseQuery<DbStructure.UserInfo> query = (new ParseQuery<DbStructure.UserInfo>()).WhereEqualTo("FID", facebookID).Select("FID").Select("Lv").Select("Name").Select("SaveDate");
        DbStructure.UserInfo info = null;
        // Waiting is on the continuation task: if FirstAsync fails, reading t.Result throws inside
        // the continuation, which then faults too, so IsSuccess below sees the failure.
        Task userTask = query.FirstAsync().ContinueWith(t => info = t.Result);
        yield return StartCoroutine(Waiting(userTask));

        ClientStructure.SocialLoginResult result = new ClientStructure.SocialLoginResult();
        // Success passes level, name and save date; any failed lookup is reported as
        // Login_NoneData and carries only the Facebook id.
        if (IsSuccess(userTask))
        {
            if (OnSocialLoginResult != null)
            {
                result.FbID = facebookID;
                result.Level = info.Lv;
                result.Name = info.Name;
                result.SaveDate = info.SaveDate;
                OnSocialLoginResult(ClientEnum.ErrorMessage.None, result);
            }
        }
        else
        {
            if (OnSocialLoginResult != null)
            {
                result.FbID = facebookID;
                OnSocialLoginResult(ClientEnum.ErrorMessage.Login_NoneData, result);
            }
        }

        yield return 0;
    }

    /// <summary>
    /// Same lookup as the Facebook path but keyed by the GID field; a failure is reported as
    /// Login_NoneData with only the Google id set.
    /// </summary>
    public IEnumerator CheckUserGID(string _gID)
    {
        ParseQuery<DbStructure.UserInfo> query = (new ParseQuery<DbStructure.UserInfo>()).WhereEqualTo("GID", _gID).Select("GID").Select("Lv").Select("Name").Select("SaveDate");
        DbStructure.UserInfo info = null;
        Task userTask = query.FirstAsync().ContinueWith(t => info = t.Result);
        yield return StartCoroutine(Waiting(userTask));

        ClientStructure.SocialLoginResult result = new ClientStructure.SocialLoginResult();
        if (IsSuccess(userTask))
        {
            if (OnSocialLoginResult != null)
            {
                result.GID = _gID;
                result.Level = info.Lv;
                result.Name = info.Name;
                result.SaveDate = info.SaveDate;
                OnSocialLoginResult(ClientEnum.ErrorMessage.None, result);
            }
        }
        else
        {
            if (OnSocialLoginResult != null)
            {
                result.GID = _gID;
                OnSocialLoginResult(ClientEnum.ErrorMessage.Login_NoneData, result);
            }
        }

        yield return 0;
    }

    /// <summary>
    /// Starts a cloud save of the six serialized blobs; the callback may never run when another
    /// save or load is in progress.
    /// </summary>
    public void ReqSaveUserInfo(string _data, string _item, string _equip, string _history, string _achieve, string _stat, Action _complete)
    {
        StartCoroutine(SaveUserInfoCoroutine(_data, _item, _equip, _history, _achieve, _stat, _complete));
    }

    /// <summary>
    /// Set while a save or load runs; both coroutines return at once when they find it set, without
    /// calling their completion action.
    /// </summary>
    bool isSaving = false;
    IEnumerator SaveUserInfoCoroutine(string _data, string _item, string _equip, string _history, string _achieve, string _stat, Action _complete)
    {
        if (isSaving)
            yield break;

        isSaving = true;
        string find = string.Empty;
        string id = string.Empty;
        // A Facebook id wins over a Google id when both are set; with neither, nothing is saved
        // and the flag is cleared.
        if (!string.IsNullOrEmpty(GameDataManager.Instance.FbID))
        {
            find = "FID";
            id = GameDataManager.Instance.FbID;
        }
        else if (!string.IsNullOrEmpty(GameDataManager.Instance.GpID))
        {
            find = "GID";
            id = GameDataManager.Instance.GpID;
        }
        else
        {
            isSaving = false;
            yield break;
        }

        ParseQuery<DbStructure.UserInfo> query = (new ParseQuery<DbStructure.UserInfo>()).WhereEqualTo(find, id);
        DbStructure.UserInfo info = null;
        Task userTask = query.FirstAsync().ContinueWith(t => info = t.Result);
        yield return StartCoroutine(Waiting(userTask));

        // A found row is updated in place; any failure, such as no row for this id yet, creates a
        // new row to save.
        if (IsSuccess(userTask))
        {
        }
        else
        {
            info = ParseObject.Create<DbStructure.UserInfo>();
        }

        // Both social ids are written each time, so one row can be found later through either FID
        // or GID.
        info.FID = GameDataManager.Instance.FbID;
        info.GID = GameDataManager.Instance.GpID;
        info.Lv = GameDataManager.Instance.GetCurLevel();
        info.Cash = GameDataManager.Instance.GetCurCash();
        info.Gold = GameDataManager.Instance.GetCurGold();
        info.Name = GameDataManager.Instance.NickName;
        info.AccData = _data;
        info.ItemData = _item;
        info.Equip = _equip;
        info.History = _history;
        info.SaveDate = TimeManager.Instance.Now;
        info.Achieve = _achieve;
        info.StatLv = _stat;

        Task save = info.SaveAsync();
        yield return StartCoroutine(Waiting(save));

        // The flag is cleared before the callbacks so a callback can start another save or load.
        isSaving = false;
        if (IsSuccess(save) && OnUploadComplete != null)
            OnUploadComplete();

        // Runs even when the save failed; only OnUploadComplete tells a successful save apart.
        if (_complete != null)
            _complete();

        yield return 0;
    }

    public void DownLoadUserInfo(Action _complete)
    {
        StartCoroutine(ReqLoadUserInfo(_complete));
    }

    /// <summary>
    /// Finds the row by FID, or by GID when there is no Facebook id, and applies its blobs locally;
    /// the completion action runs only when the lookup succeeded.
    /// </summary>
    IEnumerator ReqLoadUserInfo(Action _complete)
    {
        if (isSaving)
            yield break;

        isSaving = true;
        string find = string.Empty;
        string id = string.Empty;
        if (!string.IsNullOrEmpty(GameDataManager.Instance.FbID))
        {
            find = "FID";
            id = GameDataManager.Instance.FbID;
        }
        else if (!string.IsNullOrEmpty(GameDataManager.Instance.GpID))
        {
            find = "GID";
            id = GameDataManager.Instance.GpID;
        }
        else
        {
            isSaving = false;
            yield break;
        }

        ParseQuery<DbStructure.UserInfo> query = (new ParseQuery<DbStructure.UserInfo>()).WhereEqualTo(find, id);
        DbStructure.UserInfo info = null;
        Task userTask = query.FirstAsync().ContinueWith(t => info = t.Result);
        yield return StartCoroutine(Waiting(userTask));

        isSaving = false;
        if (IsSuccess(userTask))
        {
            // Applying the data locally happens before a one-frame yield, so the completion action
            // runs on the next frame.
            SaveLocalUserInfo(info.AccData, info.ItemData, info.Equip, info.History, info.Achieve, info.StatLv);
            yield return 0;
            _complete();
        }

        yield return 0;
    }

    /// <summary>
    /// Decodes each of the six blobs with SafeSaveUtil.GetString, deserializes the JSON and hands
    /// it to its manager. Each blob is independent: an empty input or empty decode skips it, and an
    /// exception is swallowed so the remaining blobs are still applied.
    /// </summary>
    public void SaveLocalUserInfo(string _data, string _item, string _equip, string _history, string _achieve, string _stat)
    {
        //AccountInfo
        string decodeText = string.Empty;
        if (!string.IsNullOrEmpty(_data))
            decodeText = SafeSaveUtil.GetString(_data);

        if (!string.IsNullOrEmpty(decodeText))
        {
            try
            {
                ClientStructure.AccountInfo account = JsonConvert.DeserializeObject<ClientStructure.AccountInfo>(decodeText);
                GameDataManager.Instance.SetAccountInfo(account);
            }
            catch { }
        }
        //ItemInfo
        string itemText = string.Empty;
        if (!string.IsNullOrEmpty(_item))
            itemText = SafeSaveUtil.GetString(_item);

        if (!string.IsNullOrEmpty(itemText))
        {
            try
            {
                // Items and equipment are keyed by ulong serial numbers, the same kind of keys
                // that CreateSerialNo produces.
                Dictionary<ulong, ClientStructure.ItemInfoBase> item = JsonConvert.DeserializeObject<Dictionary<ulong, ClientStructure.ItemInfoBase>>(itemText);
                GameDataManager.Instance.SetItemInfo(item);
            }
            catch { }
        }

        //EquipI nfo
        string equipText = string.Empty;
        if (!string.IsNullOrEmpty(_equip))
            equipText = SafeSaveUtil.GetString(_equip);

        if (!string.IsNullOrEmpty(equipText))
        {
            try
            {
                Dictionary<ulong, ClientStructure.EquipmentItem> equip = JsonConvert.DeserializeObject<Dictionary<ulong, ClientStructure.EquipmentItem>>(equipText);
                GameDataManager.Instance.SetEquipInfo(equip);
            }
            catch { }
        }

        //History
        string histText = string.Empty;
        if (!string.IsNullOrEmpty(_history))
            histText = SafeSaveUtil.GetString(_history);

        if (!string.IsNullOrEmpty(histText))
        {
            try
            {
                Dictionary<int, int> history = JsonConvert.DeserializeObject<Dictionary<int, int>>(histText);
                ShopDataManager.Instance.SetHistory(history);
            }
            catch { }
        }

        //업적
        string achieveText = string.Empty;
        if (!string.IsNullOrEmpty(_achieve))
            achieveText = SafeSaveUtil.GetString(_achieve);

        if (!string.IsNullOrEmpty(achieveText))
        {
            try
            {
                ClientStructure.AchieveData achieve = JsonConvert.DeserializeObject<ClientStructure.AchieveData>(achieveText);
                GameDataManager.Instance.SetAchieveInfo(achieve);
            }
            catch { }
        }

        //스탯 레벨
        string statText = string.Empty;
        if (!string.IsNullOrEmpty(_stat))
            statText = SafeSaveUtil.GetString(_stat);

        if (!string.IsNullOrEmpty(statText))
        {
            try
            {
                Dictionary<int, int> statOption = JsonConvert.DeserializeObject<Dictionary<int, int>>(statText);
                GameDataManager.Instance.SetStatLevel(statOption);
            }
            catch { }
        }
    }

    #endregion

    #region 유저 정보

    public void GetPvpUserInfo(Action<ClientEnum.ErrorMessage, DbStructure.DbPvpUserInfo> _onCallBack)
    {
        StartCoroutine(PvpInfo(_onCallBack));
    }

    /// <summary>
    /// Loads this user's PvP row, or creates one when the lookup fails; then sets the reward flag
    /// from the saved date, may refresh stale data, syncs the rank and calls back.
    /// </summary>
    IEnumerator PvpInfo(Action<ClientEnum.ErrorMessage, DbStructure.DbPvpUserInfo> _onCallBack)
    {
        ParseQuery<DbStructure.DbPvpUserInfo> query = (new ParseQuery<DbStructure.DbPvpUserInfo>()).WhereEqualTo("UserID", ParseUser.CurrentUser.ObjectId);
        DbStructure.DbPvpUserInfo info = null;
        Task find = query.FirstAsync().ContinueWith(t => info = t.Result);
        yield return StartCoroutine(Waiting(find));
        if (!IsSuccess(find))
        {
            yield return StartCoroutine(PvpInsertUserInfo(_onCallBack));
        }
        else
        {
            PvpDataManager.Instance.UpdateUserInfo(info);
            DateTime now = TimeManager.Instance.Now;
            DateTime yesterday = now.AddDays(-1);
            string yesterDay = yesterday.ToString("yyyyMMdd");
            string saveDay = info.SaveDateTime.ToString("yyyyMMdd");

            // The reward is ready only when the saved day is exactly yesterday. For example, a row
            // saved yesterday sets true; one saved today, or two or more days ago, sets false.
            if (TimeManager.Instance.ToDay.ToString("yyyyMMdd") == saveDay)
            {
                PvpDataManager.Instance.IsReadyReward = false;
            }
            else if (yesterDay == saveDay)
            {
                PvpDataManager.Instance.IsReadyReward = true;
            }
            else
            {
                PvpDataManager.Instance.IsReadyReward = false;
            }
            //정보는 있는데 예전 정보라면 정보를 지금 걸로 업데이트
            if (GameDataManager.Instance.isDirtyInfo)
            {
                if (PvpDataManager.Instance.IsReadyReward == false)
                    yield return StartCoroutine(UpdateBattleDataCoroutine(null));
            }

            yield return StartCoroutine(CheckRanking());
            if (_onCallBack != null)
                _onCallBack(ClientEnum.ErrorMessage.None, info);
        }

        yield return 0;
    }

    /// <summary>
    /// Builds a fresh PvP row from the current character: zero battle points and wins, LastRank -1
    /// and today as the save date.
    /// </summary>
    IEnumerator PvpInsertUserInfo(Action<ClientEnum.ErrorMessage, DbStructure.DbPvpUserInfo> _onCallBack)
    {
        DbStructure.DbPvpUserInfo info = null;
        DateTime curDate = TimeManager.Instance.ToDay;
        //로컬 유저 정보로부터 정보 구성
        ClientStructure.StatBase stat = BattleDataManager.Instance.playerStat.Clone();
        CalculateUtil.InitBaseStat(stat, false);
        info = new DbStructure.DbPvpUserInfo
        {
            UserID = ParseUser.CurrentUser.ObjectId,
            CharType = (int)GameDataManager.Instance.GetCurrentCharacterType(),
            Name = GameDataManager.Instance.NickName,
            Level = GameDataManager.Instance.GetCurLevel(),
            StatLevel = GameDataManager.Instance.GetStatLevelDataJson(),
            ItemData = GameDataManager.Instance.GetEquippedItemDataJson(),
            BattlePoint = 0,
            FightPower = stat.FightPowerBase,
            SaveDateTime = curDate,
            WinCount = 0,
            LastRank = -1
        };

        // The owner ACL gives this user read and write; public read is turned on so other players'
        // match queries can load the row, while public write stays off.
        ParseACL acl = new ParseACL(ParseUser.CurrentUser);
        acl.PublicReadAccess = true;
        acl.PublicWriteAccess = false;
        info.ACL = acl;

        Task save = info.SaveAsync();
        yield return StartCoroutine(Waiting(save));
        if (IsSuccess(save))
        {
            // The local update and the ranking sync run only when a callback is given, so a call
            // with null only saves the row.
            if (_onCallBack != null)
            {
                PvpDataManager.Instance.UpdateUserInfo(info);

                yield return StartCoroutine(CheckRanking());

                // Success is reported as Pvp_SaveNewInfo rather than None so the caller can tell a
                // newly created record apart.
                _onCallBack(ClientEnum.ErrorMessage.Pvp_SaveNewInfo, info);
            }
        }
        else
        {
            if (_onCallBack != null)
                _onCallBack(ClientEnum.ErrorMessage.Pvp_SaveUserInfoFail, null);
        }

        yield return 0;
    }

    /// <summary>
    /// Makes sure this user has a DbRanking row: an existing rank is handed to PvpDataManager,
    /// otherwise a new row is placed at the bottom of the ladder. The ladder size is recounted at
    /// the end in either case.
    /// </summary>
    IEnumerator CheckRanking()
    {
        ParseQuery<DbStructure.DbRanking> query = new ParseQuery<DbStructure.DbRanking>().WhereEqualTo("UserID", ParseUser.CurrentUser.ObjectId);
        DbStructure.DbRanking ranking = null;
        Task rankTask = query.FirstAsync().ContinueWith(t => ranking = t.Result);
        yield return StartCoroutine(Waiting(rankTask));

        if (!IsSuccess(rankTask))
        {
            //없으면 리스트에 추가할 유저 하나를 추가
            yield return StartCoroutine(PvpUserCount(null));

            // When counting fails or returns 0, the count falls back to 2000, so the new row gets
            // rank 2001.
            if (totalUserCount == 0)
                totalUserCount = 2000;
            // A new user enters one below the current count; with 150 ranked rows the new Rank is
            // 151.
            DbStructure.DbRanking newRecord = new DbStructure.DbRanking { UserID = ParseUser.CurrentUser.ObjectId, Rank = (totalUserCount + 1) };
            Task rankSave = newRecord.SaveAsync();
            yield return StartCoroutine(Waiting(rankSave));
            if (IsSuccess(rankSave))
            {
                PvpDataManager.Instance.UpdateRankInfo(newRecord.Rank);
            }
        }
        else
        {
            PvpDataManager.Instance.UpdateRankInfo(ranking.Rank);
        }

        yield return StartCoroutine(PvpUserCount(null));
    }

    /// <summary>
    /// Counts DbRanking rows into totalUserCount, retrying after 0.5 s when the count fails or
    /// returns 0. checkCount runs from 0 through 3, so there are at most four attempts, and the
    /// last value read stays even if it is 0.
    /// </summary>
    IEnumerator PvpUserCount(Action<int> _onCallBack)
    {
        if (totalUserCount == int.MaxValue)
            totalUserCount = 0;
        checkCount = 0;
        while (checkCount <= 3)
        {
            // The count is written to the shared property from the continuation; a failed count
            // throws in t.Result and leaves the previous value in place.
            Task count = (new ParseQuery<DbStructure.DbRanking>()).CountAsync().ContinueWith(t => totalUserCount = t.Result);
            yield return StartCoroutine(Waiting(count));
            if (!IsSuccess(count))
            {
                checkCount++;
                yield return new WaitForSeconds(0.5f);
                continue;
            }
            else
            {
                if (totalUserCount == 0)
                {
                    checkCount++;
                    yield return new WaitForSeconds(0.5f);
                    continue;
                }
            }

            break;
        }

        if (_onCallBack != null)
            _onCallBack(totalUserCount);
        yield return 0;
    }

    public void UpdateBattleData(Action _onFinish)
    {
        StartCoroutine(UpdateBattleDataCoroutine(_onFinish));
    }

    /// <summary>
    /// Loads this user's PvP row with only Name selected, overwrites level, stats, equipment, fight
    /// power and save date from local state, and saves it. The dirty flag is cleared and the finish
    /// action called only when the save succeeds.
    /// </summary>
    IEnumerator UpdateBattleDataCoroutine(Action _onFinish)
    {
        ParseQuery<DbStructure.DbPvpUserInfo> query = (new ParseQuery<DbStructure.DbPvpUserInfo>()).WhereEqualTo("UserID", ParseUser.CurrentUser.ObjectId).Select("Name");
        DbStructure.DbPvpUserInfo info = null;
        Task user = query.FirstAsync().ContinueWith(t => info = t.Result);
        yield return StartCoroutine(Waiting(user));

        if (IsSuccess(user))
        {
            info.Level = GameDataManager.Instance.GetCurLevel();
            info.StatLevel = GameDataManager.Instance.GetStatLevelDataJson();
            info.ItemData = GameDataManager.Instance.GetEquippedItemDataJson();
            info.FightPower = BattleDataManager.Instance.playerStat.FightPowerBase;
            // Writing today's date here is what PvpInfo later compares with yesterday to decide
            // reward readiness.
            info.SaveDateTime = TimeManager.Instance.ToDay;

            Task save = info.SaveAsync();
            yield return StartCoroutine(Waiting(save));

            if (IsSuccess(save))
            {
                GameDataManager.Instance.isDirtyInfo = false;
                if (_onFinish != null)
                    _onFinish();
            }
        }

        yield return 0;
    }

    public void SelectPvpUser(Action<ClientEnum.ErrorMessage, List<string>> _onCallBack)
    {
        StartCoroutine(SelectPvpUserCoroutine(_onCallBack));
    }

    /// <summary>
    /// Picks opponents by rank: up to three random ranks from one window and up to two from a
    /// second window, both around the player's rank. It then maps those ranks to user ids, loads at
    /// most five PvP rows and passes them to PvpDataManager.
    /// </summary>
    IEnumerator SelectPvpUserCoroutine(Action<ClientEnum.ErrorMessage, List<string>> _onCallBack)
    {
        yield return StartCoroutine(PvpUserCount(null));

        //찾는 중임
        ParseQuery<DbStructure.DbRanking> query = (new ParseQuery<DbStructure.DbRanking>()).WhereEqualTo("UserID", ParseUser.CurrentUser.ObjectId);
        DbStructure.DbRanking playerRank = null;
        Task playerTask = query.FirstAsync().ContinueWith(t => playerRank = t.Result);
        yield return StartCoroutine(Waiting(playerTask));

        if (!IsSuccess(playerTask))
        {
            // If the player has no ranking row, the coroutine stops without calling the callback.
            yield break;
        }

        // Both bounds are clamped to 1..totalUserCount. For example, with Rank 50, matchHigher_top
        // 10 and matchHigher_bottom 10, the window is 40 to 60.
        int low_top = Mathf.Clamp(playerRank.Rank - g_Arg.matchHigher_top, 1, totalUserCount);
        int low_bottom = Mathf.Clamp(playerRank.Rank + g_Arg.matchHigher_bottom, 1, totalUserCount);
        List<int> list = new List<int>();
        int tryCount = 0;
        while (true)
        {
            // The int overload of Random.Range excludes its upper bound, so in the 40..60 example
            // rank 60 is never drawn.
            int randNum = UnityEngine.Random.Range(low_top, low_bottom);
            if (!list.Contains(randNum))
            {
                list.Add(randNum);
            }
            tryCount++;
            // Stops after 21 draws or three distinct ranks, so a narrow window near the ladder
            // edge can give fewer than three.
            if (tryCount > 20 || list.Count >= 3)
                break;
        }

        int high_top = Mathf.Clamp(playerRank.Rank - g_Arg.matchLower_top, 1, totalUserCount);
        int high_bottom = Mathf.Clamp(playerRank.Rank + g_Arg.matchLower_bottom, 1, totalUserCount);
        List<int> highList = new List<int>();
        tryCount = 0;
        while (true)
        {
            int randNum = UnityEngine.Random.Range(high_top, high_bottom);
            // The second window also skips ranks already drawn in the first, and it stops after
            // six draws or two ranks.
            if (!highList.Contains(randNum) && !list.Contains(randNum))
            {
                highList.Add(randNum);
            }
            tryCount++;
            if (tryCount > 5 || highList.Count >= 2)
                break;
        }

        List<int> userRankList = new List<int>();
        userRankList.AddRange(highList);
        userRankList.AddRange(list);
        //Contains하기 위해 리스트에 담고 서치함.
        ParseQuery<DbStructure.DbRanking> rankQuery = (new ParseQuery<DbStructure.DbRanking>()).WhereContainedIn<int>("Rank", userRankList).Select("UserID").Select("Rank").WhereNotEqualTo("UserID", ParseUser.CurrentUser.ObjectId);

        //여기서 모든 유저아이디 리스트랑 랭킹 값을 뽑아냄
        List<string> userIdList = new List<string>();
        Dictionary<string, int> rankDict = new Dictionary<string, int>();
        Task rankTask = rankQuery.FindAsync().ContinueWith(t =>
        {
            IEnumerable<DbStructure.DbRanking> listResult2 = t.Result;
            foreach (DbStructure.DbRanking results in listResult2)
            {
                userIdList.Add(results.UserID);
                // Only the first rank seen for a user id is kept in the dictionary, while
                // userIdList receives every returned id.
                if (!rankDict.ContainsKey(results.UserID))
                {
                    rankDict.Add(results.UserID, results.Rank);
                }
            }
        });
        yield return StartCoroutine(Waiting(rankTask));

        //랜덤으로 r개 만큼 유저 인포를 가져와 id 리스트를 보낸다.
        //크라우드 코드로 만들면 로그인문제로 장치에서 막혀서 이런식으로 처리함.
        ParseQuery<DbStructure.DbPvpUserInfo> userQuery = (new ParseQuery<DbStructure.DbPvpUserInfo>()).WhereContainedIn<string>("UserID", userIdList).Select("UserID").Select("Name").Select("Level").Select("FightPower").Limit(5);
        List<DbStructure.DbPvpUserInfo> userList = new List<DbStructure.DbPvpUserInfo>();
        Task userTask = userQuery.FindAsync().ContinueWith(t =>
        {
            IEnumerable<DbStructure.DbPvpUserInfo> listResult = t.Result;
            foreach (DbStructure.DbPvpUserInfo results in listResult)
            {
                userList.Add(results);
            }
        });
        yield return StartCoroutine(Waiting(userTask));
        if (!IsSuccess(userTask))
        {
            // The callback is invoked here without a null check, so callers must always pass one.
            _onCallBack(ClientEnum.ErrorMessage.Pvp_ReceiveUserListFail, null);
        }
        else
        {
            PvpDataManager.Instance.SetTargetUserData(userList, rankDict, false);
            _onCallBack(ClientEnum.ErrorMessage.None, userIdList);
        }

        yield return 0;
    }

    public void ReqTargetUserInfo(string _id, bool _isRanker, Action<ClientEnum.ErrorMessage, string> _onFinish)
    {
        StartCoroutine(ReqTargetUserInfoCoroutine(_id, _isRanker, _onFinish));
    }

    /// <summary>
    /// Loads the build fields (items, character type, stats) of one opponent into PvpDataManager
    /// and returns that opponent's id, or an empty id with Pvp_ReceiveTargetDataFail.
    /// </summary>
    IEnumerator ReqTargetUserInfoCoroutine(string _id, bool _isRanker, Action<ClientEnum.ErrorMessage, string> _onFinish)
    {
        //위에거에 알을 더해서 다운로드하려는 상대의 정보를 가져온다. 상대가 있는데 못가져오면 에러.
        ParseQuery<DbStructure.DbPvpUserInfo> query = (new ParseQuery<DbStructure.DbPvpUserInfo>()).WhereEqualTo("UserID", _id).Select("ItemData").Select("CharType").Select("StatLevel").Select("UserID");

        DbStructure.DbPvpUserInfo info = null;
        Task user = query.FirstAsync().ContinueWith(t => info = t.Result);
        yield return StartCoroutine(Waiting(user));

        ClientEnum.ErrorMessage msg = ClientEnum.ErrorMessage.None;
        string targetID = string.Empty;
        if (!IsSuccess(user))
        {
            msg = ClientEnum.ErrorMessage.Pvp_ReceiveTargetDataFail;
        }
        else
        {
            PvpDataManager.Instance.SetTargetUserDetailData(info, _isRanker);
            targetID = info.UserID;
        }

        if (_onFinish != null)
            _onFinish(msg, targetID);
        yield return 0;
    }

    #endregion

    #region 배틀 결과

    public void ReqBattleResult(bool _isWin, Action<ClientEnum.ErrorMessage, DbStructure.DbPvpUserInfo> _onFinish)
    {
        GameManager.Instance.SendLog(DataLogType.Try_Pvp, _isWin.ToString());
        StartCoroutine(ReqBattleResultCoroutine(_isWin, _onFinish));
    }

    /// <summary>
    /// Settles a PvP match: reads both ranking rows, swaps their ranks on a win against a
    /// better-ranked target, then updates the player's battle points, win streak and honor.
    /// </summary>
    IEnumerator ReqBattleResultCoroutine(bool _isWin, Action<ClientEnum.ErrorMessage, DbStructure.DbPvpUserInfo> _onFinish)
    {
        List<string> idList = new List<string>
        {
            ParseUser.CurrentUser.ObjectId,
            PvpDataManager.Instance.TargetInfo.UserID
        };

        //RANKName 클래스에 있는 객체 각각 받아옴.
        ParseQuery<DbStructure.DbRanking> query = new ParseQuery<DbStructure.DbRanking>().WhereContainedIn<string>("UserID", idList);
        DbStructure.DbRanking playerRank = null;
        DbStructure.DbRanking targetRank = null;
        // Both ranking rows come back in one query and are sorted by comparing each UserID with
        // the player and with the target.
        Task task = query.FindAsync().ContinueWith(t =>
        {
            IEnumerable<DbStructure.DbRanking> result = t.Result;
            foreach (DbStructure.DbRanking rank in result)
            {
                if (rank.UserID == ParseUser.CurrentUser.ObjectId)
                {
                    playerRank = rank;
                }
                else if (rank.UserID == PvpDataManager.Instance.TargetInfo.UserID)
                {
                    targetRank = rank;
                }
            }
        });
        yield return StartCoroutine(Waiting(task));

        //가져오는거에 실패하면 에러추가하고 안끝
        if (!IsSuccess(task))
        {
            _onFinish(ClientEnum.ErrorMessage.Pvp_ReceiveUserRankFail, null);
            yield break;
        }

        int playerRanking = playerRank.Rank;

        //이겼고 플레이어 랭킹이 낮다면
        if (_isWin && playerRanking > targetRank.Rank)
        {
            //서로 바꿈
            playerRank.Rank = targetRank.Rank;
            targetRank.Rank = playerRanking;

            //진짜 DB에 반영
            Task playerTask = playerRank.SaveAsync();
            Task targetTask = targetRank.SaveAsync();

            // Both saves were started before either wait, so they run at the same time; if either
            // fails, the match reports Pvp_SaveRankingFail and stops.
            yield return StartCoroutine(Waiting(playerTask));
            yield return StartCoroutine(Waiting(targetTask));
            if (!IsSuccess(playerTask) || !IsSuccess(targetTask))
            {
                _onFinish(ClientEnum.ErrorMessage.Pvp_SaveRankingFail, null);
                yield break;
            }
        }

        //여기부터 배틀 전적 갱신
        ParseQuery<DbStructure.DbPvpUserInfo> player = (new ParseQuery<DbStructure.DbPvpUserInfo>()).WhereEqualTo("UserID", ParseUser.CurrentUser.ObjectId).Select("BattlePoint").Select("WinCount");

        DbStructure.DbPvpUserInfo info = null;
        Task user = player.FirstAsync().ContinueWith(t => info = t.Result);
        yield return StartCoroutine(Waiting(user));

        if (IsSuccess(user))
        {
            int rewardHonorPoint = 0;
            if (_isWin)
            {
                info.BattlePoint += g_Arg.battlePointWin;
                rewardHonorPoint = g_Arg.battleHonorWin;
                info.WinCount += 1;
                // LastRank records the player's rank after any swap above.
                info.LastRank = playerRank.Rank;
            }
            else
            {
                info.BattlePoint += g_Arg.battlePointLose;
                rewardHonorPoint = g_Arg.battleHonorLose;
                // A loss resets the win streak to zero rather than lowering it by one.
                info.WinCount = 0;
            }

            Task newRecord = info.SaveAsync();
            yield return StartCoroutine(Waiting(newRecord));

            // Honor is added locally and the account saved only after the server row is saved, so
            // a failed save grants nothing.
            if (IsSuccess(newRecord))
            {
                PvpDataManager.Instance.BattleResult(info, playerRank.Rank, rewardHonorPoint);
                GameDataManager.Instance.HonorPoint += rewardHonorPoint;
                GameDataManager.Instance.SaveAccountInfo();

                _onFinish(ClientEnum.ErrorMessage.None, info);
            }
            else
            {
                _onFinish(ClientEnum.ErrorMessage.Pvp_SaveUserInfoFail, null);
            }
        }
        else
        {
            _onFinish(ClientEnum.ErrorMessage.Error, null);
        }

        yield return 0;
    }

    #endregion

    #region 명예의 전당
    public void ReqRankingList(Action<List<string>> _onFinish)
    {
        StartCoroutine(ReqRankingListCoroutine(_onFinish));
    }

    /// <summary>
    /// Reads the 30 best ranking rows in ascending Rank order, then their PvP rows, and passes them
    /// to PvpDataManager as the ranker list; only a failure of the second query is reported, as a
    /// null list.
    /// </summary>
    IEnumerator ReqRankingListCoroutine(Action<List<string>> _onFinish)
    {
        ParseQuery<DbStructure.DbRanking> query = new ParseQuery<DbStructure.DbRanking>().OrderBy("Rank").Limit(30);
        Dictionary<string, int> rankDict = new Dictionary<string, int>();
        List<string> idList = new List<string>();
        Task rankList = query.FindAsync().ContinueWith(t =>
        {
            IEnumerable<DbStructure.DbRanking> listResult2 = t.Result;
            foreach (DbStructure.DbRanking results in listResult2)
            {
                idList.Add(results.UserID);
                if (!rankDict.ContainsKey(results.UserID))
                    rankDict.Add(results.UserID, results.Rank);
            }
        });
        yield return StartCoroutine(Waiting(rankList));

        ParseQuery<DbStructure.DbPvpUserInfo> userQuery = (new ParseQuery<DbStructure.DbPvpUserInfo>()).WhereContainedIn<string>("UserID", idList).Select("UserID").Select("Name").Select("Level").Select("FightPower").Select("BattlePoint");
        List<DbStructure.DbPvpUserInfo> userList = new List<DbStructure.DbPvpUserInfo>();
        Task userTask = userQuery.FindAsync().ContinueWith(t =>
        {
            IEnumerable<DbStructure.DbPvpUserInfo> listResult = t.Result;
            foreach (DbStructure.DbPvpUserInfo results in listResult)
            {
                userList.Add(results);
            }
        });
        yield return StartCoroutine(Waiting(userTask));

        if (!IsSuccess(userTask))
        {
            _onFinish(null);
        }
        else
        {
            PvpDataManager.Instance.SetTargetUserData(userList, rankDict, true);
            _onFinish(idList);
        }

        yield return 0;
    }

    #endregion
    #region 테스트용
    /// <summary>
    /// Repeats logout, login and PvP row creation 1000 times, each round clearing the "UserId"
    /// PlayerPrefs entry before logging in again.
    /// </summary>
    IEnumerator CreateTestUser()
    {
        for (int i = 0; i < 1000; i++)
        {
            Task logout = ParseUser.LogOutAsync();
            yield return StartCoroutine(Waiting(logout));
            PlayerPrefs.SetString("UserId", string.Empty);
            yield return StartCoroutine(LoginAsync());
            yield return StartCoroutine(PvpUserCount(null));
            yield return StartCoroutine(PvpInsertUserInfo(null));
        }

        yield return 0;
    }

    #endregion

    #region 어뷰징 체크

    public void CheckBlock(Action<bool, int> _onResult)
    {
        StartCoroutine(CheckBlockCoroutine(_onResult));
    }

    /// <summary>
    /// Reports whether a BlockUser row was read for this user, together with its StrID; msg stays 0
    /// when no row is read.
    /// </summary>
    IEnumerator CheckBlockCoroutine(Action<bool, int> _onResult)
    {
        ParseQuery<DbStructure.BlockUser> query = (new ParseQuery<DbStructure.BlockUser>()).WhereEqualTo("UserID", ParseUser.CurrentUser.ObjectId);
        int msg = 0;
        Task qur = query.FirstAsync().ContinueWith(t => msg = t.Result.StrID);
        yield return StartCoroutine(Waiting(qur));

        if (_onResult != null)
            _onResult(IsSuccess(qur), msg);

        yield return 0;
    }

    #endregion

    #region 로그 테이블

    public void SendLog(string _logType)
    {
        StartCoroutine(SendLogCo(_logType));
    }

    /// <summary>
    /// The log row gets the log type, the Parse id when a session exists, a social id (Facebook
    /// before Google) for social users, and the nickname.
    /// </summary>
    IEnumerator SendLogCo(string _logType)
    {
        DbStructure.CheckLog log = ParseObject.Create<DbStructure.CheckLog>();
        log.LogType = _logType;
        if (ParseUser.CurrentUser != null)
            log.ParseID = ParseUser.CurrentUser.ObjectId;
        if (GameDataManager.Instance.IsSocialUser)
        {
            if (!string.IsNullOrEmpty(GameDataManager.Instance.FbID))
                log.SocialID = GameDataManager.Instance.FbID;
            else if (!string.IsNullOrEmpty(GameDataManager.Instance.GpID))
                log.SocialID = GameDataManager.Instance.GpID;
        }
        log.NickName = GameDataManager.Instance.NickName;

        // The save is started but not waited on, so the coroutine ends without knowing whether the
        // log was stored.
        log.SaveAsync();
        yield return 0;
    }

    #endregion

    /// <summary>
    /// Yields one frame at a time until the task completes, whether it succeeded, faulted or was
    /// cancelled; it never throws, so callers check IsSuccess afterwards.
    /// </summary>
    IEnumerator Waiting(Task _t)
    {
        while (!_t.IsCompleted)
        {
            yield return 0;
        }
    }

    #region 알고리즘 + 오틸리티

    /// <summary>
    /// Only meaningful after Waiting has seen the task complete; a task still running also counts
    /// as success here.
    /// </summary>
    private bool IsSuccess(Task _t)
    {
        if (!_t.IsFaulted && !_t.IsCanceled)
            return true;
        return false;
    }

    private void UpdateServerTime()
    {
        StartCoroutine(GetServerTime());
    }

    /// <summary>
    /// Calls the "serverdate" cloud function and parses its string reply as a DateTime converted to
    /// UTC inside the continuation; the coroutine does not wait for the reply.
    /// </summary>
    private IEnumerator GetServerTime()
    {
        ParseCloud.CallFunctionAsync<string>("serverdate", new Dictionary<string, object>()).ContinueWith(t =>
        {
            DateTime nowTime = DateTime.Parse(t.Result).ToUniversalTime();
        });

        yield return 0;
    }

    #endregion

    #region 시리얼 넘버

    /// <summary>
    /// Makes a ten-digit serial: "1" and the month-day digits from the local clock, followed by a
    /// five-digit counter. The counter starts one past the number parsed from the last list entry's
    /// text at index 7 onward and moves up until the value is not in the list.
    /// </summary>
    public ulong CreateSerialNo(List<ulong> _list)
    {
        ulong newSerial = 0;

        int serialNum = 0;
        int maxSerial = 99999;
        bool isMaxLimit = false;

        // An empty list or an unparsable tail leaves the counter at 0, so the first candidate ends
        // in 00000.
        if (_list.Count > 0)
        {
            string serialStr = _list[(_list.Count - 1)].ToString();
            string hSerial = serialStr.Substring(7);
            if (int.TryParse(hSerial, out serialNum))
            {
                serialNum++;
            }
        }

        string serverCode = "1" + System.DateTime.Now.ToString("MMdd");
        while (isMaxLimit == false)
        {

            // A counter of 43 is formatted as "00043", giving the day code followed by 00043.
            string format = string.Format("{0:00000}", serialNum);
            string newNo = serverCode + format;
            ulong result = ulong.Parse(newNo);

            if (_list.Contains(result) == false)
            {
                return result;
            }
            else
            {
                serialNum++;
                // Once the counter reaches 99999 the search stops and 0 is returned instead of a
                // serial.
                if (serialNum >= maxSerial)
                {
                    isMaxLimit = true;
                }
            }
        }

        return newSerial;
    }

    #endregion
}
