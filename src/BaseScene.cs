/*
 * Menu scene that keeps the screen awake and loads the stage or PvP battle scene when its buttons
 * are clicked.
 */
using UnityEngine;

public class BaseScene : MonoBehaviour
{
    public void Start()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    public void OnClickStageBattle()
    {
        SingletonLocal<SceneLoadManager>.Instance.LoadScene(Scene.StageBattle);
    }

    public void OnClickPvpBattle()
    {
        SingletonLocal<SceneLoadManager>.Instance.LoadScene(Scene.PvpBattle);
    }
}
