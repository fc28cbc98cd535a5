/*
 * Empty component class with no fields or behavior of its own.
 */
using UnityEngine;

public class BuffLabelUI : MonoBehaviour {
}
