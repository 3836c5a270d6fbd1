/*
 * Toggles a preview widget between visible and hidden by setting its alpha, and keeps a UIToggle
 * in step with that state. Showing the preview also asks SizePrevWin to set its texture.
 */
using UnityEngine;

public class ShowPreview : MonoBehaviour
{
    private UIWidget _widjet;
    private bool _activeMenu = true;
    public SizePreviewWindow SizePrevWin;
    public UIToggle toggler;
    
    /// <summary>
    /// This lazy getter fetches the UIWidget on first use if Awake has not cached it.
    /// </summary>
    private UIWidget widjet
    {
        get
        {
            if (_widjet == null)
            {
                _widjet = GetComponent<UIWidget>();
            }
            return _widjet;
        }
        set { _widjet = value; }
    }

    void Awake()
    {
        if (_widjet == null)
        {
            _widjet = GetComponent<UIWidget>();
        }
        toggler.value = _activeMenu;
    }

    void _show()
    {
        widjet.alpha = 1;
    }
    void _close()
    {
        widjet.alpha = 0;
    }

    public void ChangeStatePreview()
    {
         
        if (_activeMenu)
        {
            _close();
        }
        else
        {
            _show();
            SizePrevWin.TextureSet();
        }
        _activeMenu = !_activeMenu;
        toggler.value = _activeMenu;
    }

    public void CloseButtonPreview()
    {
        // Only the toggle changes here; _activeMenu and the widget's alpha stay as they are.
        toggler.value = false;
    }
}
