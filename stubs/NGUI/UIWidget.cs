// Stand-in for NGUI's widgets (UIRect, UIWidget, UIBasicSprite, UISprite, UITexture, UILabel, UIPanel, UIFont): they hold their state; drawing is not rebuilt.
using UnityEngine;

public class UIRect : MonoBehaviour
{
    [SerializeField] protected float mAlpha = 1f;

    public virtual float alpha { get { return mAlpha; } set { mAlpha = value; } }

    public void UpdateAnchors() { }
}

public class UIWidget : UIRect
{
    [SerializeField] Color mColor = Color.white;
    public int width = 100;
    public int height = 100;

    public Color color { get { return mColor; } set { mColor = value; } }

    public override float alpha { get { return mColor.a; } set { mColor.a = value; } }

    // Corners 0..3 (bottom-left, top-left, top-right, bottom-right) around the widget's centre, in world units.
    public Vector3[] worldCorners
    {
        get
        {
            Vector3 p = transform.position;
            // Width and height count as world units around the transform position here, with no
            // scale, rotation or pivot; NGUI instead maps the local corners through the widget's
            // transform.
            float w = width * 0.5f, h = height * 0.5f;
            return new[] {
                new Vector3(p.x - w, p.y - h, p.z), new Vector3(p.x - w, p.y + h, p.z),
                new Vector3(p.x + w, p.y + h, p.z), new Vector3(p.x + w, p.y - h, p.z) };
        }
    }

    public void MakePixelPerfect() { }
}

public class UIBasicSprite : UIWidget
{
    [SerializeField] float mFillAmount = 1f;

    public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

public class UISprite : UIBasicSprite
{
    [SerializeField] string mSpriteName;

    public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
}

public class UITexture : UIBasicSprite
{
    [SerializeField] Texture mTexture;

    public Texture mainTexture { get { return mTexture; } set { mTexture = value; } }
}

public class UILabel : UIWidget
{
    [SerializeField] string mText = "";
    UIFont mFont;

    public string text { get { return mText; } set { mText = value ?? ""; } }

    public UIFont bitmapFont { get { return mFont; } set { mFont = value; } }
}

public class UIPanel : UIRect
{
    [SerializeField] int mDepth;

    public int depth { get { return mDepth; } set { mDepth = value; } }
}

public class UIFont : MonoBehaviour
{
}
