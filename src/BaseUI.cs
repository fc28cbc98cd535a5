/*
 * Base component for UI windows, holding one serialized flag that defaults to true.
 */
using UnityEngine;
using Client;
using ClientEnum;

public class BaseUI : MonoBehaviour 
{	
    [SerializeField]
    public bool isBackEnable = true;
}
