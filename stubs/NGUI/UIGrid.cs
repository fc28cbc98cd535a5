// Stand-in for NGUI's UIGrid, UIScrollView and UIDragScrollView: layout and scrolling are the renderer's, so these only hold their settings.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public float cellHeight = 200f;
    public bool animateSmoothly = false;

    public void Reposition() { }
}

public class UIScrollView : MonoBehaviour
{
    public void ResetPosition() { }
}

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;
}
