/*
 * Keeps the best completion time for each puzzle in SettingsManager, keyed by picture set alias,
 * picture index, difficulty and rotation flag. Both public methods first write the key into the
 * shared tempKey field and then read through the private GetBestTime, so that key must be set
 * before the private call.
 */
using UnityEngine;

namespace Assets.Scripts.Shared.Statistics
{
    public class BestGameTime
    {
        string tempKey;
        int tempTime;
        public BestGameTime()
        {
        }

        public void UpdateBestTime(int newTime, string pictureSetAlias, int picIndex, int difficult, bool isRotating)
        {
            // The key joins its parts with underscores, and a bool prints as True or False, so
            // alias "a", index 3, difficulty 12 and rotation on give "Best_a_3_12_True".
            tempKey = "Best_" 
                + pictureSetAlias + "_" 
                + picIndex + "_" 
                + difficult + "_" 
                + isRotating;
            // A missing key reads as 0 here, so the separate HasKey test below is what lets the
            // first result be stored.
            tempTime = GetBestTime();
            Debug.Log("Statistics BestGameTime UpdateBestTime try update best time "+ tempKey+" old "+ tempTime+" new "+newTime);
            // Stores the first time, then only a strictly smaller one.
            if (!SettingsManager.HasKey(tempKey) || tempTime > newTime)
            {
                SettingsManager.SetInt(tempKey, newTime);
            }
        }

        public int GetBestTime(string pictureSetAlias, int picIndex, int difficult, bool isRotating)
        {
            tempKey = "Best_"
                + pictureSetAlias + "_"
                + picIndex + "_"
                + difficult + "_"
                + isRotating;
            return GetBestTime();
        }

        private int GetBestTime()
        {
            return SettingsManager.GetInt(tempKey);

        }


    }
}
