/*
 * Platform ad-loader contract: LoadAd starts a request, and the outcome arrives through the
 * failure or custom-template-loaded events.
 */
using System;

namespace GoogleMobileAds.Common
{
    internal interface IAdLoaderClient
    {
        event EventHandler<Api.AdFailedToLoadEventArgs> OnAdFailedToLoad;

        event EventHandler<Api.CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        void LoadAd(Api.AdRequest request);
    }
}
