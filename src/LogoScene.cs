/*
 * Until the player confirms the security notice, that notice is shown instead of the logo.
 * Confirming stores SecurityApply, and from then on each launch shows the logo for three seconds
 * and then loads the main scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Client;

public class LogoScene : MonoBehaviour
{
    public GameObject logo;
    public GameObject SecurityRoot;
    public GameObject SecurityPopup;
    /// <summary>
    /// Set on the first permission request, so a second tap opens the popup instead of asking
    /// again.
    /// </summary>
    bool permission;

    private void Start() {
        var securityApply = PlayerPref.GetBool("SecurityApply", false);
        if(securityApply == false) {
            SecurityRoot.SetActive(true);
            SecurityPopup.SetActive(false);
        }
        else {
            StartCoroutine(DelayStart());
        }
        
    }

    public void OnClickSecurityMain()
    {
        // When permission is already granted, or has been requested once, the tap shows the
        // confirmation popup instead.
        if(!SingletonLocal<BecomeAdPlugin>.Instance.checkPermission() && !permission) {
            permission = true;
            SingletonLocal<BecomeAdPlugin>.Instance.requestPermission();
        }
        else {
            SecurityPopup.SetActive(true);
        }
    }

    public void OnClickSecurityPopupOk() {
        PlayerPref.Set("SecurityApply", true);
        SecurityRoot.SetActive(false);
        StartCoroutine(DelayStart());
    }

    public void OnClickOpenUrl()
    {
        var url = string.Empty;
        var curLang = Application.systemLanguage;
        // A Korean system language gets the Korean terms page; every other language gets the
        // English one.
        switch(curLang){
            case SystemLanguage.Korean:
             url = "http://terms.example/provision/provision.php?lang=ko";
            break;
            default:
             url = "http://terms.example/provision/provision.php?lang=en";
            break;
        }
        Application.OpenURL(url);
    }

    IEnumerator DelayStart() {
        logo.SetActive(true);

        //logo anim delay
        yield return new WaitForSeconds(3.0f);
        //scene load
        SingletonLocal<SceneLoadManager>.Instance.LoadScene(Scene.Main, false);
    }
}
