/*
 * Wraps DateTime parsing and formatting; ParseStringToDate and GetCurrentDateAsDateTime drop the
 * time of day through .Date.
 */
using System;

public static class DateHelper
{
    public const string format = "yyyy/MM/dd";

    public static DateTime ParseStringToDate(string date)
    {
        // DateTime.Parse follows the current culture and throws FormatException on unparsable
        // text.
        return DateTime.Parse(date).Date;
    }

    public static string ConvertDateTimeToString(DateTime dateTime, string format)
    {
        return dateTime.ToString(format);
    }
    
    public static string GetCurrentDateAsString(string format)
    {
        return DateTime.Now.ToString(format);
    }

    public static DateTime GetCurrentDateAsDateTime()
    {
        return DateTime.Now.Date;
    }
}
