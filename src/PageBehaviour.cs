/*
 * Holds a page's code string and lazily creates one PreviewPageHelper, which it destroys when the
 * component is destroyed.
 */
using UnityEngine;

public class PageBehaviour : MonoBehaviour {

    public string code;
	public PreviewPageHelper previewPageHelper;

    public void SetPageInfo(string _code)
    {
        this.code = _code;
    }

    void OnDestroy()
    {
        if (previewPageHelper != null)
            previewPageHelper.DestroyPreviewPage();
    }
    
	public void createPreviewPage(bool isMyImagesActive)
	{
        // The null check means later calls keep the first isMyImagesActive value.
        if (previewPageHelper == null)
            previewPageHelper = new PreviewPageHelper(isMyImagesActive);
	}
	
}
