using UnityEngine;
using Client;
using ClientFunc;
using ClientEnum;
using ObjectMap;

public class BaseUI : MonoBehaviour 
{	
    [SerializeField]
    public bool isBackEnable = true;
}
