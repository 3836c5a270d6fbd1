/*
 * Drives a puzzle button that serves as either the new-game or the continue button. SetStatus maps
 * the picture's progress to one of three states, then shows or hides the button, moves it between
 * two layouts and picks its sprites. Start records the original layout, and MoveToMiddle copies
 * the layout of a serialized reference RectTransform. Click sends the player to a purchase prompt,
 * a confirmation dialog or the game start.
 */
using UnityEngine;
using UnityEngine.UI;
using DLC;

public class NewGameButtonBehavior : MonoBehaviour
{

    /// <summary>
    /// Plain copy of the RectTransform values needed to restore a layout later.
    /// </summary>
    public class RectTransformStorage
    {
        public Vector2 pivot;
        public Vector2 anchorMax;
        public Vector2 anchorMin;
        public Vector2 offsetMin;
        public Vector2 offsetMax;
    }

    /// <summary>
    /// The three state values double as indexes into the sprite arrays, so those arrays need at
    /// least three entries.
    /// </summary>
    private const int NotStartedState = 0;
    private const int StartedState = 1;
    private const int CompletedState = 2;

    public Image inactiveImage;
    public Image activeImage;

    private int statusState;

    [SerializeField]
    private RectTransform mRectTransform;

    private RectTransformStorage StartRect;

    public Sprite[] inactiveSprites = new Sprite[3];

    public Sprite[] activeSprites = new Sprite[3];

    public void Click(bool needStartNewGame)
    {
        var package = Content.GetActivePictureSet();
        var picture = package.GetAvailablePicture(GameState.GetIndex());
        // A paid package blocks a picture that is not free before anything else is checked.
        if (package.CouldBePurchased && !picture.IsFree)
        {
            UIManager.Instance.PurchaseRequired();
        }
        else if (needStartNewGame && this.statusState != NotStartedState)
        {
            // Starting anew over existing progress asks for confirmation first; otherwise the game
            // starts or continues directly.
            PackageSelectorBuilder.instance.uiManager.CreateDialogBox();
        }
        else
        {
            startGame(needStartNewGame);
        }
    }

    void Start()
    {
        StoreStartPosition();
    }

    void startGame(bool needStartNewGame)
    {
        PackageSelectorBuilder.instance.uiManager.StartGame(needStartNewGame);
    }

    public void SetHiddenStatus()
    {
        gameObject.SetActive(false);
    }

    public void SetStatus(PictureStatusState status, bool isButtonContinue)
    {
        // Any status other than STARTED or COMPLETED counts as not started.
        int img = NotStartedState;
        if (status == PictureStatusState.STARTED)
        {
            img = StartedState;
        }
        else if (status == PictureStatusState.COMPLETED)
        {
            img = CompletedState;
        }
        statusState = img;
        if (isButtonContinue)
            DisableOrEnableContinueButton(img);
        else
            DisableOrEnableNewGameButton();
    }

    void DisableOrEnableContinueButton(int img)
    {
        // The continue button is hidden when not started, centred when completed, and at its
        // original place while in progress. Here statusState equals img, because SetStatus sets it
        // just before the call.
        switch (statusState)
        {
            case NotStartedState:
                {
                    this.gameObject.SetActive(false);
                    break;
                }
            case CompletedState:
                {
                    MoveToMiddle();
                    gameObject.SetActive(true);
                    inactiveImage.sprite = inactiveSprites[img];
                    activeImage.sprite = activeSprites[img];
                    break;
                }

            default:
                {
                    MoveToStart();
                    gameObject.SetActive(true);
                    inactiveImage.sprite = inactiveSprites[img];
                    activeImage.sprite = activeSprites[img];
                    break;
                }
        }
    }

    void DisableOrEnableNewGameButton()
    {
        // The new-game button is hidden once completed, centred when not started, and at its
        // original place while in progress.
        switch (statusState)
        {
            case CompletedState:
                {
                    this.gameObject.SetActive(false);
                    break;
                }
            case NotStartedState:
                {
                    this.gameObject.SetActive(true);
                    MoveToMiddle();
                    break;
                }
            default:
                {
                    MoveToStart();
                    this.gameObject.SetActive(true);
                    break;
                }
        }
    }

    void MoveToMiddle()
    {
        // mRectTransform must be assigned in the inspector; its anchors, pivot and offsets replace
        // this button's own.
        RectTransform rect = this.gameObject.GetComponent<RectTransform>();
        rect.offsetMin = mRectTransform.offsetMin;
        rect.offsetMax = mRectTransform.offsetMax;
        rect.pivot = mRectTransform.pivot;
        rect.anchorMin = mRectTransform.anchorMin;
        rect.anchorMax = mRectTransform.anchorMax;
    }

    void MoveToStart()
    {
        RectTransform rect = this.gameObject.GetComponent<RectTransform>();
        // StartRect is filled in Start, so Start must run before SetStatus is called.
        rect.offsetMin = StartRect.offsetMin;
        rect.offsetMax = StartRect.offsetMax;
        rect.pivot = StartRect.pivot;
        rect.anchorMin = StartRect.anchorMin;
        rect.anchorMax = StartRect.anchorMax;
    }

    void StoreStartPosition()
    {
        RectTransform rect = this.GetComponent<RectTransform>();
        StartRect = new RectTransformStorage();
        StartRect.anchorMin = rect.anchorMin;
        StartRect.anchorMax = rect.anchorMax;
        StartRect.pivot = rect.pivot;
        StartRect.offsetMin = rect.offsetMin;
        StartRect.offsetMax = rect.offsetMax;
    }
}
