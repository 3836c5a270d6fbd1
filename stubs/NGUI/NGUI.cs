// Stand-in for the NGUI UI library: a small working replacement. Widgets hold their state, events reach
// the game, layout that code reads back is computed, and tweens run in the frame loop; nothing is drawn.
// AnimationOrTween/Enums.cs in the game's folder is NGUI's own file and is used as it is.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Imitates NGUI's widgets, panels and atlases so that game code can set and read their state with
/// nothing rendered. EventDelegate lists run from a copy, so a callback may add or remove entries
/// while Execute runs. Widgets keep size, colour, pivot and depth, and localCorners, built from
/// pivot and size, feed worldCorners, collider resizing and the NGUIMath bounds. UIRect.Update
/// calls UpdateAnchors every frame, and UIRoot scales its tree from manualHeight alone.
/// </summary>
public class EventDelegate
{
    public delegate void Callback();
    readonly Callback callback;

    public EventDelegate(Callback call) { callback = call; }
    public void Execute() { callback?.Invoke(); }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (EventDelegate d in list.ToArray()) d.Execute();
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        EventDelegate existing = list.FirstOrDefault(d => d.callback == callback);
        if (existing != null) return existing;
        var d = new EventDelegate(callback);
        list.Add(d);
        return d;
    }

    public static void Set(List<EventDelegate> list, Callback callback) { list.Clear(); list.Add(new EventDelegate(callback)); }
    public static void Add(List<EventDelegate> list, EventDelegate ev)
    {
        if (!list.Any(d => d.callback == ev.callback)) list.Add(ev);
    }

    public static bool Remove(List<EventDelegate> list, Callback callback) { return list.RemoveAll(d => d.callback == callback) > 0; }
}

public abstract class UIRect : MonoBehaviour
{
    public class AnchorPoint
    {
        public Transform target;
        public float relative;
        public int absolute;
        public AnchorPoint() { }
        public AnchorPoint(float relative) { this.relative = relative; }
        public void Set(float relative, float absolute) { this.relative = relative; this.absolute = Mathf.FloorToInt(absolute + 0.5f); }
        public void Set(Transform target, float relative, float absolute) { this.target = target; this.relative = relative; this.absolute = Mathf.FloorToInt(absolute + 0.5f); }
    }

    public AnchorPoint leftAnchor = new AnchorPoint(0f);
    public AnchorPoint rightAnchor = new AnchorPoint(1f);
    public AnchorPoint bottomAnchor = new AnchorPoint(0f);
    public AnchorPoint topAnchor = new AnchorPoint(1f);

    public GameObject cachedGameObject { get { return gameObject; } }
    public Transform cachedTransform { get { return transform; } }
    public abstract float alpha { get; set; }
    public bool isAnchored { get { return leftAnchor.target || rightAnchor.target || topAnchor.target || bottomAnchor.target; } }

    public void SetAnchor(Transform t) { SetAnchor(t ? t.gameObject : null); }
    public void SetAnchor(GameObject go)
    {
        Transform t = go ? go.transform : null;
        leftAnchor.target = rightAnchor.target = topAnchor.target = bottomAnchor.target = t;
        ResetAnchors();
    }

    public void SetAnchor(GameObject go, int left, int bottom, int right, int top)
    {
        Transform t = go ? go.transform : null;
        leftAnchor.Set(t, 0f, left);
        rightAnchor.Set(t, 1f, right);
        bottomAnchor.Set(t, 0f, bottom);
        topAnchor.Set(t, 1f, top);
        ResetAnchors();
    }

    /// <summary>
    /// Does nothing in this stub, unlike NGUI, where it refreshes the anchors' cached targets, so
    /// SetAnchor here only stores targets and offsets.
    /// </summary>
    public void ResetAnchors() { }
    public void ResetAndUpdateAnchors() { ResetAnchors(); UpdateAnchors(); }

    /// <summary>Stretches the rect between its anchors' targets when they have a size.</summary>
    public virtual void UpdateAnchors() { }

    public void Update() { UpdateAnchors(); }
}

public class UIWidget : UIRect
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }
    public enum AspectRatioSource { Free, BasedOnWidth, BasedOnHeight }
    public delegate void OnDimensionsChanged();

    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected Pivot mPivot = Pivot.Center;
    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;
    [SerializeField] protected int mDepth;
    public bool autoResizeBoxCollider;
    public AspectRatioSource keepAspectRatio = AspectRatioSource.Free;
    public float aspectRatio = 1f;
    public OnDimensionsChanged onChange;
    Vector4 region = new Vector4(0f, 0f, 1f, 1f);

    public int width
    {
        get { return mWidth; }
        set
        {
            mWidth = Math.Max(2, value);
            if (keepAspectRatio == AspectRatioSource.BasedOnWidth) mHeight = Mathf.RoundToInt(mWidth / aspectRatio);
            Changed();
        }
    }

    public int height
    {
        get { return mHeight; }
        set
        {
            mHeight = Math.Max(2, value);
            if (keepAspectRatio == AspectRatioSource.BasedOnHeight) mWidth = Mathf.RoundToInt(mHeight * aspectRatio);
            Changed();
        }
    }

    public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }
    public int depth { get { return mDepth; } set { mDepth = value; } }
    public Color color { get { return mColor; } set { mColor = value; } }
    public override float alpha { get { return mColor.a; } set { mColor.a = value; } }
    public Pivot pivot { get { return mPivot; } set { mPivot = value; } }
    public Vector2 pivotOffset { get { return PivotOffset(mPivot); } }
    public bool isVisible { get { return enabled && gameObject.activeInHierarchy && FinalAlpha() > 0.001f; } }
    public virtual Vector4 drawRegion { get { return region; } set { region = value; } }
    public virtual Vector4 border { get { return Vector4.zero; } set { } }
    public virtual Texture mainTexture { get { return null; } set { } }
    public virtual Material material { get; set; }

    float FinalAlpha()
    {
        float a = mColor.a;
        UIPanel panel = GetComponentInParent<UIPanel>();
        return panel != null ? a * panel.alpha : a;
    }

    internal static Vector2 PivotOffset(Pivot p)
    {
        int i = (int)p;
        return new Vector2(i % 3 * 0.5f, 1f - i / 3 * 0.5f);
    }

    void Changed()
    {
        if (autoResizeBoxCollider) ResizeCollider();
        onChange?.Invoke();
    }

    public void SetDimensions(int w, int h)
    {
        mWidth = Math.Max(2, w);
        mHeight = Math.Max(2, h);
        Changed();
    }

    /// <summary>The widget's four corners in local space: bottom-left, top-left, top-right, bottom-right.</summary>
    public virtual Vector3[] localCorners
    {
        get
        {
            Vector2 o = pivotOffset;
            float x0 = -o.x * mWidth, y0 = -o.y * mHeight, x1 = x0 + mWidth, y1 = y0 + mHeight;
            return new[] { new Vector3(x0, y0), new Vector3(x0, y1), new Vector3(x1, y1), new Vector3(x1, y0) };
        }
    }

    public virtual Vector3[] worldCorners { get { return localCorners.Select(c => transform.TransformPoint(c)).ToArray(); } }

    public void ResizeCollider()
    {
        BoxCollider box = GetComponent<BoxCollider>();
        if (box == null) return;
        Vector3[] c = localCorners;
        box.center = Vector3.Lerp(c[0], c[2], 0.5f);
        box.size = new Vector3(mWidth, mHeight, box.size.z);
    }

    /// <summary>
    /// Unlike NGUI, which also moves the widget and accepts panels and cameras as anchor targets,
    /// this stub only resizes, and only for a side pair whose one shared target carries a UIWidget:
    /// a target 200 wide with relatives 0 and 1 and absolutes 10 and -10 gives 200 - 10 - 10 = 180.
    /// </summary>
    public override void UpdateAnchors()
    {
        if (!isAnchored) return;
        UIWidget l = leftAnchor.target ? leftAnchor.target.GetComponent<UIWidget>() : null;
        UIWidget b = bottomAnchor.target ? bottomAnchor.target.GetComponent<UIWidget>() : null;
        if (l != null && rightAnchor.target == leftAnchor.target)
            mWidth = Math.Max(2, Mathf.RoundToInt(l.width * (rightAnchor.relative - leftAnchor.relative)) + rightAnchor.absolute - leftAnchor.absolute);
        if (b != null && topAnchor.target == bottomAnchor.target)
            mHeight = Math.Max(2, Mathf.RoundToInt(b.height * (topAnchor.relative - bottomAnchor.relative)) + topAnchor.absolute - bottomAnchor.absolute);
    }

}

public class UIBasicSprite : UIWidget
{
    public enum Type { Simple, Sliced, Tiled, Filled, Advanced }
    public enum FillDirection { Horizontal, Vertical, Radial90, Radial180, Radial360 }
    public enum Flip { Nothing, Horizontally, Vertically, Both }

    [SerializeField] protected Type mType = Type.Simple;
    [SerializeField] protected FillDirection mFillDirection = FillDirection.Radial360;
    [SerializeField] protected float mFillAmount = 1f;
    [SerializeField] protected bool mInvert;

    public Type type { get { return mType; } set { mType = value; } }
    public FillDirection fillDirection { get { return mFillDirection; } set { mFillDirection = value; } }
    public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
    public bool invert { get { return mInvert; } set { mInvert = value; } }
    public Flip flip { get; set; }
}

public class UISprite : UIBasicSprite
{
    [SerializeField] UIAtlas mAtlas;
    [SerializeField] string mSpriteName;

    public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }
    public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
    public UISpriteData GetAtlasSprite() { return mAtlas != null ? mAtlas.GetSprite(mSpriteName) : null; }
    public override Texture mainTexture { get { return mAtlas?.texture; } set { } }
    public override Vector4 border
    {
        get { UISpriteData s = GetAtlasSprite(); return s == null ? Vector4.zero : new Vector4(s.borderLeft, s.borderBottom, s.borderRight, s.borderTop); }
        set { }
    }
}

public class UI2DSprite : UIBasicSprite
{
    [SerializeField] Sprite mSprite;
    public Sprite sprite2D { get { return mSprite; } set { mSprite = value; } }
    public override Texture mainTexture { get { return mSprite?.texture; } set { } }
    public override Vector4 border { get { return mSprite != null ? mSprite.border : Vector4.zero; } set { } }
}

public class UITexture : UIBasicSprite
{
    [SerializeField] Texture mTexture;
    public override Texture mainTexture { get { return mTexture; } set { mTexture = value; } }
}

public class UILabel : UIWidget
{
    public enum Effect { None, Shadow, Outline, Outline8 }

    [SerializeField] string mText = "";
    public int fontSize = 16;
    public Effect effectStyle = Effect.None;

    public string text { get { return mText; } set { mText = value ?? ""; } }
}

public class UIPanel : UIRect
{
    [SerializeField] float mAlpha = 1f;
    [SerializeField] int mDepth;
    public int sortingOrder;
    public Vector4 baseClipRegion;

    public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
    public int depth { get { return mDepth; } set { mDepth = value; } }
    public Vector2 clipOffset { get; set; }
    public Vector3[] worldCorners
    {
        get
        {
            float hx = baseClipRegion.z / 2f, hy = baseClipRegion.w / 2f;
            var c = new Vector3(baseClipRegion.x + clipOffset.x, baseClipRegion.y + clipOffset.y);
            return new[] { c + new Vector3(-hx, -hy), c + new Vector3(-hx, hy), c + new Vector3(hx, hy), c + new Vector3(hx, -hy) }
                .Select(p => transform.TransformPoint(p)).ToArray();
        }
    }
}

public class UIRoot : MonoBehaviour
{
    public int manualWidth = 1280;
    public int manualHeight = 720;


    /// <summary>Scales the root so that the screen's height spans manualHeight virtual pixels (2 world units).</summary>
    public void UpdateScale(bool updateAnchors = true)
    {
        // Unlike NGUI, the scaling style and screen size are not consulted and updateAnchors is
        // ignored, so manualHeight 720 always gives a scale of 2 / 720, about 0.00278.
        float s = 2f / manualHeight;
        transform.localScale = new Vector3(s, s, s);
    }

    void Start() { UpdateScale(); }
}

public class UISpriteData
{
    public string name = "Sprite";
    public int x, y, width, height;
    public int borderLeft, borderRight, borderTop, borderBottom;

    public void SetRect(int x, int y, int width, int height) { this.x = x; this.y = y; this.width = width; this.height = height; }
}

public class UIAtlas : MonoBehaviour
{
    [SerializeField] Material material;
    [SerializeField] List<UISpriteData> mSprites = new List<UISpriteData>();

    public Material spriteMaterial { get { return material; } set { material = value; } }
    public Texture texture { get { return material?.mainTexture; } }
    public List<UISpriteData> spriteList { get { return mSprites; } set { mSprites = value; } }
    public UISpriteData GetSprite(string name) { return string.IsNullOrEmpty(name) ? null : mSprites.FirstOrDefault(s => s.name == name); }
    public int changeCount { get; private set; }
    public void MarkSpriteListAsChanged() { changeCount++; }
}

/// <summary>Sets the alpha of the widget or panel beside it.</summary>
public class AnimatedAlpha : MonoBehaviour
{
    [Range(0f, 1f)] public float alpha = 1f;
    UIWidget mWidget;
    UIPanel mPanel;

    void OnEnable()
    {
        mWidget = GetComponent<UIWidget>();
        mPanel = GetComponent<UIPanel>();
        LateUpdate();
    }

    void LateUpdate()
    {
        if (mWidget != null) mWidget.alpha = alpha;
        if (mPanel != null) mPanel.alpha = alpha;
    }
}

public static class NGUITools
{
    public static GameObject AddChild(GameObject parent) { return Place(new GameObject(), parent); }

    public static GameObject AddChild(GameObject parent, GameObject prefab) { return Place(UnityEngine.Object.Instantiate(prefab), parent); }

    // The child sits at its parent's origin, unrotated and unscaled, on the parent's layer.
    static GameObject Place(GameObject go, GameObject parent)
    {
        if (go != null && parent != null)
        {
            Transform t = go.transform;
            t.SetParent(parent.transform, false);
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    public static T AddChild<T>(GameObject parent) where T : Component
    {
        GameObject go = AddChild(parent);
        go.name = typeof(T).Name;
        return go.AddComponent<T>();
    }

    public static void SetActive(GameObject go, bool state) { if (go) go.SetActive(state); }

    public static void Destroy(UnityEngine.Object obj)
    {
        if (!obj) return;
        if (obj is GameObject go) go.transform.SetParent(null, true);
        UnityEngine.Object.Destroy(obj);
    }

    public static void DestroyImmediate(UnityEngine.Object obj) { if (obj) UnityEngine.Object.DestroyImmediate(obj); }

    public static T FindInParents<T>(GameObject go) where T : Component { return go ? go.GetComponentInParent<T>() : null; }
    public static T FindInParents<T>(Transform t) where T : Component { return t ? t.gameObject.GetComponentInParent<T>() : null; }
}

public static class NGUIMath
{
    /// <summary>Bounds of the active widgets under the transform, in world space.</summary>
    public static Bounds CalculateAbsoluteWidgetBounds(Transform trans)
    {
        UIWidget[] widgets = trans ? trans.GetComponentsInChildren<UIWidget>() : new UIWidget[0];
        if (widgets.Length == 0) return new Bounds(trans ? trans.position : Vector3.zero, Vector3.zero);
        Bounds b = new Bounds(widgets[0].worldCorners[0], Vector3.zero);
        foreach (UIWidget w in widgets)
            foreach (Vector3 c in w.worldCorners) b.Encapsulate(c);
        return b;
    }

    public static Bounds CalculateRelativeWidgetBounds(Transform trans) { return CalculateRelativeWidgetBounds(trans, trans); }

    /// <summary>Bounds of the active widgets under content, in the space of relativeTo.</summary>
    public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content)
    {
        UIWidget[] widgets = content ? content.GetComponentsInChildren<UIWidget>() : new UIWidget[0];
        if (widgets.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
        bool first = true;
        var b = new Bounds();
        foreach (UIWidget w in widgets)
            foreach (Vector3 c in w.worldCorners)
            {
                Vector3 p = relativeTo.InverseTransformPoint(c);
                if (first) { b = new Bounds(p, Vector3.zero); first = false; }
                else b.Encapsulate(p);
            }
        return b;
    }
}

public static class UIDrawCall
{
    /// <summary>Nothing is drawn, so there are no draw calls to release.</summary>
    public static void ReleaseInactive() { }
}
