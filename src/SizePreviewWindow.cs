/*
 * Sizes a preview window between a minimum width and that width plus _percentChangeWindow of it,
 * driven by a slider and two loupe buttons. Update sets the minimum once the hint image reports
 * its size, and the buttons move the slider by one step. A slider change handler disables each
 * loupe button at its end of the range.
 */
using UnityEngine;
using UnityEngine.UI;

public class SizePreviewWindow : MonoBehaviour
{
    private float _minWidth, _minHeight;
    public UISlider SliderChangeSize;
    public UIButton LoupeIncrease;
    public UIButton LoupeDecrease;
    public UIWidget btnClose;
    public UIWidget DownPart;
    public UIWidget WindowChange;
    public BackgroundHint hintImage;
    private bool _existPicture;

    private float sliderStep;
    [SerializeField] private float _percentChangeWindow = 0.3f;
    private bool _clickButton = false;
    
    
	void Awake () 
    {
        // One slider step as a fraction of the 0..1 range: 5 steps give 0.2.
        sliderStep = 1f/SliderChangeSize.numberOfSteps;
        _existPicture = false;
	}

    void Start()
    {
        SliderChangeSize.onChange.Add(new EventDelegate(_checkEnableButtonLoupe));
    }

	void Update () 
    {
        SliderChangeSize.foregroundWidget.UpdateAnchors();
        SliderChangeSize.ForceUpdate();

        // This runs once each time the hint reports a size, because the flag is cleared below.
        // With DownPart 600 wide, the window becomes 547 wide and that becomes the minimum width.
        if (hintImage.IsInitializedHintSize)
        {
            int indentWindow = 53;
            WindowChange.aspectRatio = (float)hintImage.Width/hintImage.Height;
            WindowChange.width = DownPart.width - indentWindow;
            _minWidth = WindowChange.width;
            hintImage.IsInitializedHintSize = false;
            btnClose.UpdateAnchors();
        }

    }

    public void TextureSet()
    {
        if (!_existPicture)
        {
            WindowChange.mainTexture = hintImage.GetTexture();
            _existPicture = true;
        }
    }

    public void ChangeSize()
    {
        // The resize is skipped while a loupe button is assigning the slider value; the button
        // then calls this method once itself.
        if (!_clickButton)
        {
            // The growth is a share of the minimum width, so the width follows the slider. With
            // _minWidth=500, value=1 and 30%, the new width is 650.
            float newWidth = _minWidth + _percentChangeWindow * _minWidth * SliderChangeSize.value;
            WindowChange.width = (int)newWidth;
            btnClose.UpdateAnchors();
        }
    }

    public void IncreaseSizeWindow()
    {
        _clickButton = true;
        SliderChangeSize.value += sliderStep;
        _clickButton = false;
        ChangeSize();
    }

    public void DecreaseSizeWindow()
    {
        _clickButton = true;
        SliderChangeSize.value -= sliderStep;
        _clickButton = false;
        ChangeSize();
    }

    void _checkEnableButtonLoupe()
    {

        // These are exact comparisons against the slider's ends, so a button is disabled only when
        // the value reaches 0 or 1.
        if (SliderChangeSize.value == 0)
        {
            LoupeDecrease.enabled = false;
            LoupeDecrease.SetState(UIButtonColor.State.Disabled, true);
        }
        else
        {
            LoupeDecrease.enabled = true;
            LoupeDecrease.SetState(UIButtonColor.State.Normal, true);
        }
        if (SliderChangeSize.value == 1)
        {
            LoupeIncrease.enabled = false;
            LoupeIncrease.SetState(UIButtonColor.State.Disabled, true);
        }
        else
        {
            LoupeIncrease.enabled = true;
            LoupeIncrease.SetState(UIButtonColor.State.Normal, true);
        }
    }

}
