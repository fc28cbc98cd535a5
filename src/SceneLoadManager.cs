/*
 * Loads scenes through a coroutine that can show the Loading scene first, waits a second, then
 * loads the target scene asynchronously with activation held back. curScene is updated only after
 * activation is allowed, and prefScene keeps the scene that was current when the load began.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class SceneLoadManager : SingletonLocal<SceneLoadManager>
{
    public Scene curScene = Scene.StageBattle;
    public Scene prefScene = Scene.Loading;

    public string tip;

    void Start()
    {
        DontDestroyOnLoad(this);
    }

    public void LoadScene(Scene _scene, bool _showLoading = true)
    {
        StartCoroutine(SceneLoadStart(_scene, _showLoading));
    }

    IEnumerator SceneLoadStart(Scene _scene, bool _showLoading = true)
    {
        if (SingletonLocal<LanguageManager>._instance != null)
        {
            SingletonLocal<LanguageManager>.Instance.UpdateTip();
        }
        prefScene = curScene;

        if (_showLoading )
        {
            SceneManager.LoadScene(Scene.Loading.ToString());
            yield return new WaitForEndOfFrame();
                
        }

        yield return new WaitForSeconds(1.0f);

        AsyncOperation op = SceneManager.LoadSceneAsync(_scene.ToString());
        op.allowSceneActivation = false;

        System.GC.Collect();
        Resources.UnloadUnusedAssets();
        // Unity stops progress at 0.9 while activation is held; the loop then allows activation
        // and breaks without waiting for isDone.
        while (!op.isDone)
        {
            if (op.progress >= 0.9f)
            {
                op.allowSceneActivation = true;
                break;
            }
            yield return 0;
        }

        Time.timeScale = 1;
        if (SingletonLocal<PopupManager>._instance != null)
        {
            SingletonLocal<PopupManager>.Instance.ChangeScene();
        }

        curScene = _scene;
        yield return 0;
    }
}
