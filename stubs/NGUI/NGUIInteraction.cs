// Stand-in for the NGUI UI library: input (UICamera, with a host API that plays touches), buttons, toggles,
// sliders, layout (grid, table, scroll view, centring), drag and drop, and tweens run in the frame loop.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Events come only from the static host methods below. NGUI's own UICamera reads mouse and touch
/// input itself each frame and raycasts to find the object under it.
/// </summary>
public class UICamera : MonoBehaviour
{
    public class MouseOrTouch
    {
        public Vector2 pos, lastPos, delta, totalDelta;
        public GameObject current, pressed;
        public bool dragStarted;
    }

    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);
    public delegate void VectorDelegate(GameObject go, Vector2 delta);

    public static MouseOrTouch currentTouch;
    public static GameObject hoveredObject;
    public static VoidDelegate onClick;
    public static BoolDelegate onPress;
    public static VectorDelegate onDrag;

    static void Notify(GameObject go, string message, object arg)
    {
        if (go) go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>Host: a finger goes down on the object at a screen position (OnPress true).</summary>
    public static void Press(GameObject go, Vector2 screenPos)
    {
        Input.mousePosition = screenPos;
        currentTouch = new MouseOrTouch { pos = screenPos, lastPos = screenPos, current = go, pressed = go };
        hoveredObject = go;
        onPress?.Invoke(go, true);
        Notify(go, "OnPress", true);
    }

    /// <summary>Host: the finger moves to a screen position (OnDragStart once, then OnDrag with the delta).</summary>
    public static void Drag(Vector2 screenPos)
    {
        MouseOrTouch t = currentTouch;
        Input.mousePosition = screenPos;
        t.lastPos = t.pos;
        t.delta = screenPos - t.pos;
        t.pos = screenPos;
        t.totalDelta += t.delta;
        // OnDragStart fires on the first move, whatever its size. NGUI waits until the touch has
        // moved past its drag threshold.
        if (!t.dragStarted)
        {
            t.dragStarted = true;
            Notify(t.pressed, "OnDragStart", null);
        }
        currentTouch = t;
        onDrag?.Invoke(t.pressed, t.delta);
        Notify(t.pressed, "OnDrag", t.delta);
    }

    /// <summary>Host: the finger lifts over the surface object (OnDragEnd and OnDrop after a drag, OnPress false, OnClick without a drag).</summary>
    public static void Release(GameObject surface)
    {
        MouseOrTouch t = currentTouch;
        hoveredObject = surface;
        t.current = surface;
        if (t.dragStarted)
        {
            Notify(t.pressed, "OnDragEnd", null);
            Notify(surface, "OnDrop", t.pressed);
        }
        onPress?.Invoke(t.pressed, false);
        Notify(t.pressed, "OnPress", false);
        // Any Drag call before the release cancels the click. NGUI still sends OnClick after a
        // move that stays within its click threshold.
        if (!t.dragStarted && t.pressed == surface)
        {
            onClick?.Invoke(t.pressed);
            Notify(t.pressed, "OnClick", null);
        }
        currentTouch = null;
    }

    /// <summary>Host: a tap on the object.</summary>
    public static void Click(GameObject go)
    {
        Vector3 p = Input.mousePosition;
        Press(go, new Vector2(p.x, p.y));
        Release(go);
    }
}

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);
    public VoidDelegate onClick;
    public BoolDelegate onPress;

    void OnClick() { onClick?.Invoke(gameObject); }
    void OnPress(bool isPressed) { onPress?.Invoke(gameObject, isPressed); }

    /// <summary>
    /// This listener forwards only clicks and presses. NGUI's UIEventListener also carries
    /// delegates for hover, select, drag, drop, key and other events.
    /// </summary>
    public static UIEventListener Get(GameObject go) { return go.GetComponent<UIEventListener>() ?? go.AddComponent<UIEventListener>(); }
}

public class UIButtonColor : MonoBehaviour
{
    public enum State { Normal, Hover, Pressed, Disabled }
    public GameObject tweenTarget;
    public Color hover = new Color(0.88f, 0.78f, 0.59f, 1f);
    public Color pressed = new Color(0.72f, 0.64f, 0.47f, 1f);
    public Color disabledColor = Color.grey;
    public float duration = 0.2f;
    protected Color mDefaultColor = Color.white;
    protected State mState = State.Normal;

    public Color defaultColor { get { return mDefaultColor; } set { mDefaultColor = value; } }
    public State state { get { return mState; } set { SetState(value, false); } }

    public virtual bool isEnabled { get { return enabled; } set { enabled = value; } }

    /// <summary>
    /// The colour is set at once, so duration and instant change nothing. NGUI's UIButtonColor
    /// tweens the colour over duration unless instant is true.
    /// </summary>
    public virtual void SetState(State state, bool instant)
    {
        mState = state;
        GameObject target = tweenTarget ? tweenTarget : gameObject;
        UIWidget w = target.GetComponent<UIWidget>();
        if (w == null) return;
        w.color = state == State.Hover ? hover : state == State.Pressed ? pressed : state == State.Disabled ? disabledColor : mDefaultColor;
    }

    protected virtual void OnPress(bool isPressed)
    {
        if (isEnabled) SetState(isPressed ? State.Pressed : State.Normal, false);
    }
}

public class UIButton : UIButtonColor
{
    public static UIButton current;
    public List<EventDelegate> onClick = new List<EventDelegate>();
    public string normalSprite, pressedSprite, hoverSprite, disabledSprite;
    public Sprite normalSprite2D, pressedSprite2D, hoverSprite2D, disabledSprite2D;
    bool mEnabled = true;

    /// <summary>A disabled button takes no clicks and its collider is off.</summary>
    public override bool isEnabled
    {
        get { return enabled && mEnabled; }
        set
        {
            mEnabled = value;
            Collider c = GetComponent<Collider>();
            if (c != null) c.enabled = value;
            SetState(value ? State.Normal : State.Disabled, false);
        }
    }

    public override void SetState(State state, bool instant)
    {
        base.SetState(state, instant);
        GameObject target = tweenTarget ? tweenTarget : gameObject;
        UISprite sprite = target.GetComponent<UISprite>();
        if (sprite != null)
        {
            string name = state == State.Pressed ? pressedSprite : state == State.Disabled ? disabledSprite : state == State.Hover ? hoverSprite : normalSprite;
            if (!string.IsNullOrEmpty(name)) sprite.spriteName = name;
        }
        UI2DSprite sprite2D = target.GetComponent<UI2DSprite>();
        if (sprite2D != null)
        {
            Sprite s = state == State.Pressed ? pressedSprite2D : state == State.Disabled ? disabledSprite2D : state == State.Hover ? hoverSprite2D : normalSprite2D;
            if (s != null) sprite2D.sprite2D = s;
        }
    }

    protected virtual void OnClick()
    {
        if (current != null || !isEnabled) return;
        current = this;
        try { EventDelegate.Execute(onClick); }
        finally { current = null; }
    }
}

public class UIToggle : MonoBehaviour
{
    public static UIToggle current;
    static readonly List<UIToggle> all = new List<UIToggle>();

    public int group;
    public bool startsActive;
    public bool optionCanBeNone;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    bool mIsActive;
    bool started;

    public bool value { get { return started ? mIsActive : startsActive; } set { Set(value); } }

    void Awake() { all.Add(this); }
    void OnDestroy() { all.Remove(this); }

    void Start()
    {
        if (started) return;
        started = true;
        mIsActive = !startsActive;
        Set(startsActive, false);
    }

    public void Set(bool state) { Set(state, true); }

    /// <summary>Changes the state and runs onChange; turning one on in a group turns the others off.</summary>
    public void Set(bool state, bool notify)
    {
        if (!started) { startsActive = state; started = true; mIsActive = !state; }
        if (mIsActive == state) return;
        if (!state && group != 0 && !optionCanBeNone && !all.Any(t => t != this && t.group == group && t.mIsActive)) return;
        mIsActive = state;
        if (state && group != 0)
            foreach (UIToggle other in all.ToArray())
                if (other != this && other.group == group && other.value) other.Set(false, notify);
        if (notify)
        {
            UIToggle previous = current;
            current = this;
            try { EventDelegate.Execute(onChange); }
            finally { current = previous; }
        }
    }

    void OnClick() { if (enabled) value = !value; }
}

public class UIProgressBar : UIWidgetContainer
{
    public delegate void OnDragFinished();
    public static UIProgressBar current;

    public Transform thumb;
    public int numberOfSteps;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    public OnDragFinished onDragFinished;
    public FillDirection fillDirection = FillDirection.LeftToRight;
    [SerializeField] protected UIWidget mBG;
    [SerializeField] protected UIWidget mFG;
    [SerializeField] protected float mValue = 1f;
    protected bool mIsDirty;

    public enum FillDirection { LeftToRight, RightToLeft, BottomToTop, TopToBottom }

    public UIWidget foregroundWidget { get { return mFG; } set { mFG = value; mIsDirty = true; } }
    public bool isHorizontal { get { return fillDirection == FillDirection.LeftToRight || fillDirection == FillDirection.RightToLeft; } }
    public bool isInverted { get { return fillDirection == FillDirection.RightToLeft || fillDirection == FillDirection.TopToBottom; } }

    /// <summary>0..1, snapped to numberOfSteps when it has more than one step; a change runs onChange.</summary>
    public float value
    {
        get { return numberOfSteps > 1 ? Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1) : mValue; }
        set
        {
            float before = this.value;
            mValue = Mathf.Clamp01(value);
            if (numberOfSteps > 1) mValue = Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1);
            if (Mathf.Approximately(before, this.value)) return;
            ForceUpdate();
            if (current == null)
            {
                current = this;
                try { EventDelegate.Execute(onChange); }
                finally { current = null; }
            }
        }
    }

    /// <summary>
    /// The foreground always fills from the start edge; only the thumb follows isInverted. For
    /// RightToLeft and TopToBottom, NGUI inverts the filled sprite or the draw region.
    /// </summary>
    public virtual void ForceUpdate()
    {
        mIsDirty = false;
        if (mFG is UIBasicSprite bs && bs.type == UIBasicSprite.Type.Filled) bs.fillAmount = value;
        else if (mFG != null) mFG.drawRegion = isHorizontal ? new Vector4(0f, 0f, value, 1f) : new Vector4(0f, 0f, 1f, value);
        UIWidget track = mFG ?? mBG;
        if (thumb != null && track != null)
        {
            Vector3[] c = track.worldCorners;
            Vector3 start = isHorizontal ? Vector3.Lerp(c[0], c[1], 0.5f) : Vector3.Lerp(c[0], c[3], 0.5f);
            Vector3 end = isHorizontal ? Vector3.Lerp(c[2], c[3], 0.5f) : Vector3.Lerp(c[1], c[2], 0.5f);
            SetThumbPosition(Vector3.Lerp(start, end, isInverted ? 1f - value : value));
        }
    }

    protected void SetThumbPosition(Vector3 worldPos)
    {
        if (thumb != null) thumb.position = worldPos;
    }

    protected virtual void Start() { ForceUpdate(); }
}

/// <summary>
/// Touches never change the value here; release only raises onDragFinished. NGUI's slider moves the
/// value to the point pressed or dragged on its background or thumb.
/// </summary>
public class UISlider : UIProgressBar
{
    /// <summary>Host and NGUI's own input: a drag ends.</summary>
    protected virtual void OnPress(bool isPressed)
    {
        if (!isPressed) onDragFinished?.Invoke();
    }
}

public class UIWidgetContainer : MonoBehaviour
{
    /// <summary>The children in sibling order, without the inactive ones when asked.</summary>
    protected List<Transform> Children(bool hideInactive)
    {
        var list = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform t = transform.GetChild(i);
            if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
        }
        return list;
    }
}

public class UIGrid : UIWidgetContainer
{
    public enum Arrangement { Horizontal, Vertical, CellSnap }
    public delegate void OnReposition();

    public Arrangement arrangement = Arrangement.Horizontal;
    public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool animateSmoothly;
    public bool hideInactive;
    public OnReposition onReposition;
    bool mReposition;

    public bool repositionNow { set { if (value) { mReposition = true; enabled = true; } } }

    /// <summary>The children that the grid lays out, in order.</summary>
    public List<Transform> GetChildList()
    {
        return Children(hideInactive);
    }

    /// <summary>Places the children in cells, maxPerLine to a row (or column).</summary>
    public virtual void Reposition()
    {
        // pivot, animateSmoothly and the CellSnap arrangement are ignored. Cells always run right
        // and down from the local origin and jump into place. NGUI offsets them for the pivot and
        // can spring them there.
        mReposition = false;
        List<Transform> list = GetChildList();
        for (int i = 0; i < list.Count; i++)
        {
            int line = maxPerLine > 0 ? i / maxPerLine : 0, pos = maxPerLine > 0 ? i % maxPerLine : i;
            Vector3 p = arrangement == Arrangement.Vertical
                ? new Vector3(cellWidth * line, -cellHeight * pos, list[i].localPosition.z)
                : new Vector3(cellWidth * pos, -cellHeight * line, list[i].localPosition.z);
            list[i].localPosition = p;
        }
        onReposition?.Invoke();
    }

    protected virtual void Start() { Reposition(); }
    protected virtual void Update() { if (mReposition) Reposition(); }
}

public class UITable : UIWidgetContainer
{
    public int columns;
    public Vector2 padding = Vector2.zero;
    public bool hideInactive = true;
    bool mReposition;

    public bool repositionNow { set { if (value) { mReposition = true; enabled = true; } } }

    /// <summary>Places the children in rows of `columns`, each cell as large as the largest child's widgets plus padding.</summary>
    public void Reposition()
    {
        // Every cell takes the largest width and height found among all children. NGUI's table
        // sizes each column and each row from its own widest and tallest child.
        mReposition = false;
        List<Transform> list = Children(hideInactive);
        float w = 0f, h = 0f;
        foreach (Transform t in list)
        {
            Bounds b = NGUIMath.CalculateRelativeWidgetBounds(t);
            w = Math.Max(w, b.size.x); h = Math.Max(h, b.size.y);
        }
        for (int i = 0; i < list.Count; i++)
        {
            int col = columns > 0 ? i % columns : i, row = columns > 0 ? i / columns : 0;
            list[i].localPosition = new Vector3(col * (w + padding.x * 2f) + padding.x, -row * (h + padding.y * 2f) - padding.y, list[i].localPosition.z);
        }
    }

    void Start() { Reposition(); }
    void LateUpdate() { if (mReposition) Reposition(); }
}

public class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical, Unrestricted, Custom }
    public delegate void OnDragNotification();

    public Movement movement = Movement.Horizontal;
    public OnDragNotification onDragFinished, onMomentumMove;
    Vector3 mMomentum;
    bool mPressed, mDragging;
    Vector3 mStartPosition;

    public UIPanel panel { get { return GetComponent<UIPanel>(); } }
    public bool isDragging { get { return mPressed && mDragging; } }
    public Vector3 currentMomentum { get { return mMomentum; } set { mMomentum = value; } }
    public Bounds bounds { get { return NGUIMath.CalculateRelativeWidgetBounds(transform, transform); } }

    void Awake() { mStartPosition = transform.localPosition; }

    /// <summary>Moves the content back to where it started.</summary>
    public void ResetPosition()
    {
        mMomentum = Vector3.zero;
        transform.localPosition = mStartPosition;
    }

    /// <summary>
    /// Always returns false and never moves the content. NGUI's version pulls the content back
    /// inside the panel's clip area and reports whether it moved.
    /// </summary>
    public bool RestrictWithinBounds(bool instant) { return false; }

    public void MoveRelative(Vector3 relative)
    {
        if (movement == Movement.Horizontal) relative.y = 0f;
        else if (movement == Movement.Vertical) relative.x = 0f;
        transform.localPosition += relative;
    }

    // Driven by UIDragScrollView on the content.
    public void Press(bool pressed)
    {
        mPressed = pressed;
        if (pressed) { mMomentum = Vector3.zero; mDragging = false; return; }
        if (mDragging) onDragFinished?.Invoke();
        mDragging = false;
    }

    public void Drag()
    {
        if (!mPressed || UICamera.currentTouch == null) return;
        mDragging = true;
        Vector2 d = UICamera.currentTouch.delta;
        MoveRelative(new Vector3(d.x, d.y, 0f));
        mMomentum = new Vector3(d.x, d.y, 0f);
    }

    // Momentum decays after a release, moving the content on.
    void LateUpdate()
    {
        if (mPressed || mMomentum.magnitude < 0.01f) { if (!mPressed) mMomentum = Vector3.zero; return; }
        // Momentum shrinks by a fixed 0.8 each frame, whatever the frame time. NGUI dampens it
        // with a time-based spring.
        mMomentum *= 0.8f;
        MoveRelative(mMomentum);
        onMomentumMove?.Invoke();
    }
}

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;

    void OnEnable() { if (scrollView == null) scrollView = NGUITools.FindInParents<UIScrollView>(gameObject); }
    void OnPress(bool pressed) { if (scrollView && enabled) scrollView.Press(pressed); }
    void OnDrag(Vector2 delta) { if (scrollView && enabled) scrollView.Drag(); }
}

/// <summary>Centres the scroll view on one of this object's children.</summary>
public class UICenterOnChild : MonoBehaviour
{
    public delegate void OnCenterCallback(GameObject centeredObject);
    public float springStrength = 8f;
    public OnCenterCallback onCenter;
    public GameObject centeredObject { get; private set; }
    UIScrollView mScrollView;
    Vector3 mCenterWorld;
    bool mHasCenter;

    UIScrollView ScrollView()
    {
        if (mScrollView == null) mScrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
        return mScrollView;
    }

    // The point the panel centres on, in world space, taken while the content sits where it started.
    Vector3 Center()
    {
        if (!mHasCenter)
        {
            UIScrollView sv = ScrollView();
            Transform t = sv != null ? sv.transform : transform;
            UIPanel p = sv != null ? sv.panel : null;
            Vector3 offset = p != null ? new Vector3(p.baseClipRegion.x, p.baseClipRegion.y, 0f) : Vector3.zero;
            mCenterWorld = t.TransformPoint(offset);
            mHasCenter = true;
        }
        return mCenterWorld;
    }

    // A drag of the scroll view that ends leaves it centred on the nearest child.
    void Start()
    {
        Center();
        if (ScrollView() != null) ScrollView().onDragFinished += Recenter;
    }

    public void Recenter()
    {
        Vector3 c = Center();
        Transform best = null;
        float min = float.MaxValue;
        foreach (Transform child in transform)
        {
            if (!child.gameObject.activeInHierarchy) continue;
            float d = Vector3.Distance(child.position, c);
            if (d < min) { min = d; best = child; }
        }
        CenterOn(best);
    }

    public void CenterOn(Transform target)
    {
        if (target == null) return;
        Vector3 c = Center();
        UIScrollView sv = ScrollView();
        Transform moved = sv != null ? sv.transform : transform;
        Vector3 delta = c - target.position;
        if (sv != null && sv.movement == UIScrollView.Movement.Horizontal) delta.y = 0f;
        if (sv != null && sv.movement == UIScrollView.Movement.Vertical) delta.x = 0f;
        delta.z = 0f;
        // The content jumps into place at once, and springStrength is unused. NGUI animates this
        // move with a spring on the panel.
        moved.position += delta;
        if (sv != null) sv.currentMomentum = Vector3.zero;
        centeredObject = target.gameObject;
        onCenter?.Invoke(centeredObject);
    }
}

public class UIWrapContent : MonoBehaviour
{
    /// <summary>Re-sorts the children by their position along the scroll direction.</summary>
    public void SortBasedOnScrollMovement()
    {
        // Always sorts by x and then by falling y, whatever the scroll direction, and leaves the
        // children where they are. NGUI sorts along its scroll axis and then lays the children out
        // again.
        List<Transform> list = transform.Cast<Transform>().OrderBy(t => t.localPosition.x).ThenBy(t => -t.localPosition.y).ToList();
        for (int i = 0; i < list.Count; i++) list[i].SetSiblingIndex(i);
    }
}

/// <summary>Dropping a dragged item on this object (or its children) moves the item under reparentTarget.</summary>
public class UIDragDropContainer : MonoBehaviour
{
    public Transform reparentTarget;
}

public class UIDragDropItem : MonoBehaviour
{
    public enum Restriction { None, Horizontal, Vertical, PressAndHold }

    public Restriction restriction = Restriction.None;
    public bool interactable = true;
    protected Transform mTrans;
    protected Transform mParent;
    protected Collider mCollider;
    protected UIButton mButton;
    protected UIDragScrollView mDragScrollView;
    protected UIGrid mGrid;
    protected UITable mTable;
    protected bool mPressed;
    protected bool mDragging;
    protected UICamera.MouseOrTouch mTouch;

    protected virtual void Awake()
    {
        mTrans = transform;
        mCollider = GetComponent<Collider>();
    }

    protected virtual void Start()
    {
        mParent = mTrans.parent;
        mButton = GetComponent<UIButton>();
        mDragScrollView = GetComponent<UIDragScrollView>();
    }

    protected virtual void OnPress(bool isPressed)
    {
        if (!interactable) return;
        if (isPressed)
        {
            mTouch = UICamera.currentTouch;
            mPressed = true;
        }
        else mPressed = false;
    }

    protected virtual void OnDragStart()
    {
        if (!interactable || !enabled || mTouch != UICamera.currentTouch) return;
        if (restriction == Restriction.Horizontal && Mathf.Abs(mTouch.totalDelta.x) < Mathf.Abs(mTouch.totalDelta.y)) return;
        if (restriction == Restriction.Vertical && Mathf.Abs(mTouch.totalDelta.x) > Mathf.Abs(mTouch.totalDelta.y)) return;
        // Press-and-hold items never start dragging here, because nothing counts how long the
        // press lasts. NGUI starts the drag once the press has lasted its hold delay.
        if (restriction == Restriction.PressAndHold) return;
        StartDragging();
    }

    public virtual void StartDragging()
    {
        if (!interactable || mDragging) return;
        mDragging = true;
        OnDragDropStart();
    }

    protected virtual void OnDragDropStart()
    {
        // The item stays under its old parent during the drag. NGUI lifts it under the
        // drag-and-drop root when one exists.
        if (mDragScrollView != null) mDragScrollView.enabled = false;
        if (mButton != null) mButton.isEnabled = false;
        mParent = mTrans.parent;
        mGrid = NGUITools.FindInParents<UIGrid>(mParent);
        mTable = NGUITools.FindInParents<UITable>(mParent);
    }

    protected virtual void OnDrag(Vector2 delta)
    {
        if (!interactable || !mDragging || !enabled || mTouch != UICamera.currentTouch) return;
        OnDragDropMove(delta);
    }

    protected virtual void OnDragDropMove(Vector2 delta) { mTrans.localPosition += new Vector3(delta.x, delta.y, 0f); }

    protected virtual void OnDragEnd()
    {
        if (!interactable || !enabled || mTouch != UICamera.currentTouch) return;
        StopDragging(UICamera.hoveredObject);
    }

    public void StopDragging(GameObject go)
    {
        if (!mDragging) return;
        mDragging = false;
        OnDragDropRelease(go);
    }

    /// <summary>Moves the item under the container it was dropped on, or back where it came from.</summary>
    protected virtual void OnDragDropRelease(GameObject surface)
    {
        UIDragDropContainer container = surface ? NGUITools.FindInParents<UIDragDropContainer>(surface) : null;
        if (container != null) mTrans.SetParent(container.reparentTarget != null ? container.reparentTarget : container.transform, true);
        else mTrans.SetParent(mParent, true);
        mParent = mTrans.parent;
        mGrid = NGUITools.FindInParents<UIGrid>(mParent);
        mTable = NGUITools.FindInParents<UITable>(mParent);
        if (mDragScrollView != null) mDragScrollView.enabled = true;
        if (mButton != null) mButton.isEnabled = true;
        if (mGrid != null) mGrid.repositionNow = true;
        if (mTable != null) mTable.repositionNow = true;
    }
}

public abstract class UITweener : MonoBehaviour
{
    public enum Method { Linear, EaseIn, EaseOut, EaseInOut, BounceIn, BounceOut }
    public static UITweener current;

    public Method method = Method.Linear;
    public float duration = 1f;
    public float delay;
    public bool ignoreTimeScale = true;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    float mFactor;
    float mAmountPerDelta = 1000f;
    float mDelayLeft;

    public float amountPerDelta
    {
        get
        {
            if (duration == 0f) return 1000f * Math.Sign(mAmountPerDelta == 0 ? 1 : mAmountPerDelta);
            float a = 1f / duration;
            return mAmountPerDelta < 0f ? -a : a;
        }
    }

    public float tweenFactor { get { return mFactor; } set { mFactor = Mathf.Clamp01(value); } }
    public AnimationOrTween.Direction direction { get { return mAmountPerDelta < 0f ? AnimationOrTween.Direction.Reverse : AnimationOrTween.Direction.Forward; } }

    protected virtual void Start() { }

    void Update()
    {
        if (mDelayLeft > 0f) { mDelayLeft -= ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime; return; }
        float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        mFactor += amountPerDelta * delta;
        bool finished = mFactor > 1f || mFactor < 0f || duration == 0f;
        mFactor = Mathf.Clamp01(mFactor);
        Sample(mFactor, finished);
        if (!finished) return;
        // The tween always stops at either end. NGUI's tweener can instead loop or ping-pong,
        // depending on its style.
        enabled = false;
        UITweener before = current;
        current = this;
        try { EventDelegate.Execute(onFinished); }
        finally { current = before; }
    }

    public void Sample(float factor, bool isFinished)
    {
        float v = Mathf.Clamp01(factor);
        // BounceIn and BounceOut fall through to linear here, and no animation curve is applied.
        // NGUI bounces for those methods and then maps the value through its curve.
        if (method == Method.EaseIn) v = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - v));
        else if (method == Method.EaseOut) v = Mathf.Sin(0.5f * Mathf.PI * v);
        else if (method == Method.EaseInOut) v = v - Mathf.Sin(v * 2f * Mathf.PI) / (2f * Mathf.PI);
        OnUpdate(v, isFinished);
    }

    protected abstract void OnUpdate(float factor, bool isFinished);

    public void SetOnFinished(EventDelegate.Callback del) { EventDelegate.Set(onFinished, del); }
    public void SetOnFinished(EventDelegate del) { onFinished.Clear(); onFinished.Add(del); }

    public void Play() { Play(true); }
    public void PlayForward() { Play(true); }
    public void PlayReverse() { Play(false); }

    public void Play(bool forward)
    {
        mAmountPerDelta = Math.Abs(amountPerDelta) * (forward ? 1f : -1f);
        mDelayLeft = delay;
        enabled = true;
    }


}

public class TweenPosition : UITweener
{
    public Vector3 from, to;
    public bool worldSpace;

    public Transform cachedTransform { get { return transform; } }
    public Vector3 value
    {
        get { return worldSpace ? transform.position : transform.localPosition; }
        set { if (worldSpace) transform.position = value; else transform.localPosition = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished) { value = from * (1f - factor) + to * factor; }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one, to = Vector3.one;

    public Transform cachedTransform { get { return transform; } }
    public Vector3 value { get { return transform.localScale; } set { transform.localScale = value; } }

    protected override void OnUpdate(float factor, bool isFinished) { value = from * (1f - factor) + to * factor; }
}

public class TweenAlpha : UITweener
{
    public float from = 1f, to = 1f;

    public float value
    {
        get { UIRect r = GetComponent<UIRect>(); return r != null ? r.alpha : 1f; }
        set { UIRect r = GetComponent<UIRect>(); if (r != null) r.alpha = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished) { value = Mathf.Lerp(from, to, factor); }
}
