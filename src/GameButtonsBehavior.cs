using DLC;
using UnityEngine;

/// <summary>
/// The game buttons under the showcase: New game, Continue, the purchase button for a locked
/// picture and the rotation slider.
/// </summary>
public class GameButtonsBehavior : MonoBehaviour
{
    [SerializeField] private NewGameButtonBehavior newGameButton;
    [SerializeField] private NewGameButtonBehavior continueButton;
    [SerializeField] private GameObject purchaseButton;
    [SerializeField] private RotationSlider rotationSlider;

    private PictureStatusState lastStatus = PictureStatusState.DEFAULT;

    public RotationSlider RotationSlider
    {
        get { return rotationSlider; }
    }

    void Start()
    {
        if (rotationSlider != null)
        {
            rotationSlider.AddChangeListener(OnRotationChanged);
        }
    }

    public void UpdateGameButtonsStatus(PictureStatusState status)
    {
        lastStatus = status;
        bool locked = status == PictureStatusState.LOCKED;
        if (purchaseButton != null)
        {
            purchaseButton.SetActive(locked);
        }
        if (locked)
        {
            newGameButton.SetHiddenStatus();
            continueButton.SetHiddenStatus();
            return;
        }
        newGameButton.SetStatus(status, false);
        continueButton.SetStatus(status, true);
    }

    /// <summary>
    /// A started game was saved with the rotation it had: with another rotation it cannot be
    /// continued, only started anew.
    /// </summary>
    private void OnRotationChanged()
    {
        PictureStatusState status = lastStatus;
        UpdateGameButtonsStatus(status == PictureStatusState.STARTED && !rotationSlider.IsEqualWithSaved ? PictureStatusState.DEFAULT : status);
        lastStatus = status;
    }
}
