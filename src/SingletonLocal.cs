/*
 * Supplies an empty scene behaviour and a generic base giving each MonoBehaviour type T a single
 * lazily located or created instance, cached in a static field per T.
 */
using UnityEngine;

public class SceneBase : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}


public abstract class SingletonLocal<T> : MonoBehaviour where T : MonoBehaviour
{
    public static T _instance;
    private static bool isQuit = false;
    public static T Instance
    {
        get
        {
            // Looks for an active T in the scene, else adds T to a GameObject named by T's full
            // type name, creating that object if missing; once quitting, it skips this and returns
            // the field that quit cleared.
            if (_instance == null && !isQuit)
            {
                _instance = FindObjectOfType(typeof(T)) as T;
                if (_instance == null)
                {
                    var s_Name = "" + typeof(T);
                    var sc = GameObject.Find(s_Name);
                    if (sc == null)
                    {
                        sc = new GameObject();
                        sc.name = s_Name;
                    }
                    _instance = sc.AddComponent<T>();
                }
            }
            return _instance;
        }
    }

    public virtual void OnApplicationQuit()
    {
        _instance = null;
        isQuit = true;
    }

    /// <summary>
    /// Reparents this object under a root found by name, creating it when absent; a null name does
    /// nothing.
    /// </summary>
    protected void SetParent(string parentGOName)
    {
        if (parentGOName != null)
        {
            GameObject parentGO = GameObject.Find(parentGOName);
            if (parentGO == null)
            {
                parentGO = new GameObject();
                parentGO.name = parentGOName;
            }
            gameObject.transform.parent = parentGO.transform;
        }
    }
}
