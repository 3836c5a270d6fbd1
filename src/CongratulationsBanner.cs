/*
 * Turns a server URL, slot, banner type and a size string such as "320x50" into a request URL and
 * a display size. Any failure leaves an empty URL and a zero size, and
 * BannerCongratulationsBehaviour then sends no request. The parameterless constructor leaves both
 * empty as well.
 */
using UnityEngine;
using System;
/// <summary>
    ///  This class is holder for banner from server.
    /// </summary>
    public class CongratulationsBanner
    {
        string url = string.Empty;
        string slot = string.Empty;
        string bannerType = string.Empty;
        string bannerSize = string.Empty;

        public string finalUrl = string.Empty;
        public Vector2 BannerSize = Vector2.zero;

        public CongratulationsBanner()
        {}

        public CongratulationsBanner(string url, string slot, string bannerType, string bannerSize)
        {
            this.url = url;
            this.slot = slot;
            this.bannerType = bannerType;
            this.bannerSize = bannerSize;
            parseBannerInfo();
        }

        void parseBannerInfo()
        {
            try
            {
                // With url "u", slot "s", type "t" and size "320x50" this gives
                // "u/?pool=s&disp_t=1&size=320x50".
                finalUrl = url + "/?pool=" + slot + "&disp_" + bannerType + "=1&size=" + bannerSize;
                // A size without an "x" yields one part, and reading index 1 throws, which the
                // catch handles by clearing the URL as well.
                string[] bannerSizeParts = bannerSize.Split(new string [] {"x"}, StringSplitOptions.None);
                // Width first, then height.
                float bannerWidth = float.Parse(bannerSizeParts[0]);
                float bannerHeight = float.Parse(bannerSizeParts[1]);
                // 1024x768 becomes 512x384, while 320x50 is kept as it is.
                if (bannerWidth >= 1024 && bannerHeight >= 768)
                {
                    //Divide it by 2 , just to fit to screen
                    bannerWidth /= 2;
                    bannerHeight /= 2;
                }
                BannerSize = new Vector2(bannerWidth, bannerHeight);
            }
            catch
            {
                finalUrl = string.Empty;
                BannerSize = Vector2.zero;
            }
        }
    }
