using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Facebook.Unity;
using Parse;
using UnityEngine;
using Xunit;

public class AccountTests
{
    /// <summary>
    /// Looked up on each use rather than cached, so after a restart or on a second device it reads
    /// whichever instance is current.
    /// </summary>
    static GameDataManager Data { get { return SingletonLocal<GameDataManager>.Instance; } }

    // Each game here is a new process: no Google sign-in callbacks are left from games before it.
    public AccountTests()
    {
        // xUnit builds a new instance for every test, so this clears the static callback before
        // each one.
        GooglePlayConnection.ActionConnectionResultReceived = null;
    }

    static Game AnotherDevice(Game _first)
    {
        // Clearing the static callback before Start leaves only the handlers the new game
        // registers, so a Google connect answers this device alone.
        var game = new Game(_first);
        GooglePlayConnection.ActionConnectionResultReceived = null;
        game.Start();
        return game;
    }

    // A server address (the table address unless named) pointed at a server on this machine: it answers the files it holds,
    // 404 otherwise, and notes what was asked.
    class TableServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        public readonly Dictionary<string, string> Files = new Dictionary<string, string>();
        public readonly List<string> Asked = new List<string>();

        public TableServer(string _address = "https://tables.example/shadowhunter/TableData/")
        {
            // Binding to port 0 lets the system choose a free port, and the probe is released so
            // the HttpListener can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string prefix = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            listener.Prefixes.Add(prefix);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
            Environment.SetEnvironmentVariable("GAME_WWW_REDIRECT", _address + "=" + prefix);
        }

        void Serve()
        {
            try
            {
                while (true)
                {
                    var context = listener.GetContext();
                    string name = context.Request.Url.AbsolutePath.TrimStart('/'), body;
                    lock (Asked) Asked.Add(name);
                    Files.TryGetValue(name, out body);
                    context.Response.StatusCode = body == null ? 404 : 200;
                    var bytes = System.Text.Encoding.UTF8.GetBytes(body ?? "");
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
            }
            catch (Exception) { }   // closed
        }

        public void Dispose()
        {
            // Clearing the variable sends later requests to their real addresses; closing the
            // listener makes GetContext throw, which ends Serve through its catch.
            Environment.SetEnvironmentVariable("GAME_WWW_REDIRECT", null);
            listener.Close();
        }
    }

    // The shipped hero level table with 900 hp at level 1, as the table server would hand out a changed table.
    static string ChangedHeroLevels()
    {
        // Replace needs that exact compact level 1 row; if the row is absent, nothing changes and
        // hp stays 100.
        string json = SafeSaveUtil.GetString(Resources.Load<TextAsset>("Data/tbl_HeroLevel").text);
        return SafeSaveUtil.SetString(json.Replace("\"level\":1,\"requireExp\":100,\"hp\":100,", "\"level\":1,\"requireExp\":100,\"hp\":900,"));
    }

    static OptionUI OpenOptions()
    {
        Game.Get<FuncButtonsUI>().OnClickOption();
        return Game.Get<OptionUI>();
    }


    static DbStructure.UserInfo CloudSave(string _field, string _id)
    {
        // SingleOrDefault gives null when no save has the id and throws when more than one does.
        var found = new ParseQuery<DbStructure.UserInfo>().WhereEqualTo(_field, _id).FindAsync().Result;
        return found.SingleOrDefault();
    }

    // The account blob of a cloud save.
    static ClientStructure.AccountInfo SavedAccount(string _blob)
    {
        return Newtonsoft.Json.JsonConvert.DeserializeObject<ClientStructure.AccountInfo>(SafeSaveUtil.GetString(_blob));
    }

    // A first device that played a while and linked Google Play: its save is on the server.
    static Game LinkedDevice()
    {
        var game = Game.Started();
        // After thirty seconds of play the game links Google Play, and one more second lets the
        // sign-in and upload run.
        game.Run(30);
        OpenOptions().OnClickGoogleLogin();
        game.Run(1);
        return game;
    }

    [Fact]
    public void TheFirstStartAsksForConsentAndTheNextStartSkipsIt()
    {
        using (var game = new Game())
        {
            Engine.LoadScene("Logo");
            Engine.Frame();
            var logo = Game.Get<LogoScene>();
            Assert.True(logo.SecurityRoot.activeSelf);
            Assert.False(logo.logo.activeSelf);
            // The URL is read from what the click prints, and the console is put back in finally
            // even if the click throws.
            var printed = new StringWriter();
            var console = Console.Out;
            Console.SetOut(printed);
            try { logo.OnClickOpenUrl(); } finally { Console.SetOut(console); }
            Assert.Contains("http://terms.example/provision/provision.php?lang=en", printed.ToString());

            logo.OnClickSecurityMain();
            Assert.True(logo.SecurityPopup.activeInHierarchy);
            logo.OnClickSecurityPopupOk();
            Assert.False(logo.SecurityRoot.activeSelf);
            game.Run(5);
            Assert.NotNull(Game.Get<LoginUI>());

            // Resetting the engine and loading Logo again acts as the next start with consent
            // already saved, so the logo shows at once.
            Engine.Reset();
            Engine.LoadScene("Logo");
            Engine.Frame();
            logo = Game.Get<LogoScene>();
            Assert.False(logo.SecurityRoot.activeSelf);
            Assert.True(logo.logo.activeSelf);
            game.Run(5);
            Assert.NotNull(Game.Get<LoginUI>());
        }
    }

    [Fact]
    public void ChangedTablesAreDownloadedOnceAndLoadedBeforeTheShippedOnes()
    {
        using (var game = new Game())
        using (var server = new TableServer())
        {
            server.Files["tbl_version.txt"] = "{\"tbl_HeroLevel\":2}";
            server.Files["tbl_HeroLevel.txt"] = ChangedHeroLevels();

            game.Start();

            // The download is written to the game folder, and only the edited row differs: level 1
            // has 900 hp, level 2 keeps 120.
            Assert.True(File.Exists(Path.Combine(game.Dir, "tbl_HeroLevel.txt")));
            Assert.Equal(900, SingletonLocal<TableData>.Instance.FindHeroLevel(1).hp);
            Assert.Equal(120, SingletonLocal<TableData>.Instance.FindHeroLevel(2).hp);   // the other rows as shipped

            server.Asked.Clear();
            game.Restart();

            // After the restart only the version file is requested, so a table already on disk is
            // not fetched again.
            Assert.Equal(new[] { "tbl_version.txt" }, server.Asked);
            Assert.Equal(900, SingletonLocal<TableData>.Instance.FindHeroLevel(1).hp);
        }
    }

    [Fact]
    public void AFailedTableDownloadLoadsTheShippedTablesAndIsTriedAgainNextStart()
    {
        using (var game = new Game())
        using (var server = new TableServer())
        {
            // Only the version file is on the server, so the table request gets a 404; the start
            // still reaches StageBattle with the shipped 100 hp.
            server.Files["tbl_version.txt"] = "{\"tbl_HeroLevel\":2}";

            game.Start();

            Assert.Equal(100, SingletonLocal<TableData>.Instance.FindHeroLevel(1).hp);
            Assert.Equal(Scene.StageBattle, SceneLoadManager.Instance.curScene);

            server.Files["tbl_HeroLevel.txt"] = ChangedHeroLevels();
            game.Restart();

            Assert.Equal(900, SingletonLocal<TableData>.Instance.FindHeroLevel(1).hp);
        }
    }

    [Fact]
    public void OnResumeTheServerTimeIsReadTheSameUnderAThaiCalendar()
    {
        // th-TH uses the Thai Buddhist calendar, 543 years ahead, so reading "2030-01-15" with it
        // would give the year 1487 of the usual calendar. The culture is restored in finally
        // because it stays set on the thread.
        var culture = CultureInfo.CurrentCulture;
        using (var game = Game.Started())
        using (var server = new TableServer("http://time.service.example/"))
        {
            server.Files["GetServerTimer"] = "{\"Item\":[{\"servertime\":\"2030-01-15 10:00:00\"}]}";
            CultureInfo.CurrentCulture = new CultureInfo("th-TH");
            try
            {
                // Pausing and resuming is the resume the test name refers to; RunUntil waits, with
                // 5 as its limit, for TimeManager to report success.
                Engine.Pause(true);
                Engine.Pause(false);
                game.RunUntil(() => TimeManager.Instance.isSuccess, 5);
                Assert.Equal(new DateTime(2030, 1, 15), TimeManager.Instance.ToDay);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }
    }

    [Fact]
    public void AGuestIsTheSamePlayerOnTheNextStart()
    {
        using (var game = Game.Started())
        {
            game.Run(30);
            string id = Data.HonPoint;
            string user = ParseUser.CurrentUser.ObjectId;
            int gold = Data.GetCurGold();
            Assert.True(gold > 0);

            game.Restart();

            Assert.Equal(id, Data.HonPoint);
            Assert.Equal(user, ParseUser.CurrentUser.ObjectId);
            // A single UserId record after the restart shows the guest was not registered a second
            // time.
            Assert.Equal(1, new ParseQuery<DbStructure.UserId>().CountAsync().Result);
            Assert.True(Data.GetCurGold() >= gold);
            Assert.Equal(Scene.StageBattle, SceneLoadManager.Instance.curScene);
        }
    }

    [Fact]
    public void AGuestWhoseServerAccountIsGoneStaysOnMainWithAnError()
    {
        using (var game = Game.Started())
        {
            File.Delete(Path.Combine(game.Dir, "server.json"));
            Engine.Reset();
            Engine.LoadScene("Logo");
            Engine.Frame();
            game.Run(5);

            Game.Get<LoginUI>().OnClickGuestLogin();
            game.Run(0.5f);

            Assert.Equal(Scene.Main, SceneLoadManager.Instance.curScene);
            Assert.Equal(new[] { Client.Util.GetErrorMessage(ClientEnum.ErrorMessage.Login_ParseLoginErr) }, Game.Toasts());
        }
    }

    [Fact]
    public void LinkingGooglePlayUploadsTheSave()
    {
        using (var game = Game.Started())
        {
            game.Run(30);
            var option = OpenOptions();
            Assert.True(option.googlePlayLoginObj.activeSelf);
            int gold = Data.GetCurGold();

            option.OnClickGoogleLogin();
            game.Run(0.5f);

            Assert.Equal("player-1", Data.GpID);
            var save = CloudSave("GID", "player-1");
            Assert.Equal(gold, save.Gold);
            Assert.Equal(Data.HonPoint, SavedAccount(save.AccData).HonPoint);
            Assert.Contains("Signed in with Google Play.", Game.Toasts());
            Assert.True(option.logoutObj.activeSelf);
            Assert.False(option.googlePlayLoginObj.activeSelf);
        }
    }

    [Fact]
    public void AnAccountAlreadyOnTheServerAsksWhichSaveToKeep()
    {
        using (var first = LinkedDevice())
        using (var second = AnotherDevice(first))
        {
            int firstGold = CloudSave("GID", "player-1").Gold;
            var option = OpenOptions();

            option.OnClickGoogleLogin();
            second.Run(0.5f);
            // The same Google id already has a save, so the panel asks which save to keep instead
            // of linking.
            Assert.True(option.loginConfirmPopup.activeSelf);
            Assert.StartsWith("Lv.1", option.userInfoLabel.text);

            option.OnClickCancel();
            Assert.False(option.loginConfirmPopup.activeSelf);
            Assert.False(Data.IsSocialUser);
            Assert.Equal(firstGold, CloudSave("GID", "player-1").Gold);

            option.OnClickGoogleLogin();
            second.Run(0.5f);
            option.OnClickUploadData();
            Game.Get<PopupOkCancelUI>().OnClickOk();
            second.Run(0.5f);

            Assert.Equal("player-1", Data.GpID);
            Assert.Equal(Data.HonPoint, SavedAccount(CloudSave("GID", "player-1").AccData).HonPoint);
        }
    }

    [Fact]
    public void TheCloudSaveComesBackOnAnotherDevice()
    {
        using (var first = LinkedDevice())
        {
            string id = Data.HonPoint;
            int gold = CloudSave("GID", "player-1").Gold;
            using (var second = AnotherDevice(first))
            {
                Assert.NotEqual(id, Data.HonPoint);
                var option = OpenOptions();
                option.OnClickGoogleLogin();
                second.Run(0.5f);

                // Downloading, once confirmed, takes the cloud account and reloads Main, where a
                // guest login resumes it.
                option.OnClickDownloadData();
                Game.Get<PopupOkCancelUI>().OnClickOk();
                // Main reloads; a hit-stop caught by the scene change slows the loader's scaled wait.
                second.RunUntil(() => Game.Get<LoginUI>() != null, 20f);
                Game.Get<LoginUI>().OnClickGuestLogin();
                second.Run(3);

                Assert.Equal(id, Data.HonPoint);
                Assert.Equal("player-1", Data.GpID);
                Assert.True(Data.GetCurGold() >= gold);
                Assert.Equal(1f, Time.timeScale);
                Assert.Equal(Scene.StageBattle, SceneLoadManager.Instance.curScene);
            }
        }
    }

    [Fact]
    public void LoggingOutOfFacebookClearsTheLocalSaveAndReloadsMain()
    {
        using (var game = Game.Started())
        {
            game.Run(30);
            var option = OpenOptions();
            option.OnClickFacebookLogin();
            game.Run(0.5f);
            Assert.Equal("player-1", Data.FbID);
            int gold = Data.GetCurGold();

            // With Facebook linked, this button logs out: the local save is cleared and Main
            // reloads, while the cloud save keeps its gold.
            option.OnClickLogIn();
            game.RunUntil(() => Game.Get<LoginUI>() != null, 20f);

            Assert.False(FB.IsLoggedIn);
            Assert.False(Data.IsSocialUser);
            Assert.Equal(0, Data.GetCurGold());
            Assert.Equal(gold, CloudSave("FID", "player-1").Gold);
        }
    }

    [Fact]
    public void MusicAndSoundOffAreRememberedAcrossStarts()
    {
        using (var game = Game.Started())
        {
            var option = OpenOptions();
            option.OnClickMusic();
            option.OnClickSound();
            // The labels name the action a click would take, so "MUSIC ON" means the music is off
            // now.
            Assert.Equal("MUSIC ON", option.musicLabel.text);
            Assert.False(AudioController.IsPlaying("StageBattleBGM"));
            Assert.True(NGUITools.isSoundMute);

            AudioController.EnableMusic(true);   // a new process starts with the audio library's music on
            game.Restart();
            option = OpenOptions();

            // Both settings come back after the restart: the music stays silent and both labels
            // still offer to turn them on.
            Assert.Equal("MUSIC ON", option.musicLabel.text);
            Assert.Equal("SOUND ON", option.soundLabel.text);
            Assert.False(AudioController.IsPlaying("StageBattleBGM"));

            option.OnClickMusic();
            Assert.True(AudioController.IsPlaying("StageBattleBGM"));
            Assert.Equal("MUSIC OFF", option.musicLabel.text);
        }
    }
}
