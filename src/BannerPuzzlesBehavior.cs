using DLC;
using UnityEngine;

/// <summary>
/// The banner that offers the puzzles subscription. It shows when asked, or on the menu's start
/// after a game when needShow was set on the way back.
/// </summary>
public class BannerPuzzlesBehavior : MonoBehaviour
{
    public static bool needShow;

    void Start()
    {
        SetVisible(false);
        if (needShow)
        {
            needShow = false;
            ShowSubscribePuzzleBanner();
        }
    }

    public void ShowSubscribePuzzleBanner()
    {
        SetVisible(!SubscriptionItem.IsPurchasedActive);
    }

    public void HideBanner()
    {
        SetVisible(false);
    }

    void OnClick()
    {
        HideBanner();
        if (UIManager.Instance != null)
        {
            UIManager.Instance.PucrhaseRequiredForUnityIap();
        }
    }

    void SetVisible(bool visible)
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null)
        {
            widget.alpha = visible ? 1f : 0f;
        }
        Collider collider = GetComponent<Collider>();
        if (collider != null)
        {
            collider.enabled = visible;
        }
    }
}
