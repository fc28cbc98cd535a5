// Stand-ins for the coupon and time-event servers (CouponManager, TimeEventManager), kept in the server file GAME_SERVER_FILE (see Parse/ServerFile.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using SA.Common.Pattern;
using UnityEngine;

public class CouponServerData
{
    public class Reward
    {
        public int compIdx;
        public int compCnt;
        public string compDesc;

        public Reward(int compIdx, int compCnt, string compDesc)
        {
            this.compIdx = compIdx;
            this.compCnt = compCnt;
            this.compDesc = compDesc;
        }
    }
}

public class DataServerEvent
{
    public CouponServerData.Reward[] compList;
}

public class CouponManager : Singleton<CouponManager>
{
    public Action<CouponServerData.Reward[]> OnReward;
    public Action<string, string> OnFailed;

    // A code listed under "coupons" rewards once, then fails as used ("CUA"); an unknown code fails as invalid ("IC").
    public void CouponCheck(string code)
    {
        code = (code ?? "").Trim();
        Debug.Log("CouponManager: coupon " + code);
        JToken rewards = ServerFile.Section<JObject>("coupons")[code];
        JArray used = ServerFile.Section<JArray>("usedCoupons");
        if (rewards == null)
        {
            if (OnFailed != null)
                OnFailed("IC", "Invalid coupon");
        }
        else if (used.Any(usedCode => (string)usedCode == code))
        {
            if (OnFailed != null)
                OnFailed("CUA", "Coupon already used");
        }
        else
        {
            used.Add(code);
            ServerFile.Save();
            if (OnReward != null)
                OnReward(rewards.ToObject<CouponServerData.Reward[]>());
        }
    }
}

public class TimeEventManager : Singleton<TimeEventManager>
{
    public Action<DataServerEvent> OnHasEvent;

    // Hands out each event listed under "timeEvents" once, marking it "given".
    public void CheckEvent()
    {
        List<JObject> events = ServerFile.Section<JArray>("timeEvents").OfType<JObject>()
            .Where(serverEvent => (bool?)serverEvent["given"] != true).ToList();
        Debug.Log("TimeEventManager: " + events.Count + " event(s)");
        foreach (JObject serverEvent in events)
            serverEvent["given"] = true;
        if (events.Count > 0)
            ServerFile.Save();
        foreach (JObject serverEvent in events)
        {
            if (OnHasEvent != null)
                OnHasEvent(serverEvent.ToObject<DataServerEvent>());
        }
    }
}
