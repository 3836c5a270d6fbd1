/*
 * Moves this widget's bottom anchor up to leave room for ads, based on the scene and the screen.
 * Awake makes this component the shared Instance and Start applies the position. The static
 * ChangePosition reapplies it from elsewhere when an instance exists. changePosition acts only
 * when AdsButtonBehavior.isAdsEnabled: it chooses bottomPositionWithAds, records in IsAds whether
 * ads still show, and sets the anchor.
 */
using UnityEngine;

public class RectTransformChanger : MonoBehaviour
{

    private static RectTransformChanger _instance = null;
    public static RectTransformChanger Instance { get { return _instance; } }
    [HideInInspector]
	public float bottomPositionWithAds;
	private UIWidget _widget;
    private RectTransform _rectTransform;
    [HideInInspector]
    public bool IsAds;
	void Awake ()
	{
        // The component that wakes last becomes Instance.
        _instance = this;
		_widget = gameObject.GetComponent<UIWidget>();
        _rectTransform = gameObject.GetComponent<RectTransform>();
	}
	
	void Start(){
        changePosition();
	}

    public static void ChangePosition()
    {
        if (_instance != null)
        {
            _instance.changePosition();
        }
    }

    public void changePosition()
    {
        if (AdsButtonBehavior.isAdsEnabled)
        {
            ChangeBottomPositionWithADS();
            IsAds = (!AdsDestroyer.isNoAdsPurchased());
            // With no-ads bought, the offset is 0 in the menu scene and 0.14 in other scenes;
            // otherwise it is the ad fraction.
            changeOffsetMin(AdsDestroyer.isNoAdsPurchased() ? (Application.loadedLevel == (int)GlobalConst.SceneName.StartScene ? 0 : 0.14f) : bottomPositionWithAds);
        }
    }

    private void ChangeBottomPositionWithADS()
    {
        // ScreenSizeHelper selects one of two sets of fractions. In scenes other than the start
        // and level scenes, the previous value is kept; it starts at 0.
        if (ScreenSizeHelper.NeedChangeScreenSize())
        {
            if (Application.loadedLevel == (int)GlobalConst.SceneName.StartScene)
            {
                bottomPositionWithAds = 0.1401875f;
            }
            else if (Application.loadedLevel == (int)GlobalConst.SceneName.LevelScene)
            {
                bottomPositionWithAds = .2854167f;
            }
            
            
        }
        else
        {
            if (Application.loadedLevel == (int)GlobalConst.SceneName.StartScene)
            {
                bottomPositionWithAds = 0.1482292f;
            }
            else if (Application.loadedLevel == (int)GlobalConst.SceneName.LevelScene)
            {
                bottomPositionWithAds = 0.2734375f;
            }
            
        }
        
       
    }

    private void changeOffsetMin(float position)
    {
        
        // Without a widget there is nothing to move.
        if (_widget != null)
        {
            // Places the bottom edge at this fraction of the anchor target's height with no pixel
            // offset, so 0 keeps it on the target's bottom.
            _widget.bottomAnchor.Set(position, 0);
            _widget.ResetAndUpdateAnchors();
        }
    }
    
}
