/*
 * Measures total in-game time until the first purchase is reported. Init subscribes to the
 * once-per-second statistics tick only if no report was sent yet, and each tick adds one persisted
 * second. TrackPurchaseEvent sends the formatted total once and sets the sent flag, after which
 * the next tick unsubscribes.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Shared.Statistics
{
    public class TimeBeforeFirstPurchase : MonoBehaviour
    {
        /// <summary>
        /// Each read and write goes through SettingsManager, so the count carries over across
        /// sessions.
        /// </summary>
        private int inGameTimeInSeconds
        {
            get {return SettingsManager.GetInt(SettingsManager.InGameTime);}
            set { SettingsManager.SetInt(SettingsManager.InGameTime,value);}
        }
        private bool isFirstPurchaseSend
        {
            // Reads as false when the flag has never been stored.
            get { return SettingsManager.GetBoolean(SettingsManager.IsFirstPurchaseSend, false); }
            set { SettingsManager.SetBoolean(SettingsManager.IsFirstPurchaseSend, value); }
        }

        public void Init()
        {
            if(isFirstPurchaseSend) return;

            Statistics.OnTimerSecondTick += onTimerTick;
        }

        public void Dispose()
        {
            Statistics.OnTimerSecondTick -= onTimerTick;
        }

        public void TrackPurchaseEvent()
        {
            if (isFirstPurchaseSend)return;
            Debug.Log("Statistics TimeBeforeFirstPurchase TrackPurchaseEvent time " + GetTimeForAllGames());
            StatisticsLogger.TrackTimeBeforeFirstPurchase(GetTimeForAllGames());

            // The flag is set after logging, so later purchase calls return early and the next
            // tick calls Dispose.
            isFirstPurchaseSend = true;

        }
       private string GetTimeForAllGames()
       {
            // Example: 93784 seconds is 1 day, 2 hours, 3 minutes and 4 seconds, which formats as
            // "01d 02h:03m" because seconds are dropped.
            TimeSpan t = TimeSpan.FromSeconds(inGameTimeInSeconds);
            string answer = string.Format("{0:00}d {1:00}h:{2:00}m", t.Days, t.Hours, t.Minutes);
            return answer;
       }

       private void onTimerTick()
       {
           if (isFirstPurchaseSend)
           {
               Dispose();
           }
           else
           {
               inGameTimeInSeconds++;
           }
       }

    }
}
