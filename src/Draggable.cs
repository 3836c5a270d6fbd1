/*
 * Drag handler for puzzle pieces, built on UIDragDropItem. It turns pointer drags into calls on
 * the linked PuzzlePiece (pickUpAt, moveTo, releaseAt) and blocks dragging while disabled. Press,
 * drag start, drag-drop start, drag and release follow in that order. _picked is set at drag-drop
 * start and cleared at release, and the BoxColliderHider added in Start reads it through IsPicked.
 * Collider size depends on whether the piece sits in the scroller, which PuttedToScroller sets.
 */
using UnityEngine;

/// <summary>
/// Updated version Draggable class
/// </summary>
[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(UIButtonColor))]
[RequireComponent(typeof(UIDragScrollView))]
public class Draggable : UIDragDropItem
{
    /// <summary>
    /// Shared by every instance; each Start appends its own widget, so the array grows with every
    /// piece started.
    /// </summary>
    private static UIWidget[] siblings = new UIWidget[0];

    public PuzzleStack puzzleStack;
    public PuzzlePiece puzzlePiece;

    public Vector3 offset;
    private Vector3 originalPosition;

    private BoxCollider _collider;
    private UIWidget _widjet;
    private UIButtonColor _button;

    //Needed to avoid click & stack/piece moved
    private UIDragDropItem dragPiece;
    private BoxColliderHider colliderHider;

    private bool _picked = false;
    private float _dragTreshold = 0.15f;
    private bool _dragged = false;
    private Vector3 _dragStart;

    public bool _disabled = false;

    private const float zMin = -1f;
    private const float zMax = -0.5f;


    private Vector3 curPosition;
    private Vector3 pointerPosition;
    private Transform oldParent;

    private Vector3 tempPointerPosition = Vector3.one;

    private bool isColliderInit = false;
    private float colliderInvokeTime = 0.01f;


    private UIDragDropItem.Restriction delayedRestriction;

    #region Methods
    public bool isDisabled
    {
        get
        {
            return _disabled;
        }
    }

    public void Init(PuzzlePiece puzzlePiece)
    {
        this.puzzlePiece = puzzlePiece;
    }

    #region Monobehavior Callbacks
    protected override void Awake()
    {
        _collider = gameObject.GetComponent<BoxCollider>();
        _widjet = gameObject.GetComponent<UIWidget>();

        base.Awake();
    }

    protected override void Start()
    {
        base.Start();

        _button = gameObject.GetComponent<UIButtonColor>();
        _button.tweenTarget = gameObject;
        _button.duration = 0;
        _button.defaultColor = Color.white;

        dragPiece = gameObject.GetComponent<UIDragDropItem>();
        // Pieces start limited to vertical drags; UpdateDraggableRestrictions can change this
        // later.
        dragPiece.restriction = Restriction.Vertical;
        dragPiece.interactable = true;

        siblings = ArrayWizard.Add(siblings, _widjet);
        colliderHider = gameObject.AddComponent<BoxColliderHider>();
    }
    #endregion
    #region Drag methods
    /// <summary>
    /// Performs actual move operations for draggable item.
    /// </summary>
    /// <param name="pointerPosition">Pointer position in world space.</param>
    public void dragTo(ref Vector3 pointerPosition)
    {
        curPosition = pointerPosition + offset;
        mTrans.position = curPosition;

        if (!puzzlePiece.moved)
        {
            // Marks the piece moved once it is more than 0.1 world units from where the drag
            // began; the flag is reset to false at each drag-drop start.
            if ((curPosition - originalPosition).magnitude > 0.1f)
            {
                puzzlePiece.moved = true;
            }
        }
    }

    protected override void OnPress(bool isPressed)
    {
        if (Puzzle.Instance.IsGameFinished)
        {
            return;
        }

        // A disabled piece that is not rotating gives only visual feedback. Pressing darkens its
        // whole group, and releasing reverses the tween on pieces that show any darkness.
        // base.OnPress is never reached, so no drag starts.
        if (_disabled && !puzzlePiece.pieceRotation.IsRotating)
        {
            if (isPressed)
            {
                foreach (var _piece in puzzlePiece.getGroup().getMemberPieces())
                {
                    _piece.PlayDarknessTween(AnimationOrTween.Direction.Forward);
                }
            }
            else
            {
                foreach (var _piece in puzzlePiece.getGroup().getMemberPieces())
                {
                    if (_piece.GetDarknessTweenFactor > 0)
                    {
                        _piece.PlayDarknessTween(AnimationOrTween.Direction.Reverse);
                    } 
                }
            }
            return;
        }
        base.OnPress(isPressed);
    }


   protected override void OnDrag(Vector2 delta)
    {

        if (!this.interactable)
        {
            return;
        }

        if (!mDragging || !enabled || mTouch != UICamera.currentTouch)
        {
            return;
        }

        // The move is handed to puzzlePiece.moveTo instead of being applied to this transform
        // here.
        if (!_disabled && _picked)
        {
            pointerPosition = getPointerPosition();
            puzzlePiece.moveTo(ref pointerPosition);
        }
    }

    protected override void OnDragStart()
    {
        if (!this.interactable)
        {
            return;
        }

        if (!enabled || mTouch != UICamera.currentTouch)
        {
            return;
        }

        // If the drag operation is constrained by a direction, ignore this event
        if (restriction != Restriction.None)
        {
            // For Vertical, a total delta of (10, 4) ignores the drag, since 10 * 0.5 = 5 exceeds
            // 4. For Horizontal, (3, 10) is ignored, since 3 is below 5. PressAndHold never starts
            // a drag from here.
            if (restriction == Restriction.Horizontal)
            {
                Vector2 totalDelta = mTouch.totalDelta;
                if (Mathf.Abs(totalDelta.x) < Mathf.Abs(totalDelta.y * 0.5f)) return;
            }
            else if (restriction == Restriction.Vertical)
            {
                Vector2 totalDelta = mTouch.totalDelta;
                if (Mathf.Abs(totalDelta.x * 0.5f) > Mathf.Abs(totalDelta.y)) return;
            }
            else if (restriction == Restriction.PressAndHold)
            {
                return;
            }
        }

        StartDragging();
    }

    protected override void OnDragDropStart()
    {
        if (_disabled)
        {
            return;
        }

        base.OnDragDropStart();

        // The start position is recorded before pickUpAt so that dragTo can measure the 0.1
        // threshold from it.
        originalPosition = mTrans.position;
        puzzlePiece.pickUpAt(getPointerPosition());
        puzzlePiece.moved = false;
        _picked = true;
    }

    protected override void OnDragDropRelease(GameObject surface)
    {
        // Captured before the base release, which may reparent the item. Afterwards mParent tells
        // releaseAt whether the drop landed in the scroller container.
        oldParent = mParent;

        base.OnDragDropRelease(surface);

        puzzlePiece.releaseAt(getPointerPosition(), (mParent == Puzzle.Instance.containerScroller));
        UpdateScrollView();

        _dragged = false;
        _picked = false;
        // Clears press and touch state so the next touch begins a fresh interaction.
        mPressed = false;
        mTouch = null;
    }

    public void UpdateScrollView()
    {
        if (mDragScrollView != null)
        {
            mDragScrollView.scrollView = GetComponentInParent<UIScrollView>();
        }
    }

    #endregion
    #region Private methods

    private Vector3 getPointerPosition()
    {
        tempPointerPosition.x = Input.mousePosition.x;
        tempPointerPosition.y = Input.mousePosition.y;
        // Only x and y are overwritten, so z keeps the value from the previous conversion (1 on
        // the first call) and serves as the camera distance.
        tempPointerPosition = ServiceLocator.sharedInstance.mainCamera.ScreenToWorldPoint(tempPointerPosition);
        return tempPointerPosition;
    }
    #endregion

    public void PuttedToScroller(bool isOnScroller)
    {
        // On the scroller the widget stops auto-sizing its collider, which is set instead to a
        // square the width of a grid cell.
        _widjet.autoResizeBoxCollider = !isOnScroller;
        if (isOnScroller)
        {
            Invoke("ResizeColliderToScrollerSize", colliderInvokeTime);
        }
        else
        {
            Invoke("ResizeCollider", colliderInvokeTime);
        }

        // Only the first call waits 0.01 seconds; later calls pass zero delay to Invoke.
        if (!isColliderInit)
        {
            isColliderInit = true;
            colliderInvokeTime = 0;
        }


        
    }

    private void ResizeColliderToScrollerSize()
    {
        _collider.size = Vector2.one * Puzzle.Instance.scrollerGrid.cellWidth;
    }

    private void ResizeCollider()
    {
        _widjet.ResizeCollider();
    }
    #region Drag state
    public void disableDrag()
    {
        _disabled = true;
    }

    public void enableDrag()
    {
        _disabled = false;
    }

    public bool IsPicked()
    {
        return _picked;
    }



    #endregion

    public void UpdateDraggableRestrictions(UIDragDropItem.Restriction restriction)
    {
        // Before Start has run, dragPiece is still null, so the restriction is stored and
        // DelayedUpdate applies it 0.01 seconds later.
        if (dragPiece != null)
        {
            dragPiece.restriction = restriction;
        }
        else
        {
            delayedRestriction = restriction;
            Invoke("DelayedUpdate", 0.01f);
        }
    }

    void DelayedUpdate()
    {
        dragPiece.restriction = delayedRestriction;
    }

    public void Dispose()
    {
        // Unity's overloaded null check skips CancelInvoke once the component has been destroyed.
        if (this != null)
        {
            CancelInvoke("DelayedUpdate");
        }
    }

    #endregion
}
