/*
 * Registers UI roots by UIType and keeps a stack of opened types for the back key. Awake copies
 * the inspector-set managedObjList into _uiDict. ShowUI pushes onto the stack, HideUI removes
 * every copy of a type from it, and Update hides the top panel on Escape. When the stack empties,
 * all NGUI toggles are reset.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;


public class UIManager : SingletonLocal<UIManager>
{
    [System.Serializable]
    public class UIObject
    {
        [HideInInspector]
        public string key;
        [HideInInspector]
        public GameObject uiGameObject;
    }
    [System.Serializable]
    public class ManagedObject : UIObject
    {
        [HideInInspector]
        public UIType type;
    }
    [HideInInspector]
    public List<ManagedObject> managedObjList;
    [HideInInspector]
    public UIType curShowUI;

    public bool isBackKeyLock = false;

    /// <summary>
    /// Reused scratch list, so CheckUIObjectList never removes from managedObjList while iterating
    /// it.
    /// </summary>
    List<ManagedObject> _deleteObjList = new List<ManagedObject>();

    // UI Active 상태 Stack
    private Stack<UIType> uiActiveStack = new Stack<UIType>();
    private Dictionary<UIType, GameObject> _uiDict = new Dictionary<UIType, GameObject>();

    /// <summary>
    /// Drops entries whose GameObject was destroyed or never assigned.
    /// </summary>
    public void CheckUIObjectList()
    {
        if (managedObjList == null || managedObjList.Count <= 0)
        {
            return;
        }

        _deleteObjList.Clear();
        foreach (var pair in managedObjList)
        {
            if (pair.uiGameObject == null )
            {
                _deleteObjList.Add(pair);
            }
        }

        foreach (var pair in _deleteObjList)
        {
            managedObjList.Remove(pair);
        }
        _deleteObjList.Clear();
    }

    /// <summary>
    /// The getter creates the list if it is missing. The setter resizes it: growing from 2 to 5
    /// appends 3 empty entries, shrinking keeps the first value entries, and negative sizes are
    /// ignored.
    /// </summary>
    public int UiObjectListSize
    {
        get
        {
            if (managedObjList == null)
                managedObjList = new List<ManagedObject>();

            return managedObjList.Count;
        }
        set
        {
            if (value == managedObjList.Count) return;

            if (value < 0) return;

            List<ManagedObject> _newList = new List<ManagedObject>();

            if (managedObjList.Count < value)
            {
                _newList.InsertRange(0, managedObjList);

                for (int i = 0; i < (value - managedObjList.Count); i++)
                {
                    _newList.Add(new ManagedObject());
                }
            }
            else
            {
                _newList.InsertRange(0, managedObjList.GetRange(0, value));
            }

            managedObjList = _newList;
        }

    }

    public ManagedObject GetUIObjectItem(int index)
    {
        if (managedObjList == null || index >= managedObjList.Count)
            return null;

        return managedObjList[index];
    }

    public void SetUIObjectItem(int index, ManagedObject obj)
    {
        if (managedObjList == null || index >= managedObjList.Count)
            return;

        // Stores a copy, so the list never shares the caller's instance.
        ManagedObject _mo = new ManagedObject();

        _mo.type = obj.type;
        _mo.key = obj.key;
        _mo.uiGameObject = obj.uiGameObject;

        managedObjList[index] = _mo;
    }

	// UI 열기
	public bool ShowUI(UIType index)
    {
		if (!_uiDict.ContainsKey(index)) return false;
	
		if (_uiDict[index] == null) return false;
		
		_uiDict[index].SetActive(true);
		curShowUI = index;

		// Pushed on every call, even for a panel already open, so the stack can hold duplicates.
		uiActiveStack.Push(index);
		
		return true;
	}

	// UI 시각화 상태
	public bool IsShow(UIType index)
    {
		if (!ExistUI(index) || _uiDict[index] == null) return false;

		// Uses activeSelf, so a root counts as shown even when a parent is inactive.
		return _uiDict[index].activeSelf;
	}

	public bool ExistUI(UIType index)
    {
		if (_uiDict.ContainsKey(index)) return true;

		return false;
	}

	// UI 숨기기
	public void HideUI(UIType index, bool _isBackKey = false)
    {
		if (!_uiDict.ContainsKey(index)) return;
	
		if (_uiDict[index] == null) return;
		
		if (uiActiveStack.Count > 0 && index == uiActiveStack.Peek())
		{
			uiActiveStack.Pop();
		}

		// 동시에 두 개 이상의 UI가 open되었을 경우를 대비한 스택 정리.
		if (uiActiveStack.Contains(index))
		{
			// 임시 스택 생성.
			Stack<UIType> _temp = new Stack<UIType>();

			// Popping into _temp reverses the order and new Stack(_temp) reverses it back. Hiding
			// X from A, B, X, C (bottom to top) leaves A, B, C, with every copy of X gone.
			while(uiActiveStack.Count != 0)
			{
				UIType _ui = uiActiveStack.Pop();

				if (index != _ui)
				{
					_temp.Push(_ui);
				}
			}

			uiActiveStack.Clear();

			// 역순
			uiActiveStack = new Stack<UIType>(_temp);
		}
		
		ResetToggle();

		_uiDict[index].SetActive(false);
		curShowUI = UIType.None;
	}

	public GameObject GetUIRoot(UIType index)
    {
		if (!_uiDict.ContainsKey(index)) return null;

		return	_uiDict[index];
	}

	public T GetUIRoot<T>(UIType index) where T : Component
    {
		GameObject _obj = GetUIRoot(index);
		if (_obj != null)
		{
			return _obj.GetComponent<T>();
		}
		return null;
	}

	T GetUI<T>() where T : Component
    {
		// Returns the first match in dictionary enumeration order, which sets no preference among
		// several matches.
		foreach (GameObject _obj in _uiDict.Values)
		{
			T _t = _obj.GetComponent<T>();
			
			if (_t != null)
			{
				return _t;
			}
		}
		
		return null;
	}

	// 모든 UI 숨기기
	public void AllHide()
    {
		while (uiActiveStack.Count > 0)
		{
			// The popped type is no longer on top, so HideUI only clears its remaining copies
			// before deactivating it.
			HideUI(uiActiveStack.Pop(), false);
		}
	}

	void Awake()
    {
        _uiDict.Clear();
		if (managedObjList != null)
		{
            foreach (ManagedObject managedObject in managedObjList)
            {
                if (managedObject != null)
                {
                    try
                    {
                        // Dictionary.Add throws on a repeated type, so the first registration
                        // wins. Entries with a null object are still added, and ShowUI and HideUI
                        // skip them.
                        _uiDict.Add(managedObject.type, managedObject.uiGameObject);
                    }
                    catch (System.ArgumentException)
                    {
                    }
                }
            }
		}
	}

	void Update()
    {
        if (isBackKeyLock) return;

		if (Input.GetKeyDown(KeyCode.Escape))
		{
			bool AppQuit = true;

			// 스택에 값 존재시 최상단 UI 끄기.
			if (uiActiveStack.Count > 0)
			{
				UIType type = uiActiveStack.Peek();
				// Gamble and enchant-option panels ignore the back key. For others, PopupManager
				// gets the key first, and the panel hides only if no popup handled it. Escape
				// never quits while the stack holds any type.
				switch (type)
				{
				case UIType.Gameble:
					break;
				case UIType.MagicEnchantOptionSelect:
					break;
				default:
					if (!PopupManager.Instance.OnBackBtn())
					{
						HideUI(type, true);

						ResetToggle();
					}
					break;
				}
				AppQuit = false;
			}
			// 팝업 매니저(토스트 메세지 등) 백키 이벤트 체크.
			else
			{
				if (PopupManager.Instance.OnBackBtn())
				{
					AppQuit = false;
				}
			}

			// AppQuit 판단
			if (AppQuit)
			{
				// An unhandled Escape shows the exit ad only in a stage battle and does nothing in
				// other scenes.
				if (SceneLoadManager.Instance.curScene == Scene.StageBattle)
				{
					GameManager.Instance.ShowExitAD();
				}
			}
		}
	}

	void ResetToggle()
	{
		if (uiActiveStack.Count == 0)
		{
			// Every toggle in UIToggle.list is switched off and the current toggle is cleared.
			for (int i = 0, imax = UIToggle.list.size; i < imax; ++i)
			{
				UIToggle toggle = UIToggle.list[i];
				toggle.value = false;
			}
			
			UIToggle.current = null;
		}
	}
}
