/*
 * Counts seconds of play for one puzzle at a time and keeps the running total in SettingsManager,
 * under a key built from alias, picture index, difficulty and rotation flag. Init subscribes to
 * Statistics.OnTimerSecondTick, and each tick adds one to the stored value while timerCounting is
 * set. StartNewTimer resets the stored total to 0, while StartContinueGameTimer resumes from
 * whatever was stored before. StopTimer halts counting and clears the key, so GetCurrentTime
 * returns 0 after it.
 */
using UnityEngine;

namespace Assets.Scripts.Shared.Statistics
{
    public class GameTime : MonoBehaviour
    {
        bool timerCounting;
        string currentGamePlayerPrefsKey;


        public void Init()
        {
            Statistics.OnTimerSecondTick += onTimerTick;
        }

        public void Dispose()
        {
            Statistics.OnTimerSecondTick -= onTimerTick;
        }

        public void StartNewTimer(string pictureSetAlias, int picIndex, int difficult, bool isRotating)
        {
            // The key must be built the same way here, in StartContinueGameTimer and in
            // GetTimeForPicture, or a resumed game would read and write a different entry.
            currentGamePlayerPrefsKey = "GameTime_"
              + pictureSetAlias + "_"
              + picIndex + "_"
              + difficult + "_"
              + isRotating;
            // SetTime writes under currentGamePlayerPrefsKey, so the key must be assigned before
            // this call.
            SetTime(0);
            Debug.Log("Statistics GameTime StartNewTimer "+ currentGamePlayerPrefsKey);
            timerCounting = true;
        }


        public void StartContinueGameTimer(string pictureSetAlias, int picIndex, int difficult, bool isRotating)
        {
            currentGamePlayerPrefsKey = "GameTime_"
              + pictureSetAlias + "_"
              + picIndex + "_"
              + difficult + "_"
              + isRotating;
            Debug.Log("Statistics GameTime StartContinueGameTimer " + currentGamePlayerPrefsKey);

            timerCounting = true;
        }

        public void StopTimer()
        {
            Debug.Log("Statistics GameTime StopTimer");
            timerCounting = false;
            // With the key cleared, GetCurrentTime returns 0, so callers must read the time before
            // stopping; Statistics.TrackGameComplete does so.
            currentGamePlayerPrefsKey = string.Empty;
        }

        public int GetCurrentTime()
        {
            if (string.IsNullOrEmpty(currentGamePlayerPrefsKey))
            {
                return 0;
            }
            return SettingsManager.GetInt(currentGamePlayerPrefsKey);
        }

        public int GetTimeForPicture(string pictureSetAlias, int picIndex, int difficult, bool isRotating)
        {
            string key = "GameTime_"
              + pictureSetAlias + "_"
              + picIndex + "_"
              + difficult + "_"
              + isRotating;
            return SettingsManager.GetInt(key);
        }



        void SetTime(int value)
        {
            SettingsManager.SetInt(currentGamePlayerPrefsKey, value);
        }

        /// <summary>
        /// Read, add and write go through settings each second, and SetInt saves PlayerPrefs on
        /// every call.
        /// </summary>
        void IncreaseTime()
        {
            int current = SettingsManager.GetInt(currentGamePlayerPrefsKey);
            current++;
            SetTime(current);
        }

        void onTimerTick()
        {
            if (timerCounting)
            {
                IncreaseTime();
            }
        }

    }
}
