/*
 * On Start, anchors the page to its parent, waits 0.2 s, lays out the grid, table and scroll view,
 * and then hides the loading screen.
 */
using System;
using UnityEngine;
using System.Collections;


public class PreviewPageBehaviour : PageBehaviour
{
	[SerializeField]
	UILabel _descriptionText;
	[SerializeField]
	GameObject _descriptionBlock;
	[SerializeField] TexturesLoadedChecker texChecker;

    public UITable table;
    public UIGrid grid;
    [SerializeField] UIWidget _firstScrollWidget;

	public string Description {
		set
		{
			if(_descriptionBlock != null && _descriptionText != null)
			{
				_descriptionText.text = value;
				// A null or empty description hides the block; its anchors are refreshed only when
				// it is shown.
				_descriptionBlock.SetActive(!string.IsNullOrEmpty(value));
				
				if(!string.IsNullOrEmpty(value))
				{
					_descriptionText.UpdateAnchors();
					_descriptionBlock.GetComponent<UIWidget>().UpdateAnchors();
				}
			}
		}
	}

	IEnumerator Start()
	{
		if (ScreenSizeHelper.NeedChangeScreenSize ())
		{
			_firstScrollWidget.height = 15;
		}

		UIWidget widjet = GetComponent<UIWidget>();
		widjet.SetAnchor(widjet.cachedTransform.parent.gameObject, 0, 0, 0, 0);

        yield return new WaitForSeconds(0.2f);

        // The grid width is the page width minus 200, and cells are sized from the first child, so
        // the grid needs at least one child here.
        UIManager.PrepareGrid(grid, GetComponent<UIWidget>().width - 200, grid.transform.GetChild(0).GetComponent<UIWidget>().localSize, true);
        table.Reposition();
        GetComponentInChildren<UIScrollView>().ResetPosition();
		


		HideLoadingScreen ();
    }

	void HideLoadingScreen()
	{

		// This check runs only once, at the end of Start; if any texture is still loading, the
		// loading screen stays visible.
		if (texChecker.AllTexturesLoaded && LoadingScreen.isVisible)
			LoadingScreen.Instance.DisableLoadingScreen ();
	}

	void OnDestroy()
	{
		StopAllCoroutines ();
	}

	public void destroyPreviewPage()
	{
        UnityEngine.Object.DestroyImmediate(gameObject,true);
   
	}
}
