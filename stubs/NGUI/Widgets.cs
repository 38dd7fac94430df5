// Stand-in for NGUI's widgets and roots: UIRect, UIWidget, UIBasicSprite, UISprite, UILabel, UIPanel, UIRoot,
// UIAtlas, UIViewport. They hold what the scripts set (text, sprite names, colours, sizes, depths, alpha) and
// draw nothing; UIRoot scales its object as NGUI does.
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
    public enum Type { Simple, Sliced, Tiled, Filled, Advanced }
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
    public int fontSize = 16;
    public int spacingX = 0, spacingY = 0;
    public bool supportEncoding = true;
    public Color gradientTop = Color.white;
    public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f);
}

public class UIAtlas : MonoBehaviour { }

public class UIPanel : UIRect
{
    public delegate void OnClippingMoved(UIPanel panel);
    public OnClippingMoved onClipMove;

    float mAlpha = 1f;
    int mDepth = 0;
    Vector2 mClipOffset = Vector2.zero;

    public override float alpha { get => mAlpha; set => mAlpha = Mathf.Clamp01(value); }
    public int depth { get => mDepth; set => mDepth = value; }
    // Where the panel's view sits in its own space; a scroll view moves it opposite to its content.
    public Vector2 clipOffset
    {
        get => mClipOffset;
        set
        {
            if (Mathf.Abs(mClipOffset.x - value.x) > 0.001f || Mathf.Abs(mClipOffset.y - value.y) > 0.001f)
            {
                mClipOffset = value;
                onClipMove?.Invoke(this);
            }
        }
    }
}

// The root of the UI: a virtual screen activeHeight pixels high, mapped to 2 world units as NGUI does.
public class UIRoot : MonoBehaviour
{
    public enum Scaling { Flexible, Constrained, ConstrainedOnMobiles }

    public Scaling scalingStyle = Scaling.Flexible;
    public int manualWidth = 1280, manualHeight = 720, minimumHeight = 320, maximumHeight = 1536;
    public bool fitWidth = false, fitHeight = true;

    public int activeHeight
    {
        get
        {
            float w = Screen.width, h = Screen.height, aspect = w / h;
            bool flexible = scalingStyle == Scaling.Flexible
                || (scalingStyle == Scaling.ConstrainedOnMobiles && !Application.isMobilePlatform);
            if (flexible)
                return Mathf.RoundToInt(h < minimumHeight ? minimumHeight : h > maximumHeight ? maximumHeight : h);
            float initialAspect = (float)manualWidth / manualHeight;
            if (fitWidth && fitHeight) return initialAspect > aspect ? Mathf.RoundToInt(manualWidth / aspect) : manualHeight;
            if (fitWidth) return Mathf.RoundToInt(manualWidth / aspect);
            if (fitHeight) return manualHeight;
            return initialAspect < aspect ? Mathf.RoundToInt(manualWidth / aspect) : manualHeight;
        }
    }

    protected virtual void Start() { Update(); }

    void Update()
    {
        float calcActiveHeight = activeHeight;
        if (calcActiveHeight <= 0f) return;
        float size = 2f / calcActiveHeight;
        if (transform.localScale != new Vector3(size, size, size)) transform.localScale = new Vector3(size, size, size);
    }
}

public class UIViewport : MonoBehaviour { }
