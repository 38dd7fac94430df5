// Stand-in for NGUI's layout: UIGrid (Reposition lays the children out in cells), UIScrollView (moves its
// content by momentum and springs, as NGUI does), UIDragScrollView, UICenterOnChild (finds the child nearest the
// view's centre and springs to it) and UIWrapContent (keeps a reel of children wrapping around the view).
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical, CellSnap }
    public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }
    public delegate void OnReposition();

    public Arrangement arrangement = Arrangement.Horizontal;
    public Sorting sorting = Sorting.None;
    public int maxPerLine = 0;
    public float cellWidth = 200f, cellHeight = 200f;
    // The scene's setting is not here; the lists the game fills hide their switched-off entries.
    public bool hideInactive = true;
    public OnReposition onReposition;
    public System.Comparison<Transform> onCustomSort;

    bool mReposition;
    public bool repositionNow { set { if (value) { mReposition = true; enabled = true; } } }

    protected virtual void Start() { Reposition(); enabled = false; }
    protected virtual void Update() { Reposition(); enabled = false; }

    public static int SortByName(Transform a, Transform b) => string.Compare(a.name, b.name);
    public static int SortHorizontal(Transform a, Transform b) => a.localPosition.x.CompareTo(b.localPosition.x);
    public static int SortVertical(Transform a, Transform b) => b.localPosition.y.CompareTo(a.localPosition.y);

    public List<Transform> GetChildList()
    {
        var list = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform t = transform.GetChild(i);
            if (t && (!hideInactive || t.gameObject.activeSelf)) list.Add(t);
        }
        if (sorting != Sorting.None && arrangement != Arrangement.CellSnap)
        {
            if (sorting == Sorting.Alphabetic) list.Sort(SortByName);
            else if (sorting == Sorting.Horizontal) list.Sort(SortHorizontal);
            else if (sorting == Sorting.Vertical) list.Sort(SortVertical);
            else if (onCustomSort != null) list.Sort(onCustomSort);
        }
        return list;
    }

    // Children in order, left to right then down (Horizontal) or top to bottom then right (Vertical),
    // maxPerLine to a line (0: one line), one cell apart.
    public virtual void Reposition()
    {
        mReposition = false;
        var list = GetChildList();
        int x = 0, y = 0;
        foreach (Transform t in list)
        {
            Vector3 pos = t.localPosition;
            if (arrangement == Arrangement.CellSnap)
            {
                if (cellWidth > 0) pos.x = Mathf.Round(pos.x / cellWidth) * cellWidth;
                if (cellHeight > 0) pos.y = Mathf.Round(pos.y / cellHeight) * cellHeight;
            }
            else pos = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * x, -cellHeight * y, pos.z)
                : new Vector3(cellWidth * y, -cellHeight * x, pos.z);
            t.localPosition = pos;
            if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
        }
        onReposition?.Invoke();
    }
}

public class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical, Unrestricted, Custom }

    public Movement movement = Movement.Horizontal;
    public float scrollWheelFactor = 0.25f;
    public float momentumAmount = 35f;
    public float dampenStrength = 9f;
    public Vector2 customMovement = new Vector2(1f, 0f);

    UIPanel mPanel;
    Vector3 mMomentum = Vector3.zero, mStartPos, mSpringTarget;
    float mScroll, mSpringStrength;
    bool mHasStart, mSpring;

    // The panel on the same object (NGUI requires one there).
    public UIPanel panel
    {
        get
        {
            if (mPanel == null) { var own = GetComponents<UIPanel>(); mPanel = own.Length > 0 ? own[0] : gameObject.AddComponent<UIPanel>(); }
            return mPanel;
        }
    }
    public Vector3 currentMomentum { get => mMomentum; set => mMomentum = value; }
    public bool canMoveHorizontally => movement == Movement.Horizontal || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.x != 0f);
    public bool canMoveVertically => movement == Movement.Vertical || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.y != 0f);

    void Awake() { KeepStart(); }
    void KeepStart() { if (!mHasStart) { mHasStart = true; mStartPos = transform.localPosition; } }

    // Moves the content (this object) and the panel's view the other way, so the view stays put.
    public void MoveRelative(Vector3 relative)
    {
        transform.localPosition += relative;
        Vector2 co = panel.clipOffset;
        co.x -= relative.x;
        co.y -= relative.y;
        panel.clipOffset = co;
    }
    public void MoveAbsolute(Vector3 absolute)
    {
        Vector3 a = transform.InverseTransformPoint(absolute);
        Vector3 b = transform.InverseTransformPoint(Vector3.zero);
        MoveRelative(a - b);
    }

    // Back to where the content started, at rest.
    public void ResetPosition()
    {
        KeepStart();
        DisableSpring();
        mMomentum = Vector3.zero;
        mScroll = 0f;
        MoveRelative(mStartPos - transform.localPosition);
    }

    // A turn of the mouse wheel: momentum along the scroll direction.
    public void Scroll(float delta)
    {
        if (!enabled || !gameObject.activeInHierarchy || scrollWheelFactor == 0f) return;
        DisableSpring();
        if (Mathf.Sign(mScroll) != Mathf.Sign(delta)) mScroll *= 0.5f;
        mScroll += delta * scrollWheelFactor;
    }

    public void DisableSpring() { mSpring = false; }

    // NGUI's SpringPanel: eases the content to a local position.
    internal void SpringTo(Vector3 target, float strength)
    {
        mSpringTarget = target;
        mSpringStrength = strength;
        mSpring = true;
    }

    void Update()
    {
        if (!mSpring) return;
        Vector3 before = transform.localPosition;
        Vector3 after = Vector3.Lerp(before, mSpringTarget, NGUIMath.SpringLerp(mSpringStrength, Time.unscaledDeltaTime));
        if ((after - mSpringTarget).sqrMagnitude < 0.01f) { after = mSpringTarget; mSpring = false; }
        MoveRelative(after - before);
    }

    void LateUpdate()
    {
        float delta = Time.unscaledDeltaTime;
        if (mMomentum.magnitude > 0.0001f || mScroll != 0f)
        {
            float s = mScroll * 0.05f;
            Vector3 dir = movement == Movement.Horizontal ? new Vector3(s, 0f, 0f)
                : movement == Movement.Vertical ? new Vector3(0f, s, 0f)
                : movement == Movement.Unrestricted ? new Vector3(s, s, 0f)
                : new Vector3(s * customMovement.x, s * customMovement.y, 0f);
            mMomentum -= transform.TransformDirection(dir);
            mScroll = NGUIMath.SpringLerp(mScroll, 0f, 20f, delta);
            MoveAbsolute(NGUIMath.SpringDampen(ref mMomentum, dampenStrength, delta));
        }
        else { mScroll = 0f; mMomentum = Vector3.zero; }
    }
}

public class UIDragScrollView : MonoBehaviour
{
    UIScrollView mScroll;
    // NGUI's inspector field; without it, the scroll view above this object.
    public UIScrollView scrollView
    {
        get => mScroll != null ? mScroll : (mScroll = GetComponentInParent<UIScrollView>());
        set => mScroll = value;
    }
}

public class UICenterOnChild : MonoBehaviour
{
    public float springStrength = 8f;
    UIScrollView mScrollView;
    GameObject mCenteredObject;

    public GameObject centeredObject => mCenteredObject;

    void Start() { Recenter(); }

    bool FindScrollView()
    {
        if (mScrollView == null) mScrollView = GetComponentInParent<UIScrollView>();
        return mScrollView != null;
    }

    // The view's centre in world space: the panel's clip offset in the panel's space.
    Vector3 PanelCenter(UIPanel p) => p.transform.TransformPoint(new Vector3(p.clipOffset.x, p.clipOffset.y, 0f));

    // Centres on the active child nearest the view's centre (looking ahead by the current momentum).
    public void Recenter()
    {
        if (!FindScrollView()) { enabled = false; return; }
        if (transform.childCount == 0) return;
        Vector3 panelCenter = PanelCenter(mScrollView.panel);
        Vector3 momentum = mScrollView.currentMomentum * mScrollView.momentumAmount;
        Vector3 pickingPoint = panelCenter - NGUIMath.SpringDampen(ref momentum, 9f, 2f) * 0.01f;

        float min = float.MaxValue;
        Transform closest = null;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform t = transform.GetChild(i);
            if (!t || !t.gameObject.activeInHierarchy) continue;
            float sqrDist = (t.position - pickingPoint).sqrMagnitude;
            if (sqrDist < min) { min = sqrDist; closest = t; }
        }
        CenterOn(closest, panelCenter);
    }

    void CenterOn(Transform target, Vector3 panelCenter)
    {
        if (target == null || !FindScrollView()) { mCenteredObject = null; return; }
        Transform panelTrans = mScrollView.panel.transform;
        mCenteredObject = target.gameObject;
        Vector3 localOffset = panelTrans.InverseTransformPoint(target.position) - panelTrans.InverseTransformPoint(panelCenter);
        if (!mScrollView.canMoveHorizontally) localOffset.x = 0f;
        if (!mScrollView.canMoveVertically) localOffset.y = 0f;
        localOffset.z = 0f;
        mScrollView.SpringTo(panelTrans.localPosition - localOffset, springStrength);
    }

    public void CenterOn(Transform target)
    {
        if (FindScrollView()) CenterOn(target, PanelCenter(mScrollView.panel));
    }

    // Settles again on the child last centred (or finds one if none yet).
    public void CenterOn()
    {
        if (mCenteredObject != null) CenterOn(mCenteredObject.transform); else Recenter();
    }
}

public class UIWrapContent : MonoBehaviour
{
    public int itemSize = 100;
    public bool hideInactive = false;
    public int minIndex = 0, maxIndex = 0;

    UIPanel mPanel;
    UIScrollView mScroll;
    bool mHorizontal;
    readonly List<Transform> mChildren = new List<Transform>();

    protected virtual void Start()
    {
        SortBasedOnScrollMovement();
        WrapContent();
        if (mScroll != null) mPanel.onClipMove = p => WrapContent();
    }

    bool CacheScrollView()
    {
        mPanel = GetComponentInParent<UIPanel>();
        if (mPanel == null) return false;
        var sv = mPanel.GetComponents<UIScrollView>();
        mScroll = sv.Length > 0 ? sv[0] : null;
        if (mScroll == null) return false;
        if (mScroll.movement == UIScrollView.Movement.Horizontal) mHorizontal = true;
        else if (mScroll.movement == UIScrollView.Movement.Vertical) mHorizontal = false;
        else return false;
        return true;
    }

    // Orders the children along the scroll direction and lays them out itemSize apart.
    public void SortBasedOnScrollMovement()
    {
        if (!CacheScrollView()) return;
        mChildren.Clear();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform t = transform.GetChild(i);
            if (hideInactive && !t.gameObject.activeInHierarchy) continue;
            mChildren.Add(t);
        }
        mChildren.Sort(mHorizontal ? (System.Comparison<Transform>)UIGrid.SortHorizontal : UIGrid.SortVertical);
        for (int i = 0; i < mChildren.Count; i++)
            mChildren[i].localPosition = mHorizontal ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0f, -i * itemSize, 0f);
    }

    // A child that went further than half the reel from the view's centre moves to the other end.
    public void WrapContent()
    {
        if (mPanel == null || mChildren.Count == 0) return;
        float extents = itemSize * mChildren.Count * 0.5f, ext2 = extents * 2f;
        Vector3 center = transform.InverseTransformPoint(
            mPanel.transform.TransformPoint(new Vector3(mPanel.clipOffset.x, mPanel.clipOffset.y, 0f)));
        for (int i = 0; i < mChildren.Count; i++)
        {
            Transform t = mChildren[i];
            if (!t) continue;
            Vector3 pos = t.localPosition;
            float distance = mHorizontal ? pos.x - center.x : pos.y - center.y;
            float shift = distance < -extents ? ext2 : distance > extents ? -ext2 : 0f;
            if (shift == 0f) continue;
            if (mHorizontal) pos.x += shift; else pos.y += shift;
            int realIndex = Mathf.RoundToInt((mHorizontal ? pos.x : pos.y) / itemSize);
            if (minIndex == maxIndex || (minIndex <= realIndex && realIndex <= maxIndex)) t.localPosition = pos;
        }
    }
}

// NGUI's spring maths, used by the scroll view and the centring.
public static class NGUIMath
{
    public static float SpringLerp(float strength, float deltaTime)
    {
        if (deltaTime > 1f) deltaTime = 1f;
        int ms = Mathf.RoundToInt(deltaTime * 1000f);
        deltaTime = 0.001f * strength;
        float cumulative = 0f;
        for (int i = 0; i < ms; ++i) cumulative = Mathf.Lerp(cumulative, 1f, deltaTime);
        return cumulative;
    }
    public static float SpringLerp(float from, float to, float strength, float deltaTime)
    {
        if (deltaTime > 1f) deltaTime = 1f;
        int ms = Mathf.RoundToInt(deltaTime * 1000f);
        deltaTime = 0.001f * strength;
        for (int i = 0; i < ms; ++i) from = Mathf.Lerp(from, to, deltaTime);
        return from;
    }
    // Slows velocity down and returns how far it carried in deltaTime.
    public static Vector3 SpringDampen(ref Vector3 velocity, float strength, float deltaTime)
    {
        if (deltaTime > 1f) deltaTime = 1f;
        float dampeningFactor = 1f - strength * 0.001f;
        int ms = Mathf.RoundToInt(deltaTime * 1000f);
        float totalDampening = Mathf.Pow(dampeningFactor, ms);
        Vector3 vTotal = velocity * ((totalDampening - 1f) / Mathf.Log(dampeningFactor));
        velocity = velocity * totalDampening;
        return vTotal * 0.06f;
    }
}
