/*
 * Drives the preview toggle button: on press it asks the preview page helper to build and toggle
 * the preview page behind a loading screen, swaps between "show" and "close" sprite pairs, and can
 * move the button and later restore its starting local position.
 */
using UnityEngine;

public class PreviewButtonBehavior : MonoBehaviour
{
    [SerializeField]
	private Sprite[] ShowPreviewSprites;

    [SerializeField]
	private Sprite[] ClosePreviewSprites;

    UIButton button;

	Vector3 _initPosition;

	/// <summary>
	/// The position is cached at start, so ChangePosition(false, ...) restores the scene's original
	/// placement.
	/// </summary>
	void Start()
	{
		_initPosition = transform.localPosition;
        button = GetComponent<UIButton>();
	}

    public void OnpreviewButton()
    {
        if (UIManager.Instance.previewPageHelper != null && DLC.Content.GetActivePictureSet().Size > 0)
        {
            LoadingScreen.Instance.ShowLoadingScreenImmediately();
            // Reads needShowPreviewPage before ShowOrHidePreviewWindow inverts it, so opening the
            // preview shows the close sprites.
            changeButtonSprites(UIManager.Instance.previewPageHelper.needShowPreviewPage);
            UIManager.Instance.previewPageHelper.CreatePreviewPage();
            UIManager.Instance.previewPageHelper.ShowOrHidePreviewWindow();
            LoadingScreen.Instance.DisableLoadingScreen();
        }
    }

    public void Active(bool needEnabled)
    {
        gameObject.SetActive(needEnabled);
    }

    public void changeButtonSprites(bool needShowCloseSprite)
    {
        // Each array needs at least two sprites: index 0 is normal, index 1 pressed.
        button.normalSprite2D = needShowCloseSprite ? ClosePreviewSprites[0] : ShowPreviewSprites[0];
        button.pressedSprite2D = needShowCloseSprite ? ClosePreviewSprites[1] : ShowPreviewSprites[1];
    }

    public void ChangePosition(bool isNeedChange, Vector3 position)
	{
		if(isNeedChange)
			transform.localPosition = position;
		else
			transform.localPosition = _initPosition;
	}
}
