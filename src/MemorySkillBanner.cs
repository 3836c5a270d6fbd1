/*
 * Shows the banner by setting AnimatedAlpha to full and playing the Scaler animation, and opens
 * RedirectUrl when its button is clicked.
 */
using UnityEngine;

public class MemorySkillBanner : MonoBehaviour
{
    private string RedirectUrl
    {
        get { return "https://ad.apps.fm/YOUR_AD_LINK_ID"; }
    }

    public void Show()
    {
        GetComponent<AnimatedAlpha>().alpha = 1f;
        PlayShowAnimation();
    }

    public void OnRedirectUrlButtonClicked()
    {
        Application.OpenURL(RedirectUrl);
    }

    private void PlayShowAnimation()
    {
        GetComponent<Animation>().Play("Scaler");
    }
}
