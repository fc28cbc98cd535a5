// Stand-in for the Facebook SDK for Unity: login succeeds as the user id named by GAME_SOCIAL_ID (default "player-1").
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET, POST, DELETE }

    public interface IResult
    {
        bool Cancelled { get; }
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IGraphResult : IResult
    {
    }

    internal class Result : ILoginResult, IGraphResult
    {
        public bool Cancelled { get; set; }
        public string Error { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string UserId { get; internal set; }
        public string TokenString { get; internal set; }
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            if (onInitComplete != null)
                onInitComplete();
        }

        public static void ActivateApp()
        {
        }

        /// <summary>
        /// The permissions are ignored, and login succeeds at once with no dialog, unlike the SDK,
        /// which asks the user and can return a cancelled or failed result.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            string id = GooglePlayConnection.SocialId;
            Debug.Log("Facebook: logged in as " + id);
            AccessToken.CurrentAccessToken = new AccessToken { UserId = id, TokenString = "token-" + id };
            if (callback != null)
                callback(new Result { ResultDictionary = new Dictionary<string, object> { { "id", id } } });
        }

        public static void LogOut()
        {
            Debug.Log("Facebook: logged out");
            AccessToken.CurrentAccessToken = null;
        }

        // Every query answers the logged-in user's id.
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            Result result = new Result();
            if (AccessToken.CurrentAccessToken == null)
                result.Error = "Not logged in";
            else
                result.ResultDictionary = new Dictionary<string, object> { { "id", AccessToken.CurrentAccessToken.UserId } };
            if (callback != null)
                callback(result);
        }
    }
}
