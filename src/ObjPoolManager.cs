/*
 * Pools prefab instances by ObjPoolType. Start creates Count+1 inactive copies for each configured
 * type. Index 0 of each list is a template renamed "_Origin" that is never handed out. PopObj
 * returns a ready entry from index 1 onward, or clones the template and adds the clone to the
 * pool. ReturnObj deactivates the object, marks it ready and moves it back under this manager.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Client;
public class ObjPoolManager : SingletonLocal<ObjPoolManager> {
	[Serializable]
	public class PoolInfo
	{
        public ClientEnum.ObjPoolType Type;
        public GameObject Obj;		//오브젝트
        /// <summary>
        /// Start creates one more copy than this count, and that extra copy becomes the template at
        /// index 0.
        /// </summary>
        public int Count;		//폴 개수
	
	}
	public class PoolObj
	{
		public bool isReady;
        public GameObject obj;
    }
	public List<PoolInfo> PoolInfoList;

    /// <summary>
    /// Compares enum values directly and hashes each one by its integer value.
    /// </summary>
    private class ObjPoolTypeComparer : IEqualityComparer<ClientEnum.ObjPoolType>
    {
        public bool Equals(ClientEnum.ObjPoolType x, ClientEnum.ObjPoolType y)
        {
            return x == y;
        }


        public int GetHashCode(ClientEnum.ObjPoolType obj)
        {
            return (int)obj;
        }
    }
    Dictionary<ClientEnum.ObjPoolType, List<PoolObj>> PoolDict = new Dictionary<ClientEnum.ObjPoolType, List<PoolObj>>(new ObjPoolTypeComparer());

    void Start()
    {
        if (PoolInfoList == null)
            return;

        for (int i = 0; i < PoolInfoList.Count; ++i)
        {
            // Example: Count 3 creates four objects. Index 0 is the template and indices 1 to 3
            // can be handed out.
            for (int count = 0; count < PoolInfoList[i].Count + 1; ++count)
            {
                // If PoolInfoList lists a Type more than once, all its objects are added to the
                // same list.
                if (!PoolDict.ContainsKey(PoolInfoList[i].Type))
                {
                    PoolDict.Add(PoolInfoList[i].Type, new List<PoolObj>());
                }

                GameObject obj = GameObject.Instantiate<GameObject>(PoolInfoList[i].Obj);
                obj.SetActive(false);
                Util.ChangeParent(transform, obj.transform);
                PoolObj poolObj = new PoolObj();
                poolObj.isReady = true;
                poolObj.obj = obj;

                //0번째는 원본
                if (count == 0)
                {
                    poolObj.obj.name = PoolInfoList[i].Obj.name + "_Origin";
                }

                //타입에 따른 추가작업
                switch (PoolInfoList[i].Type)
                {
                    case ClientEnum.ObjPoolType.GameblePointFx:
                        // A finished GameblePointFx returns itself to the pool through
                        // OnGameblePointFxComplete.
                        poolObj.obj.GetComponent<GuidedMove>().OnComplete = OnGameblePointFxComplete;
                        break;

                }

                PoolDict[PoolInfoList[i].Type].Add(poolObj);
            }
        }
    }
    
    public GameObject PopObj(ClientEnum.ObjPoolType _type, Transform _parent = null)
    {
        if (PoolDict.ContainsKey(_type))
        {
            // Removes entries whose objects were destroyed. The loop stops before index 0, so the
            // template is never removed.
            for (int i = PoolDict[_type].Count - 1; i > 0; --i)
            {
                if (PoolDict[_type][i].obj == null)
                {
                    PoolDict[_type].RemoveAt(i);
                }
            }
            
            // Starts at 1 to skip the template. PopObj never activates the object, so callers must
            // call SetActive(true) themselves.
            for (int i = 1; i < PoolDict[_type].Count; ++i) {
                if (PoolDict[_type][i].isReady) {
                    PoolDict[_type][i].isReady = false;
                    if (_parent != null){
                        Util.ChangeParent(_parent, PoolDict[_type][i].obj.transform);
                    }
                    return PoolDict[_type][i].obj;
                }
            }
            // When every entry is in use, the pool grows by one clone of the template. The clone
            // is marked in use and added for later reuse.
            PoolObj poolObj = new PoolObj();
            poolObj.isReady = false;

            poolObj.obj = GameObject.Instantiate<GameObject>(PoolDict[_type][0].obj);
            if (_type == ClientEnum.ObjPoolType.GameblePointFx)
                poolObj.obj.GetComponent<GuidedMove>().OnComplete = OnGameblePointFxComplete;
            Util.ChangeParent(_parent, poolObj.obj.transform);
            poolObj.obj.SetActive(false);

            PoolDict[_type].Add(poolObj);

            return poolObj.obj;
        }
        return null;
    }


    /// <summary>
    /// Matches the pooled entry by reference. An object that is not in the pool is only
    /// deactivated.
    /// </summary>
    public void ReturnObj(ClientEnum.ObjPoolType _type , GameObject _obj)
    {
        _obj.SetActive(false);
        if (PoolDict.ContainsKey(_type))
        {
            for (int i = 0; i < PoolDict[_type].Count; ++i)
            {
                if (PoolDict[_type][i].obj == _obj)
                {

                    switch (_type)
                    {
                        case ClientEnum.ObjPoolType.ItemButtonUI:
                            // Reset so a reused item button starts unselected, fully opaque and
                            // without a leftover fade tween.
                            PoolDict[_type][i].obj.GetComponent<ItemButtonUI>().SetSelectState(false);

                            //alpha 값과 TweenAlpha 컴포넌트
                            UIWidget widget = PoolDict[_type][i].obj.GetComponent<UIWidget>();
                            if (widget != null)
                            {
                                widget.alpha = 1;
                            }
                            TweenAlpha tweenAlpha = PoolDict[_type][i].obj.GetComponent<TweenAlpha>();
                            if (tweenAlpha != null)
                            {
                                Destroy(tweenAlpha);
                            }
                            break;

                    }
                    PoolDict[_type][i].isReady = true;

                    if (PoolDict[_type][i].obj != null)
                    {
                        PoolDict[_type][i].obj.SetActive(false);
                    }
                    

                    if (PoolDict[_type][i].obj != null)
                    {
                        // Moving the object back under the manager separates it from the parent it
                        // was given in PopObj.
                        Util.ChangeParent(transform, PoolDict[_type][i].obj.transform);
                    }

                }
            }
        }
    }
  
  

    public void OnGameblePointFxComplete(GameObject _obj)
    {
        ReturnObj(ClientEnum.ObjPoolType.GameblePointFx, _obj);
    }

}
