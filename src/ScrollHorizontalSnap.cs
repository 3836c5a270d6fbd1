/*
 * Tracks which child of a centered horizontal scroll view is on screen, as a 1-based
 * CurrentScreen, and reports changes to UIManager. Each frame it loads textures for the current
 * screen once a drag's momentum dies out, syncs CurrentScreen with the centered child, and shows
 * navigation arrows only while the user is touching or dragging. JumpToScreen loads textures and,
 * after half a second, snaps to a screen. Textures come from a TexturesManager that is built
 * lazily over the first child and disposed on destroy.
 */
using UnityEngine;
using System.Collections;
using System;

public class ScrollHorizontalSnap : MonoBehaviour
{
    [SerializeField]
    private UIGrid packagesGrid;

	public GameObject PositionListener;
	public bool isPositionEnded = true;
	public float SnapSpeed = 10;
	public int Screens = 1;
    public float InertiaCutoffMagnitude = 600;
	public int CurrentScreen = 1;
	public int StartingScreen = 1;
    private bool _lerp = false;

    private UIScrollView scrollView;
    private bool _reported = false;
	private bool isTouchDown = false;

	TexturesManager texturesManager;
	UICenterOnChild centerScroll;     
	const string PuzzleImagePrefabName = "PuzzleImagePrefab";

	private void Awake()
	{
		// This static press handler is removed in OnDestroy; without that, the event would keep
		// calling this destroyed object.
		UICamera.onPress += this.onPress;

		centerScroll = GetComponentInChildren<UICenterOnChild>();
		centerScroll.onCenter += OnScrollCenter;
		scrollView = GetComponent<UIScrollView>();
	}

	void onPress(GameObject go, bool isPressed)
	{
		Debug.Log ("PRESSED GAMEOBJECT NAME"+go.name);
		// A press counts as a touch on this scroller when the pressed object has this object's
		// name or a name containing PuzzleImagePrefab; any other press clears the flag.
		if (this.gameObject.name.Equals(go.name)||go.name.Contains(PuzzleImagePrefabName))
		{
			this.isTouchDown = isPressed;
		}
		else
		{
            this.isTouchDown = false;
		}
	}

	public void UpdateSnapinfo(int size)
	{
		Screens = size;

        UIManager.Instance.OnScrollerPositionChanged(Screens);
        // Screens is set to size and is also used as the target, so this jumps to the last screen.
        JumpToScreen(Screens);
    }

   

    void Start()
    {
       
        if (PuzzleDifficultySlider.isInitilize == true)
        {
            PositionChanged();
        }

        // If CurrentScreen was set above 1 before Start, the scroller jumps to that screen.
        if (CurrentScreen > 1)
        {
            JumpToScreen(CurrentScreen);
        }
    }

	void Update()
	{
        LoadTexturesOnStopScrolling();
        GetCurrentCenter();
        UpdateArrowsVisibility();
	}

    private void OnDestroy()
    {
        UICamera.onPress -= this.onPress;
        if (texturesManager != null)
            Destroy();

        if (UIManager.Instance != null && UIManager.Instance.arrowController != null)
        {
            ArrowController arrowController = UIManager.Instance.arrowController;
            arrowController.UpdateLeftArrowVisibility(false);
            arrowController.UpdateRightArrowVisibility(false);
        }
    }

    private void UpdateArrowsVisibility()
    {
        ArrowController arrowController = UIManager.Instance.arrowController;

        if (scrollView.isDragging || isTouchDown)
        {
            // Arrows depend on CurrentScreen against the grid's child count: the first screen
            // shows only the right arrow, the last shows only the left, and any other shows both.
            // With a single child, nothing changes here.
            int childCount = packagesGrid.GetChildList().Count;

            if (childCount > 1) //if packages more than 1 arrows will be visible
            {
                if (CurrentScreen == 1)
                {
                    arrowController.UpdateLeftArrowVisibility(false);
                    arrowController.UpdateRightArrowVisibility(true);
                }
                else if (CurrentScreen == childCount)
                {
                    arrowController.UpdateLeftArrowVisibility(true);
                    arrowController.UpdateRightArrowVisibility(false);
                }
                else
                {
                    arrowController.UpdateLeftArrowVisibility(true);
                    arrowController.UpdateRightArrowVisibility(true);
                }
            }


        }
        else
        {
            arrowController.UpdateLeftArrowVisibility(false);
            arrowController.UpdateRightArrowVisibility(false);
        }
    }

    public void ChangeCurrentScreen(int screen)
    {
        CurrentScreen = screen;
    }

	private void LoadTexturesOnStopScrolling()
	{
		try
		{
			// _lerp marks a drag with momentum; textures are then updated once, on the first frame
			// where momentum is zero and dragging has stopped.
			if (scrollView.currentMomentum.magnitude > 0.0f && scrollView.isDragging)
			{
				_lerp = true;
			}
			if (_lerp)
			{
				if (scrollView.currentMomentum.magnitude == 0 && !scrollView.isDragging)
				{
					_lerp = false;
					UpdateScrollerTextures(CurrentScreen);
				}
			}
		}
		catch {}
	}

	void Destroy()
	{
		StopAllCoroutines ();
		texturesManager.Dispose ();
		this.texturesManager = null;
	}

	private void OnScrollCenter(GameObject centerObj)
	{
	    if (centerObj != null)
	    {
	        UIManager.Instance.UpdateGamePanelState(centerObj);
	    }

	}

	public void GetCurrentCenter()
	{
	    // Sibling indices are 0-based and screens are 1-based, so the third child gives
	    // CurrentScreen 3; PositionChanged runs only when this value differs.
	    if (centerScroll.centeredObject != null &&
	        centerScroll.centeredObject.transform.GetSiblingIndex() + 1 != CurrentScreen)
	    {
	        CurrentScreen = centerScroll.centeredObject.transform.GetSiblingIndex() + 1;

	        PositionChanged();
	    }
	}

    public void PositionChanged()
    {
        // UIManager is notified only when a PositionListener is assigned, but _reported is set
        // either way.
        if (PositionListener != null)
        {
            UIManager.Instance.OnScrollerPositionChanged(CurrentScreen);
        }
        _reported = true;
    }

	public void UpdateScrollerTextures(int screen)
	{
		if (texturesManager == null) 
		{
			texturesManager = new TexturesManager (transform.GetChild(0).gameObject);
		}
		// A screen of 0 means the current screen.
		if (screen == 0)
		{
			screen = CurrentScreen;
		}
		texturesManager.UpdateTextures (screen);
	}

	public void UpdateTextureManager()
	{
		if (texturesManager == null) 
		{
			texturesManager = new TexturesManager (transform.GetChild(0).gameObject);
		}
		texturesManager.UpdateList ();
	}

	public void JumpToScreen(int screen, bool needPlayShowCaseAnimation = false)
	{
		UpdateScrollerTextures (screen);
		StartCoroutine(_showLastPicture(screen, needPlayShowCaseAnimation));
	}

    IEnumerator _showLastPicture(int screen, bool needPlayShowCaseAnimation = false)
    {
        // CurrentScreen changes only after this half-second delay, when Recenter runs.
        yield return new WaitForSeconds(0.5f);

        Recenter(screen, needPlayShowCaseAnimation);
    }

	private void Recenter(int screen, bool needPlayShowCaseAnimation = false)
	{
	    try
	    {
	        centerScroll.Recenter();

	        // The very high spring strength makes the jump near-instant. The old value is restored
	        // for normal scrolling.
	        // screen - 1 gives the child index. If the screen is out of range, CurrentScreen and
	        // the spring strength stay unchanged.
	        Transform target = transform.GetChild(0).GetChild(screen - 1);
	        var tempSpring = centerScroll.springStrength;
	        centerScroll.springStrength = 10000f;
	        centerScroll.CenterOn(target);
	        centerScroll.springStrength = tempSpring;

	        CurrentScreen = screen;
	        PositionChanged();
	    }
	    catch (Exception)
	    {
	    }
        
		// This runs even when recentering threw.
		UIManager.Instance.PlayShowCaceAnimation (needPlayShowCaseAnimation);


	}
}
