// Stand-in for Stan's Assets' Android Native Google Play sign-in: Connect succeeds as the player id named by GAME_SOCIAL_ID (default "player-1").
using System;
using SA.Common.Models;
using SA.Common.Pattern;
using UnityEngine;

namespace SA.Common.Models
{
    public class Result
    {
        public bool IsSuccess { get; protected set; }
    }
}

public class GooglePlayConnectionResult : Result
{
    public GooglePlayConnectionResult(bool isSuccess)
    {
        IsSuccess = isSuccess;
    }
}

public class GooglePlayerTemplate
{
    public string playerId;
}

public class GooglePlayConnection : Singleton<GooglePlayConnection>
{
    public static Action<GooglePlayConnectionResult> ActionConnectionResultReceived;

    public bool IsConnected { get; private set; }

    // The player id both sign-in stand-ins (Google Play, Facebook) sign in as.
    internal static string SocialId
    {
        get
        {
            string id = Environment.GetEnvironmentVariable("GAME_SOCIAL_ID");
            return string.IsNullOrEmpty(id) ? "player-1" : id;
        }
    }

    public void Connect()
    {
        string id = SocialId;
        Debug.Log("GooglePlay: connected as " + id);
        IsConnected = true;
        Singleton<GooglePlayManager>.Instance.player = new GooglePlayerTemplate { playerId = id };
        if (ActionConnectionResultReceived != null)
            ActionConnectionResultReceived(new GooglePlayConnectionResult(true));
    }

    public void Disconnect()
    {
        Debug.Log("GooglePlay: disconnected");
        IsConnected = false;
        Singleton<GooglePlayManager>.Instance.player = null;
    }
}

public class GooglePlayManager : Singleton<GooglePlayManager>
{
    public GooglePlayerTemplate player;
}
