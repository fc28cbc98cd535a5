/*
 * Holds two flags inherited by the popup classes: isDestroy, and isBackKey, which defaults to
 * true.
 */
using UnityEngine;

public class PopupBase : MonoBehaviour
{
  [SerializeField]
  public bool isDestroy;
  public bool isBackKey = true;
}
