/*
 * Restore-purchases button. A click asks the purchase plugin to refresh items and hides the
 * settings window. Enabled instances listen on the static _StoreTransactionsRestorationComplete
 * action. A success report changes the label and disables the button; a failure changes nothing.
 */
using System;
using UnityEngine;

public class RestorePurchasesButtonBehaviour : MonoBehaviour
{
    private UILabel _text;
    private UIButton _button;

    private void Awake()
    {
        _button = GetComponent<UIButton>();
        _text = GetComponentInChildren<UILabel>();

    }

    void OnEnable()
    {
        // Subscribed only while enabled, so a disabled button receives no result.
        _StoreTransactionsRestorationComplete += StoreTransactionsRestorationComplete;

    }


    void OnDisable()
    {
        _StoreTransactionsRestorationComplete -= StoreTransactionsRestorationComplete;
    }

    public static Action<bool> _StoreTransactionsRestorationComplete = null;

    public void RestorePurchasesRequired()
    {

        UnityPluginsPurchase.Instance.RefreshItems();
        // DontRequireReceiver lets the broadcast pass when nothing under UIManager handles
        // SettingsHide.
        UIManager.Instance.BroadcastMessage("SettingsHide", SendMessageOptions.DontRequireReceiver);
    }


    private void RestoreIosTransactions()
    {
    }

    public void StoreTransactionsRestorationComplete(bool success)
    {
        if (success)
        {
            Debug.Log("\t RESTORE TRANSACTIONS COMPLETE");
            DisableFurtherRestoration();
        }
    }


    private void DisableFurtherRestoration()
    {
        disableRestoreButton();
    }

    private void disableRestoreButton()
    {
        _text.text = "Purchases restored successfully!";
        _button.enabled = false;

    }
}
