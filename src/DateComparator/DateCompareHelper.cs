/*
 * Tests whether the device's local time lies inside an inclusive date range.
 */
using System;
using UnityEngine;

namespace DateComparator
{
    public static class DateCompareHelper
    {
        public static bool IsCurrentDateActive(DateTime StartDate, DateTime EndDate)
        {
            DateTime today = DateTime.Now;
            Debug.Log("CURRENT DARE FROM SERVER  = !!!!!!!" + today.ToString());

            // Both ends are inclusive and whole DateTimes are compared, so an EndDate at midnight
            // excludes the later hours of that day.
            if (DateTime.Compare(StartDate, today) <= 0 && DateTime.Compare(today, EndDate) <= 0)
            {
                return true;
            }

            return false;
        }
    }
}
