/*
 * Tracks whether a purchase happens within the window after the first recorded run, and reports
 * the outcome once through StatisticsLogger.Track48HoursEnd. All of its state lives in
 * SettingsManager: the first-run date string, the expired flag and the purchase flag, each given a
 * default when first read. Init returns early if the window has already expired or isComplete
 * finds that it just ran out; otherwise it subscribes to the minute tick, and each tick checks
 * isComplete again and unsubscribes once it is true. TrackPurchaseEvent records a purchase only
 * while the window is open.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Shared.Statistics
{
    public class PurchaseIn48Hours : MonoBehaviour
    {
        public void Init()
        {
            // Because of short-circuit evaluation, isComplete is only read while dateExpired is
            // false, and that read can itself log Track48HoursEnd and set dateExpired, so the
            // report comes at startup once the window has already passed.
            if(dateExpired || isComplete)
            {
                return;
            }
            Statistics.OnTimerMinuteTick += onTimerTick;
        }

        public void Dispose()
        {
            Statistics.OnTimerMinuteTick -= onTimerTick;
        }

        public void TrackPurchaseEvent()
        {
            if(dateExpired || wasPurchase)
            {
                return;
            }
            wasPurchase = true;
        }

        /// <summary>
        /// Dispose unsubscribes after the first true result, and dateExpired stays saved, so the
        /// end event is logged once.
        /// </summary>
        void onTimerTick()
        {
            if (isComplete)
            {
                Dispose();
            }
        }

        void TrackGamesCompleted()
        {
            
        }


        /// <summary>
        /// Reading this property has side effects: it can set dateExpired and log the end event, or
        /// overwrite a date it cannot parse.
        /// </summary>
        bool isComplete
        {
            get
            {
                DateTime currentTime = DateTime.Now;
                DateTime endTime;
                if (DateTime.TryParse(firstGameRunDate, out endTime))
                {
                    TimeSpan difference = currentTime - endTime;
                    // TimeSpan.Days counts whole days, so 2 days 23 hours gives 2 and the check
                    // fails; the first value that passes is 3.
                    if (difference.Days > 2)
                    {
                        Debug.Log("Statistics - 48 hours left. Was purchase " + wasPurchase);
                        dateExpired = true;
                        StatisticsLogger.Track48HoursEnd(wasPurchase);
                        return true;
                    }
                    else
                    {
                        Debug.Log("Statistics - difference less 2 days. Current day " + difference.Days
                            + " hours " + difference.Hours + " minutes " + difference.Minutes);
                    }
                }
                else
                {
                    Debug.Log("Wrong saved date, save today");
                    // Overwriting the date with now restarts the window from this moment.
                    saveFirstRunDate();
                }
                return false;
            }
        }

        void saveFirstRunDate()
        {
            DateTime now = DateTime.Now;
            // The month comes first and each field gets two digits, so month 3, day 5 and hour 9
            // become 03, 05 and 09; the year keeps all of its digits because 00 only sets a
            // minimum width.
            string date = String.Format("{0:00}/{1:00}/{2:00} {3:00}:{4:00}:{5:00}",
                now.Month, now.Day, now.Year, now.Hour, now.Minute, now.Second);

            Debug.Log("Statistics saveFirstRunDate " + date);
            firstGameRunDate = date;
        }

        string firstGameRunDate
        {
            get
            {
                // The first read seeds the date, and Init reaches this through isComplete on the
                // first run, so the window starts then.
                if (!SettingsManager.HasKey(SettingsManager.FirstGameRunDate))
                {
                    saveFirstRunDate();
                }
                return SettingsManager.GetString(SettingsManager.FirstGameRunDate);
            }
            set
            {
                SettingsManager.SetString(SettingsManager.FirstGameRunDate, value);
            }
        }

        bool dateExpired
        {
            get
            {
                // A missing flag is written as false, so later reads find a stored value.
                if (!SettingsManager.HasKey(SettingsManager.PurchaseWindowExpired))
                {
                    SettingsManager.SetBoolean(SettingsManager.PurchaseWindowExpired, false);
                }
                return SettingsManager.GetBoolean(SettingsManager.PurchaseWindowExpired);
            }
            set
            {
                SettingsManager.SetBoolean(SettingsManager.PurchaseWindowExpired, value);
            }
        }

        bool wasPurchase
        {
            get
            {
                // Defaults to false in the same way, so the first Track48HoursEnd reports no
                // purchase unless TrackPurchaseEvent ran first.
                if (!SettingsManager.HasKey(SettingsManager.WasPurchase))
                {
                    SettingsManager.SetBoolean(SettingsManager.WasPurchase, false);
                }
                return SettingsManager.GetBoolean(SettingsManager.WasPurchase);
            }
            set
            {
                SettingsManager.SetBoolean(SettingsManager.WasPurchase, value);
            }
        }

    }

}
