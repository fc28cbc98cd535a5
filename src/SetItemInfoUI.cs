/*
 * Lists every set the player wears at least three pieces of, one SetItemDetailInfoUI cloned from
 * infoRsc per set. Each Init destroys the previous rows first. Sets below three pieces get no row,
 * because the first set bonus starts at three.
 */
using UnityEngine;
using System.Collections.Generic;

public class SetItemInfoUI : MonoBehaviour
{
	public UIGrid infoRoot;
	public SetItemDetailInfoUI infoRsc;
	
	private List<SetItemDetailInfoUI> objList = new List<SetItemDetailInfoUI>();
	
	public void Init(Dictionary<int, ClientStructure.SetItemInfo> _dict)
	{
		for(int i = 0; i < objList.Count; i++)
		{
			DestroyImmediate(objList[i].gameObject);
		}
		objList.Clear();
		
		foreach(KeyValuePair<int, ClientStructure.SetItemInfo> temp in _dict)
		{
			if(temp.Value.TypeList.Count >= 3)
			{
				SetItemDetailInfoUI obj = Instantiate(infoRsc);
				Client.Util.ChangeParent(infoRoot.transform, obj.transform, false);
				obj.Init (temp.Key, temp.Value, null);
				obj.gameObject.SetActive(true);
				objList.Add(obj);
			}
		}
	}
	
	public void OnClickClose()
	{
		SingletonLocal<StageUIManger>.Instance.HideUI(UIType.SetItemInfo);
	}
}
