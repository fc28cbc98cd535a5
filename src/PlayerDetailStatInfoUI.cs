/*
 * Player detail stat panel. UpdateInfo resets the scroll view and passes one stat block to every
 * StatUI child, inactive ones included. The close button hides the panel through the stage UI
 * manager.
 */
using UnityEngine;
using ClientInterface;
using ClientStructure;
using Table;
using Client;


public class PlayerDetailStatInfoUI : MonoBehaviour, ClientInterface.UIInterface
{
    public UIScrollView scrollView;
    StatUI[] statUIArr;

    public UISprite bgSprite;

    public PlayerDetailStatInfoUI()
    {
    }

    public void Awake()
    {
        if (statUIArr == null)
        {
            // Passing true also collects StatUI components on inactive children.
            statUIArr = transform.GetComponentsInChildren<StatUI>(true);
        }
    }

    public void OnEnable()
    {
    }

    public void UpdateInfo(ClientStructure.StatBase _stat)
    {
        scrollView.ResetPosition();

        // UpdateInfo can run before Awake has run, for example while the object is still inactive,
        // so the lookup is repeated here.
        if (statUIArr == null)
        {
            statUIArr = transform.GetComponentsInChildren<StatUI>(true);
        }

        if (statUIArr != null)
        {
            for (int i = 0; i < statUIArr.Length; i++)
            {
                statUIArr[i].UpdateInfo(_stat);
            }
        }
    }

    public void OnClickCloseButton()
    {
        SingletonLocal<StageUIManger>.Instance.HideUI(UIType.PlayerDetailStatInfo);
    }
}
