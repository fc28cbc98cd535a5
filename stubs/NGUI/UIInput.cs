// Stand-in for NGUI's UIInput: holds the typed text and the hint text.
using UnityEngine;

public class UIInput : MonoBehaviour
{
    [SerializeField] string mValue = "";
    [SerializeField] string mDefaultText = "";

    public string value { get { return mValue; } set { mValue = value ?? ""; } }

    public string defaultText { get { return mDefaultText; } set { mDefaultText = value; } }
}
