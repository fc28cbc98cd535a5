// Stand-ins for the ad plug-ins (BC21ADLib, BecomeAdPlugin, Day7VideoAdManager, BecomeOfferwallAds): calls print; a rewarded video reports watched a frame later; no offerwall reward arrives by itself.
using System;
using System.Collections;
using SA.Common.Pattern;
using UnityEngine;

public static class BC21ADLib
{
    public enum AniType { none }

    public static void ReqADMid(AniType aniType)
    {
        Debug.Log("BC21ADLib: interstitial ad (" + aniType + ")");
    }

    public static void ReqADEnd()
    {
        Debug.Log("BC21ADLib: exit ad");
    }
}

public class BecomeAdPlugin : MonoBehaviour
{
    // The permissions are granted.
    public bool checkPermission()
    {
        Debug.Log("BecomeAdPlugin: check permission");
        return true;
    }

    public void requestPermission()
    {
        Debug.Log("BecomeAdPlugin: request permission");
    }
}

public class Day7VideoAdManager : Singleton<Day7VideoAdManager>
{
    // The video is always there and watched to the end; onComplete runs one frame later.
    public bool ShowVideoAd(Action onComplete)
    {
        Debug.Log("Day7VideoAdManager: rewarded video");
        StartCoroutine(Watch(onComplete));
        return true;
    }

    private IEnumerator Watch(Action onComplete)
    {
        yield return null;
        if (onComplete != null)
            onComplete();
    }
}

public class BecomeOfferwallAds : Singleton<BecomeOfferwallAds>
{
    // Raised only by whoever stands in for the player earning on the wall (a test); nothing here raises it.
    public static Action<int> Event_OfferwallSuccess;
    public static Action Event_OfferwallClosed;

    public void ShowOfferwallAdpopcorn() { Show("Adpopcorn"); }
    public void ShowOfferwallNas() { Show("NAS"); }
    public void ShowOfferwallTnk() { Show("Tnk"); }
    public void ShowOfferwallTapjoy() { Show("Tapjoy"); }

    // The player looks at the wall and closes it a frame later, without earning.
    private void Show(string wall)
    {
        Debug.Log("BecomeOfferwallAds: offerwall " + wall);
        StartCoroutine(Close());
    }

    private IEnumerator Close()
    {
        yield return null;
        if (Event_OfferwallClosed != null)
            Event_OfferwallClosed();
    }
}
