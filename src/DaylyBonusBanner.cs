/*
 * Decides the banner's visibility by comparing today's date string with the one kept in settings.
 * When a displayable set has the daily bonus and the two strings differ, the banner shows and
 * today's date is saved, so any later call that day hides it.
 */
using System.Linq;
using DLC;
using UnityEngine;

/// <summary>
/// Announces the daily bonus pack, once a day, while a displayable set carries the daily bonus.
/// </summary>
public class DaylyBonusBanner : MonoBehaviour
{
    public void ShowBonusBanner()
    {
        string today = DateHelper.GetCurrentDateAsString(DateHelper.format);
        bool hasBonus = Content.Regular.Values.Any(set => set.DailyBonus && set.ShouldBeDisplayed);
        bool shownToday = SettingsManager.GetString(SettingsManager.DAYLY_BONUS_DATE_STORAGE) == today;
        SetVisible(hasBonus && !shownToday);
        if (hasBonus && !shownToday)
        {
            SettingsManager.SetString(SettingsManager.DAYLY_BONUS_DATE_STORAGE, today);
        }
    }

    public void HideBonusBanner()
    {
        SetVisible(false);
    }

    void OnClick()
    {
        HideBonusBanner();
    }

    void SetVisible(bool visible)
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null)
        {
            widget.alpha = visible ? 1f : 0f;
        }
    }
}
