/*
 * Keeps a clock synchronised with a web time service. getServerTime records the fetched server
 * time together with the local time at that moment, and Now adds the local time elapsed since
 * then. Pausing clears isSuccess, resuming fetches again, and failed fetches retry from the
 * finally block.
 */
using UnityEngine;
using System.Collections;

using System;
using System.Text.RegularExpressions;


public class TimeManager : SingletonLocal<TimeManager>
{   
    bool mIsBackground;
    bool mIsSuccess;
    DateTime mServerTime;
    DateTime mLocalTime;
    /// <summary>
    /// Retries left. A failed fetch makes up to three more attempts, four in all, then resets to 3
    /// for the next round.
    /// </summary>
    int tryCnt = 3;

    public void Start()
    {
        DontDestroyOnLoad(this);
    }

    public bool isSuccess
    {
        get { return mIsSuccess; }
    }

    public void startGetServerTime()
    {
        StartCoroutine(getServerTime());
    }
	
    
    public DateTime Now
    {
        get { 
            // Before any fetch both fields are DateTime.MinValue, so Now simply equals the local
            // clock.
            TimeSpan betweenServerAndLocalTime = DateTime.Now.Subtract(mLocalTime);
            return mServerTime.Add(betweenServerAndLocalTime);

        }
    }

    public DateTime ToDay
    {
        get { 
            DateTime _now = Now;
            return new DateTime(_now.Year, _now.Month, _now.Day); 
        }
    }


    void OnApplicationPause(bool pause)
    {
        // The previous offset stays in use for Now until the fetch started on resume succeeds.
        if (pause)
        {
            mIsBackground = true;
            mIsSuccess = false;
        }
        else
        {
            if (mIsBackground)
            {
                StartCoroutine(getServerTime());                              
            }

            mIsBackground = false;
        }
    }

    IEnumerator getServerTime()
    {
        WWW _req = null;
        try
        {
            string _url = "http://time.service.example/GetServerTimer";

            _req = new WWW(_url);

            yield return _req;

            // yield break inside try still runs the finally block, so an error leads to a retry.
            if (_req.error != null)
            {
                yield break;
            }

            string _item = Regex.Unescape(_req.text);
            JSONObject _json = new JSONObject(_item, -2, false, false);

            if (_json == null)
            {
                yield break;
            }
            // Expects an "Item" array whose first element holds a "servertime" string, which is
            // parsed with the invariant culture.
            JSONObject _jsonFirst = _json["Item"][0];
            string _strServerTime = _jsonFirst["servertime"].str;
            mServerTime = System.DateTime.Parse(_strServerTime, System.Globalization.CultureInfo.InvariantCulture);
            mLocalTime = System.DateTime.Now;
            mIsSuccess = true;
        }
        finally
        {
            // Runs when the coroutine ends by success, yield break or exception. The retry starts
            // before the count drops, so the count goes 3, 2, 1, 0, and a failure at 0 resets it
            // to 3 without retrying.
            if (_req != null)
                _req.Dispose();
            if (!mIsSuccess)
            {
                if (tryCnt > 0)
                {
                    StartCoroutine(getServerTime());
                    tryCnt--;
                }
                else
                {
                    tryCnt = 3;
                }
            }
        }
    }
}
