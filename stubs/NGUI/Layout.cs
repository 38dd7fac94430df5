// Stand-in for NGUI's layout: UIGrid (Reposition lays the children out in a row), UIScrollView (moves its
// content along x: a scroll gives it speed that dies away, a centring moves it to a point), UIDragScrollView,
// UICenterOnChild (finds the child nearest the view's centre and centres it) and UIWrapContent (keeps a reel of
// children wrapping around the view).
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    const float cellWidth = 200f;   // the scene's cell size is not here

    public bool repositionNow { set { if (value) enabled = true; } }

    protected virtual void Start() { Reposition(); enabled = false; }
    protected virtual void Update() { Reposition(); enabled = false; }

    // The active children in order (the lists the game fills hide their switched-off ones), left to right, one cell apart.
    public virtual void Reposition()
    {
        int x = 0;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform t = transform.GetChild(i);
            if (t && t.gameObject.activeSelf) t.localPosition = new Vector3(cellWidth * x++, 0f, t.localPosition.z);
        }
    }
}

public class UIScrollView : MonoBehaviour
{
    const float scrollSpeed = 600f;   // the content's speed (units a second) that one unit of scroll adds
    const float slowing = 5f;         // the share of its speed the content loses each second
    const float centerStep = 10f;     // how far a centring moves the content each frame

    UIPanel mPanel;
    Vector3 mStartPos;
    float mSpeed, mCenterX;
    bool mHasStart, mCentering;

    // The panel on the same object (NGUI requires one there).
    internal UIPanel panel
    {
        get
        {
            if (mPanel == null) { var own = GetComponents<UIPanel>(); mPanel = own.Length > 0 ? own[0] : gameObject.AddComponent<UIPanel>(); }
            return mPanel;
        }
    }

    void Awake() { KeepStart(); }
    void KeepStart() { if (!mHasStart) { mHasStart = true; mStartPos = transform.localPosition; } }

    // Moves the content (this object) and the panel's view the other way, so the view stays put.
    void MoveRelative(Vector3 relative)
    {
        transform.localPosition += relative;
        Vector2 co = panel.clipOffset;
        co.x -= relative.x;
        co.y -= relative.y;
        panel.clipOffset = co;
    }

    // Back to where the content started, at rest.
    public void ResetPosition()
    {
        KeepStart();
        mCentering = false;
        mSpeed = 0f;
        MoveRelative(mStartPos - transform.localPosition);
    }

    // A turn of the mouse wheel: the content speeds up along x.
    public void Scroll(float delta)
    {
        if (!enabled || !gameObject.activeInHierarchy) return;
        mCentering = false;
        mSpeed += delta * scrollSpeed;
    }

    // Moves the content until the world point is at the view's centre along x; a scroll stops it.
    internal void CenterOn(Vector3 point)
    {
        Transform panelTrans = panel.transform;
        Vector3 offset = panelTrans.InverseTransformPoint(point) - new Vector3(panel.clipOffset.x, panel.clipOffset.y, 0f);
        mCenterX = transform.localPosition.x - offset.x;
        mCentering = true;
    }

    void Update()
    {
        if (mCentering)
        {
            mSpeed = 0f;
            float left = mCenterX - transform.localPosition.x;
            mCentering = Mathf.Abs(left) > centerStep;
            MoveRelative(new Vector3(Mathf.Sign(left) * Mathf.Min(Mathf.Abs(left), centerStep), 0f, 0f));
        }
        else if (mSpeed != 0f)
        {
            MoveRelative(new Vector3(mSpeed * Time.deltaTime, 0f, 0f));
            mSpeed -= mSpeed * slowing * Time.deltaTime;
            if (Mathf.Abs(mSpeed) < 1f) mSpeed = 0f;
        }
    }
}

public class UIDragScrollView : MonoBehaviour
{
    // NGUI's inspector field, set by the scripts.
    public UIScrollView scrollView { get; set; }
}

public class UICenterOnChild : MonoBehaviour
{
    UIScrollView mScrollView;
    GameObject mCenteredObject;

    public GameObject centeredObject => mCenteredObject;

    bool FindScrollView()
    {
        if (mScrollView == null) mScrollView = GetComponentInParent<UIScrollView>();
        return mScrollView != null;
    }

    // The view's centre in world space: the panel's clip offset in the panel's space.
    Vector3 PanelCenter(UIPanel p) => p.transform.TransformPoint(new Vector3(p.clipOffset.x, p.clipOffset.y, 0f));

    // Centres on the active child nearest the view's centre.
    public void Recenter()
    {
        if (!FindScrollView() || transform.childCount == 0) return;
        Vector3 panelCenter = PanelCenter(mScrollView.panel);

        float min = float.MaxValue;
        Transform closest = null;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform t = transform.GetChild(i);
            if (!t || !t.gameObject.activeInHierarchy) continue;
            float sqrDist = (t.position - panelCenter).sqrMagnitude;
            if (sqrDist < min) { min = sqrDist; closest = t; }
        }
        if (closest != null) CenterOn(closest);
    }

    void CenterOn(Transform target)
    {
        mCenteredObject = target.gameObject;
        mScrollView.CenterOn(target.position);
    }

    // Settles again on the child last centred (or finds one if none yet).
    public void CenterOn()
    {
        if (mCenteredObject != null && FindScrollView()) CenterOn(mCenteredObject.transform); else Recenter();
    }
}

public class UIWrapContent : MonoBehaviour
{
    const int itemSize = 100;   // the scene's spacing is not here

    UIPanel mPanel;
    readonly List<Transform> mChildren = new List<Transform>();

    // Lays the children out itemSize apart along x, in their order.
    public void SortBasedOnScrollMovement()
    {
        UIScrollView sv = GetComponentInParent<UIScrollView>();
        if (sv == null) return;
        mPanel = sv.panel;
        mChildren.Clear();
        for (int i = 0; i < transform.childCount; i++) mChildren.Add(transform.GetChild(i));
        for (int i = 0; i < mChildren.Count; i++) mChildren[i].localPosition = new Vector3(i * itemSize, 0f, 0f);
    }

    // Each frame, a child that went further than half the reel from the view's centre moves to the other end.
    void LateUpdate()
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
            float distance = pos.x - center.x;
            if (distance < -extents) pos.x += ext2;
            else if (distance > extents) pos.x -= ext2;
            else continue;
            t.localPosition = pos;
        }
    }
}
