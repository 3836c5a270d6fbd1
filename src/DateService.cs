using System;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using UnityEngine;

public static class DateService
{
    /// <summary>
    /// Two-digit year and whole seconds; the server reply is parsed with this same pattern.
    /// </summary>
    private const string DATE_FORMAT = "yy-MM-dd HH:mm:ss";
    /// <summary>
    /// Seeded from local time, cut to whole seconds, so a value exists before any server call.
    /// </summary>
    static DateTime _currentDate = UpdateDateTimeFormat(DateTime.Now);
	static bool _isTimeGotFromServer = false;
	/// <summary>
	/// The first read blocks while the server is contacted. Later reads return the cached value.
	/// </summary>
	public static DateTime CurrentDate
	{
		get
		{
			return getDateTimeFromServer();
		}
	}
  
    /// <summary>
    /// Round-trips through DATE_FORMAT, which drops fractions of a second: 12:30:45.678 becomes
    /// 12:30:45.
    /// </summary>
    public static DateTime UpdateDateTimeFormat(DateTime date)
    {
        return DateTime.ParseExact(date.ToString(DATE_FORMAT), DATE_FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal);
    }

    private static DateTime getDateTimeFromServer()
	{
		// Only one attempt per run. A failed attempt also sets the flag, so local time stays in
		// use.
		if(!_isTimeGotFromServer)
		{
			try
			{

	            //To get a current datetime from server we need connect to NIST
	            TcpClient client = new TcpClient("time.nist.gov", 13);//Connect to the server using port 13
	            
	            // ReadToEnd waits until the server closes the connection, on the calling thread.
	            using (var streamReader = new StreamReader(client.GetStream()))
	            {
	                var response = streamReader.ReadToEnd();
	                //We know response format from site http://tf.nist.gov/tf-cgi/servers.cgi
	                //so we know that datetime begin with 8 index and lenght is 17
	                var utcDateTimeString = response.Substring(7, 17);
	                _currentDate = DateTime.ParseExact(utcDateTimeString, DATE_FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal);
	            }

			}
			catch (Exception e)
			{
	            // Any connect, read or parse failure falls back to local time.
	            Debug.LogException(e);
	            _currentDate = UpdateDateTimeFormat(DateTime.Now);
			}
			_isTimeGotFromServer = true;
		}
        return _currentDate;
    }

}
