// Stand-in for NGUI's widgets and roots: UIRect, UIWidget, UIBasicSprite, UISprite, UILabel, UIPanel, UIRoot,
// UIAtlas, UIViewport. They hold what the scripts set (text, sprite names, colours, sizes, depths, alpha) and
// draw nothing; UIRoot scales its object to the screen.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
    protected Color mColor = Color.white;
    protected int mWidth = 100, mHeight = 100, mDepth = 0;

    public Color color { get => mColor; set => mColor = value; }
    public override float alpha { get => mColor.a; set => mColor.a = value; }
    public int depth { get => mDepth; set => mDepth = value; }
    // NGUI keeps a widget at least 2 pixels wide and high.
    public int width { get => mWidth; set => mWidth = Mathf.Max(value, 2); }
    public int height { get => mHeight; set => mHeight = Mathf.Max(value, 2); }
}

public abstract class UIBasicSprite : UIWidget
{
    public enum Type { Simple, Sliced }
    protected Type mType = Type.Simple;
    protected float mFillAmount = 1f;

    public virtual Type type { get => mType; set => mType = value; }
    public float fillAmount { get => mFillAmount; set => mFillAmount = Mathf.Clamp01(value); }
}

public class UISprite : UIBasicSprite
{
    UIAtlas mAtlas;
    string mSpriteName = "";

    public UIAtlas atlas { get => mAtlas; set => mAtlas = value; }
    public string spriteName { get => mSpriteName; set => mSpriteName = value ?? ""; }
}

public class UILabel : UIWidget
{
    string mText = "";

    public string text { get => mText; set => mText = value ?? ""; }
    public int spacingX = 0;
    public Color gradientTop = Color.white;
    public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f);
}

public class UIAtlas : MonoBehaviour { }

public class UIPanel : UIRect
{
    float mAlpha = 1f;
    int mDepth = 0;
    Vector2 mClipOffset = Vector2.zero;

    public override float alpha { get => mAlpha; set => mAlpha = Mathf.Clamp01(value); }
    public int depth { get => mDepth; set => mDepth = value; }
    // Where the panel's view sits in its own space; a scroll view moves it opposite to its content.
    public Vector2 clipOffset { get => mClipOffset; set => mClipOffset = value; }
}

// The root of the UI: a virtual screen activeHeight pixels high (the screen's own), mapped to 2 world units.
public class UIRoot : MonoBehaviour
{
    public int activeHeight => Screen.height;

    void Start()
    {
        float size = 2f / activeHeight;
        transform.localScale = new Vector3(size, size, size);
    }
}

public class UIViewport : MonoBehaviour { }
