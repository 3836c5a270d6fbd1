/*
 * Allows free play of up to five distinct picture indexes, stored in PlayerPrefs. After that, a
 * new game is allowed only for an index recorded earlier or while a subscription is active.
 */
using System;
using UnityEngine;

public static class GalleryPurchasedInfo {

    /// <summary>
    /// The PlayerPrefs key is the current index as text, so each picture index has its own entry,
    /// and every write saves immediately.
    /// </summary>
    private static int image_index
    {
        get
        {
            return PlayerPrefs.GetInt(index, 0);
        }
        set
        {
            PlayerPrefs.SetInt(index, value);
            PlayerPrefs.Save();
        }
    }

    private static int image_count
    {
        get
        {
            return PlayerPrefs.GetInt("count", 0);
        }
        set
        {
            PlayerPrefs.SetInt("count", value);
            PlayerPrefs.Save();
        }
    }

    private static string index = String.Empty;


    private static bool isGalleryPurchased()
    {
        return DLC.SubscriptionItem.IsPurchasedActive;
    }

    public static bool isNewGameAllowed(int index)
    {
        GalleryPurchasedInfo.index = index.ToString();

        if (image_count == 0)
        {
            image_count = 0;
        }

        // Example: with count 2 and index 7 never played, key "7" reads 0, so 7 is stored there,
        // count becomes 3, and the method returns true.
        if ((image_index == 0) && (image_count < 5))
        {
            image_index = index;
            image_count ++;
            return true;
        }

        if ((image_index != index) && !isGalleryPurchased())
        { 
            return false;
        }

        return true;
    }
}
