/*
 * Controls the button that collapses and expands the toolbar. It swaps its collapse and expand
 * sprites and sets up its slide tween half a second after start. When congratulations finish, it
 * disables the button and hides the optional disabled image.
 */
using UnityEngine;

public class ButtonToolbarStateSwitcherBehaviour : MonoBehaviour
{
    public Transform finishTweenPoint;
    public GameObject spriteCollapse;
    public GameObject spriteExpand;
    
    private UIButton disabledButton;
    
    [SerializeField]
    private UI2DSprite disabledImage;

    // Use this for initialization
    private void Start()
    {
        disabledButton = gameObject.GetComponent<UIButton>();
        // The tween's start point is read after the delay rather than here, so it reflects the
        // position at that moment.
        this.Invoke("UpdateTweenPosition", 0.5f);
        spriteCollapse.SetActive(true);
        spriteExpand.SetActive(false);
    }
    
    private void UpdateTweenPosition()
    {
        TweenPosition tween = this.GetComponent<TweenPosition>();
        tween.from = tween.cachedTransform.localPosition;
        // The tween always runs from the captured position to 323 units to its right.
        tween.to = tween.from + Vector3.right*323f;
    }
    
    private void CongratulationFinished()
    {
        disabledButton.enabled = false;
        if (disabledImage != null)
        {
            disabledImage.enabled = false;
        }
    }
    
    public void ChangeTolbarSwitcherSprite()
    {
        // Both sprites are flipped together, so starting from collapse shown and expand hidden
        // they stay opposite.
        spriteCollapse.SetActive(!spriteCollapse.activeSelf);
        spriteExpand.SetActive(!spriteExpand.activeSelf);
    }
}
