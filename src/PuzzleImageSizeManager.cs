/*
 * Shrinks this widget's height by RectTransformChanger's ad fraction while ads show, and restores
 * the starting height once they no longer show.
 */
using UnityEngine;

public class PuzzleImageSizeManager : MonoBehaviour
{
    private UIWidget _widget;
    private int _height;
    private bool isSizeChangeAfterPurchase = false;
	void Start () {
        _widget = GetComponent<UIWidget>();
	    _height = _widget.height;
	    ChangeSize();
	}

    private void ChangeSize()
    {
        if (RectTransformChanger.Instance.IsAds)
        {
            // Example: a height of 800 and a fraction of 0.25 give 800 - 200 = 600, truncated to
            // an int.
            _widget.height = (int)(_widget.height - (_widget.height * RectTransformChanger.Instance.bottomPositionWithAds));
        }
        else
        {
            _widget.height = _height;
        }

    }
	
	private void Update () {
        // Runs ChangeSize on the first frame without ads; after that the flag stops further
        // checks.
        if (!isSizeChangeAfterPurchase && !RectTransformChanger.Instance.IsAds)
	    {
            ChangeSize();
            isSizeChangeAfterPurchase = true;
	    }
	    
	}
}
