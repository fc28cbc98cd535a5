// Drives the game as the host does, for the tests: a fresh data folder and server file, the scenes of
// host/Scenes.cs, frames on the virtual clock, and the handlers a player's taps would call.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One instance per test: its own data folder and server file. Dispose resets the engine and
/// deletes the folder.
/// </summary>
public class Game : IDisposable
{
    /// <summary>
    /// Static, because scene registration lasts for the whole process while each test makes a new
    /// Game.
    /// </summary>
    static bool registered;
    public readonly string Dir;

    public Game()
    {
        // A new GUID per game keeps one test's saves from being seen by another.
        Dir = Path.Combine(Path.GetTempPath(), "shadowhunter-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Dir);
        // Environment variables are process-wide. This is why the assembly turns off parallel test
        // runs.
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", Dir);
        Environment.SetEnvironmentVariable("GAME_SERVER_FILE", Path.Combine(Dir, "server.json"));
        if (!registered)
        {
            Scenes.Register();
            registered = true;
        }
        Engine.Reset();
        // A fixed seed makes each test's random draws the same on every run.
        UnityEngine.Random.InitState(1);
    }

    // From the logo to the idle stage battle: consent, Main's start, guest login.
    public static Game Started()
    {
        var game = new Game();
        game.Start();
        return game;
    }

    // The dummy-opponent tool run on this server file (CreateDummy scene), then the start.
    public static Game WithDummies()
    {
        var game = new Game();
        Engine.LoadScene("CreateDummy");
        Engine.Frame();
        Get<CreateDummyScene>().OnClickStart();
        game.Run(1);
        // The tool's scene is dropped, but its server file stays in Dir, so the dummies are still
        // there at the start.
        Engine.Reset();
        game.Start();
        return game;
    }

    public void Start()
    {
        Engine.LoadScene("Logo");
        Engine.Frame();
        Get<LogoScene>().OnClickSecurityMain();
        Get<LogoScene>().OnClickSecurityPopupOk();
        Run(5);
        Get<LoginUI>().OnClickGuestLogin();
        Run(5);
    }

    public static T Get<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    public void Run(float _seconds)
    {
        Engine.Run(_seconds);
    }

    // Runs frames until _done holds, for at most _seconds of game time (scene loads wait on scaled time).
    public void RunUntil(Func<bool> _done, float _seconds = 60f)
    {
        // The loop steps 0.1 seconds at a time. If time runs out first, the Assert below fails.
        for (float t = 0f; t < _seconds && !_done(); t += 0.1f)
            Run(0.1f);
        Assert.True(_done());
    }

    // The texts of the toasts on screen.
    public static string[] Toasts()
    {
        return UnityEngine.Object.FindObjectsOfType<TempPopup>().Select(t => t.messageLabel.text).ToArray();
    }

    public void Dispose()
    {
        Engine.Reset();
        // An IOException, such as a file still held, leaves the folder behind without failing the
        // test.
        try { Directory.Delete(Dir, true); } catch (IOException) { }
    }

    // Another device: its own data folder, and the server file of `_other` (kept until that game is disposed).
    public Game(Game _other) : this()
    {
        Environment.SetEnvironmentVariable("GAME_SERVER_FILE", Path.Combine(_other.Dir, "server.json"));
    }

    // Quit and start again on the same data folder and server file: consent was given, so the logo goes on to Main.
    public void Restart()
    {
        Engine.Reset();
        Engine.LoadScene("Logo");
        Engine.Frame();
        // The consent taps are skipped because consent was saved in the data folder.
        Run(5);
        Get<LoginUI>().OnClickGuestLogin();
        Run(5);
    }
}
