// Stands in for Unity's engine (not the real engine): what coroutines yield, scene loading handles and WWW.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator first;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal readonly List<Coroutine> waiters = new List<Coroutine>();
        internal object wait;
        internal double until;
        internal int frame;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>
    /// Unlike Unity, where it is a CustomYieldInstruction, this stub derives from nothing.
    /// </summary>
    public sealed class WaitForSecondsRealtime
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        internal string scene;
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    // A real HTTP GET, done before the constructor returns. GAME_WWW_REDIRECT ("prefix=replacement", several split by ';')
    // rewrites the start of a URL, e.g. to point a server at this machine.
    public class WWW : IDisposable
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        readonly string url;
        public bool isDone { get; private set; }
        public string error { get; private set; }
        public string text { get; private set; }

        public WWW(string url)
        {
            this.url = Redirect(url);
            text = "";
            try
            {
                using (var response = http.GetAsync(this.url).GetAwaiter().GetResult())
                {
                    text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e) { error = (e.InnerException ?? e).Message; }
            isDone = true;
        }

        // The response is read and released in the constructor: nothing is left to free.
        public void Dispose() { }

        static string Redirect(string url)
        {
            var setting = Environment.GetEnvironmentVariable("GAME_WWW_REDIRECT");
            if (string.IsNullOrEmpty(setting)) return url;
            foreach (var rule in setting.Split(';'))
            {
                int eq = rule.IndexOf('=');
                if (eq > 0 && url.StartsWith(rule.Substring(0, eq), StringComparison.Ordinal))
                    return rule.Substring(eq + 1) + url.Substring(eq);
            }
            return url;
        }
    }
}
