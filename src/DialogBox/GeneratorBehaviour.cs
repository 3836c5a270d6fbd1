/*
 * Every creator goes through Create. Create parents the new dialog under the UI manager, or under
 * the puzzle when there is no UI manager, on its own panel at depth 100. It then sets the dialog
 * up and switches the back key state. Non-quit dialogs are remembered as the one
 * DestroyPurchaseBox closes, so a newer dialog replaces an older one there. The purchase creators
 * return null and create nothing for a null item.
 */
using DLC;
using UnityEngine;

namespace DialogBox
{
    /// <summary>
    /// Creates the game's dialogs: the purchase box (for a subscription or a trading item, or the
    /// restart confirmation without one), the info box, the unsubscribe and the quit dialogs. A
    /// dialog lives under the UI manager, so its broadcasts reach it.
    /// </summary>
    public static class GeneratorBehaviour
    {
        // The dialog the back key closes: the last one opened but the quit dialog.
        private static DialogBoxBehaviour closableBox;

        public static DialogBoxBehaviour CreatePurchaseBox()
        {
            // The restart confirmation uses YES_NO with no item, so its Yes button starts a new
            // game rather than a purchase.
            return Create(DialogBoxType.YES_NO, "Start a new game? Your progress on this picture will be lost.", null);
        }

        public static DialogBoxBehaviour CreatePurchaseBox(SubscriptionItem item)
        {
            if (item == null)
            {
                return null;
            }
            return Create(DialogBoxType.PURCHASE, item.getDescription() + " for only " + item.getLocalizedCost() + " !", item);
        }

        public static DialogBoxBehaviour CreatePurchaseBox(TradingItem item)
        {
            if (item == null)
            {
                return null;
            }
            // A null or empty description picks the shorter text, which has no parenthesised part
            // between the name and the cost.
            string text = string.IsNullOrEmpty(item.getDescription())
                ? string.Format("You are going to buy {0} for {1}", item.getName(), item.getLocalizedCost())
                : string.Format("You are going to buy {0} ({1}) for {2}", item.getName(), item.getDescription(), item.getLocalizedCost());
            return Create(DialogBoxType.PURCHASE, text, item);
        }

        public static DialogBoxBehaviour CreateInfoDialogBox(string message)
        {
            return Create(DialogBoxType.INFO, message, null);
        }

        public static DialogBoxBehaviour CreateUnsubscribeDialog()
        {
            return Create(DialogBoxType.UNSUBSCRIBE, "You can cancel the subscription in your store account settings.", null);
        }

        public static DialogBoxBehaviour CreateQuitDialog()
        {
            return Create(DialogBoxType.QUIT, "Leave the puzzle? Your progress is saved.", null);
        }

        public static void DestroyPurchaseBox()
        {
            if (closableBox != null)
            {
                closableBox.Close();
            }
            // Cleared even when the box is already gone, so a second call does nothing.
            closableBox = null;
        }

        private static DialogBoxBehaviour Create(DialogBoxType type, string message, TradingITemInterface item)
        {
            GameObject parent = UIManager.Instance != null ? UIManager.Instance.gameObject
                : Puzzle.Instance != null ? Puzzle.Instance.gameObject : null;
            GameObject box = NGUITools.AddChild(parent);
            // The object is named after the type, for example "DialogBox QUIT".
            box.name = "DialogBox " + type;
            box.AddComponent<UIPanel>().depth = 100;
            DialogBoxBehaviour dialog = box.AddComponent<DialogBoxBehaviour>();
            dialog.Setup(type, message, item);
            if (type != DialogBoxType.QUIT)
            {
                closableBox = dialog;
            }
            // Quit dialogs set CLOSE_QUIT_DIALOG and all others set ClOSE_DIALOGBOX. The dialog's
            // Close checks for ClOSE_DIALOGBOX before it restores ReserveState.
            BackButtonHelper.SetCurrentState(type == DialogBoxType.QUIT
                ? BackButtonHelper.BACK_BUTTON_STATE.CLOSE_QUIT_DIALOG
                : BackButtonHelper.BACK_BUTTON_STATE.ClOSE_DIALOGBOX);
            return dialog;
        }
    }
}
