// Stand-in for NGUI's UIButtonColor and UIButton: hold the enabled state, sprite name and colour; no drawing.
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
    Color mDefaultColor = Color.white;

    public Color defaultColor { get { return mDefaultColor; } set { mDefaultColor = value; } }
}

public class UIButton : UIButtonColor
{
    [SerializeField] bool mIsEnabled = true;
    string mNormalSprite;

    // As in NGUI, a disabled component is never an enabled button.
    public bool isEnabled { get { return enabled && mIsEnabled; } set { mIsEnabled = value; } }

    public string normalSprite { get { return mNormalSprite; } set { mNormalSprite = value; } }
}
