/*
 * Builds a dialog's label and buttons at run time and routes the button clicks by dialog type. A
 * purchase goes to the UI manager with the item's product id, a restart confirmation closes and
 * starts a new game, and the quit dialog loads the previous scene. Close hands the back key its
 * earlier state and then destroys the dialog object. HideDialog and NoButtonClicked take the same
 * paths when called by message name.
 */
using DLC;
using UnityEngine;

namespace DialogBox
{
    /// <summary>
    /// One dialog: a message with Yes and No buttons (OK alone for an info box). Its buttons lead
    /// back into the UI manager, the puzzle and the back-button states.
    /// </summary>
    public class DialogBoxBehaviour : MonoBehaviour
    {
        public DialogBoxType Type;
        public TradingITemInterface Item;
        public UILabel Message;
        public UIButton YesButton;
        public UIButton NoButton;

        public void Setup(DialogBoxType type, string message, TradingITemInterface item)
        {
            Type = type;
            Item = item;
            Message = NGUITools.AddChild<UILabel>(gameObject);
            Message.text = message;
            // INFO and UNSUBSCRIBE get a single OK button and leave NoButton null; every other
            // type gets both Yes and No.
            YesButton = AddButton(type == DialogBoxType.INFO || type == DialogBoxType.UNSUBSCRIBE ? "OK" : "Yes", OnYesButtonClick);
            if (type != DialogBoxType.INFO && type != DialogBoxType.UNSUBSCRIBE)
            {
                NoButton = AddButton("No", OnNoButtonClick);
            }
        }

        private UIButton AddButton(string label, EventDelegate.Callback callback)
        {
            UIButton button = NGUITools.AddChild<UIButton>(gameObject);
            button.name = label;
            button.gameObject.AddComponent<BoxCollider>();
            NGUITools.AddChild<UILabel>(button.gameObject).text = label;
            EventDelegate.Add(button.onClick, callback);
            return button;
        }

        public void OnYesButtonClick()
        {
            switch (Type)
            {
                case DialogBoxType.PURCHASE:
                    // The generator creates PURCHASE dialogs only with a non-null item, which this
                    // call needs for the product id and subscription flag.
                    UIManager.Instance.PurchaseConfirmed(Item.getProductId(), Item.isForSubscription());
                    Close();
                    break;
                case DialogBoxType.YES_NO:
                    Close();
                    // Closing first restores the back key state before the new game starts.
                    UIManager.Instance.StartGame(true);
                    break;
                case DialogBoxType.QUIT:
                    // The dialog stays up until the menu level replaces the puzzle level.
                    YesButton.isEnabled = false;
                    // QUIT is not one of the single-button types, so it has a No button and both
                    // buttons can be disabled while the coroutine runs.
                    NoButton.isEnabled = false;
                    StartCoroutine(GoHomeHelper.LoadPreviousScene());
                    break;
                default:
                    Close();
                    break;
            }
        }

        public void OnNoButtonClick()
        {
            if (Type == DialogBoxType.PURCHASE && UIManager.Instance != null)
            {
                UIManager.Instance.PurchaseCancelled();
            }
            Close();
        }

        /// <summary>
        /// Removes the dialog and gives the back key its state from before the dialog.
        /// </summary>
        public void Close()
        {
            // The quit dialog always sets OPEN_QUIT_DIALOG again. Any other dialog restores
            // ReserveState only while the state still reads ClOSE_DIALOGBOX, so a state set
            // elsewhere in the meantime is kept.
            if (Type == DialogBoxType.QUIT)
            {
                BackButtonHelper.CurrentState = BackButtonHelper.BACK_BUTTON_STATE.OPEN_QUIT_DIALOG;
            }
            else if (BackButtonHelper.CurrentState == BackButtonHelper.BACK_BUTTON_STATE.ClOSE_DIALOGBOX)
            {
                BackButtonHelper.CurrentState = BackButtonHelper.ReserveState;
            }
            Destroy(gameObject);
        }

        void HideDialog()
        {
            Close();
        }

        void NoButtonClicked()
        {
            OnNoButtonClick();
        }
    }
}
