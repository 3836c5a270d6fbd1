/*
 * Persistent singleton that, while no subscription is active, alternates the shown banner between
 * ManagerAdMob and MmediaBanner every 30 seconds. StartShowingBanners starts the rotation
 * coroutine once. On each tick, change hides both banners if no-ads has been purchased, and
 * otherwise shows one and hides the other. DestroyBannerUpdater hides both, stops the coroutine
 * and destroys the object.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using DLC;

public class AndroidBannerUpdater : MonoBehaviour
{
    public static AndroidBannerUpdater Instance;

    private bool isCorutineStarted = false; 

    /// <summary>
    /// currentBanner names the banner the next change call will show, not the one on screen: with
    /// ADMOB, change shows AdMob and then sets MMEDIA.
    /// </summary>
    protected enum CURRENT_BANNER 
    {
        MMEDIA, 
        ADMOB
    }

    private const int BANNER_REFRESH_TIME = 30;


    protected  CURRENT_BANNER currentBanner = CURRENT_BANNER.ADMOB;

    private bool isCorutineWorking = false;

    void Awake()
    {
        // A second instance destroys itself at once, so Instance stays the first one created and
        // survives scene loads.
        if (Instance != null)
        {
            DestroyImmediate(this.gameObject);
            return;
        }

        DontDestroyOnLoad(this.gameObject);

        Instance = this;
    }

    public static void StartShowingBanners()
    {
        if (Instance != null && !DLC.SubscriptionItem.IsPurchasedActive)
        {
            Instance.ShowBanners();
        }
    }

    public static void DestroyBannerUpdater()
    {
        if (Instance != null)
        {
            Instance._DestroyBannerUpdater();
        }
    }

    private void _DestroyBannerUpdater()
    {
        if(MmediaBanner.Instance != null)
            MmediaBanner.Instance.destroyBanner();

        ManagerAdMob.Hide();
        StopAllCoroutines();
        Destroy(this.gameObject);
    }

    private void ShowBanners()
    {
        // Guard so that repeated StartShowingBanners calls don't run parallel rotation coroutines.
        if (!isCorutineStarted) 
        {
            StartCoroutine(ChangeCurrentBanner());
            isCorutineStarted = true;
        }
    }

    protected void change()
    {
        if (AdsDestroyer.isNoAdsPurchased())
        {
            if(MmediaBanner.Instance != null)
                MmediaBanner.Instance.destroyBanner();

            ManagerAdMob.Hide();
            return;
        }

        if (currentBanner == CURRENT_BANNER.ADMOB)
        {
            if (MmediaBanner.Instance != null)
                MmediaBanner.Instance.destroyBanner();

            ManagerAdMob.ShowBanner();
            currentBanner = CURRENT_BANNER.MMEDIA;
        }
        else if (currentBanner == CURRENT_BANNER.MMEDIA)
        {
            ManagerAdMob.Hide();
            if (MmediaBanner.Instance != null)
                MmediaBanner.Instance.showBanner();
            currentBanner = CURRENT_BANNER.ADMOB;
        }

    }


    private IEnumerator ChangeCurrentBanner()
    {
        while (true)
        {
            isCorutineWorking = true;
            change();
            isCorutineWorking = false;
            // change runs immediately on the first pass, and then once every 30 seconds.
            yield return new WaitForSeconds(BANNER_REFRESH_TIME);
        }
    }
}
