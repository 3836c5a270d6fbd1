/*
 * Downloads a text response from a URL on a background thread, retrying a fixed number of times,
 * and hands a non-empty result to the registered callbacks on the Unity main thread.
 * GetRequestFromServer resets the attempt count, strips line breaks from the URL, adds the
 * callback and starts the worker. BackgroundTask then loops until it gets a response or runs out
 * of attempts.
 */
using System;
using System.Net;

using UnityThreading;
using UnityEngine;
using DLC;
using Analytics;

public class AdRequestHelper
{
    private const int MAX_ATTEMPTS_TO_LOAD = 5;
    private ActionThread backgroundTask;
    private string url;
    public OnDownloadFinish callBack;

    private int attempts;

    public delegate void OnDownloadFinish(string serverText);

    public AdRequestHelper()
	{
        attempts = 0;
	}

    public void GetRequestFromServer(string url, OnDownloadFinish callBack)
    {
        attempts = 0;
        this.url = url;

        // Removes every \n and \r, so a URL read with a trailing line break is requested without
        // it.
        this.url = this.url.Replace("\n", string.Empty).Replace("\r", string.Empty);

        // += adds to the delegate and nothing clears it, so a later request also invokes callbacks
        // registered by earlier calls.
        this.callBack += callBack;
        backgroundTask = UnityThreadHelper.CreateThread(BackgroundTask);
    }

    private void BackgroundTask(ActionThread thread)
    {
        string responce = string.Empty;

        // With attempts starting at 0 and the test <= 5, there are up to six tries (0 through 5);
        // a failed or empty download just loops again.
        while (string.IsNullOrEmpty(responce) && attempts <= MAX_ATTEMPTS_TO_LOAD)
        {
            using (var wc = new WebClient())
            {
                wc.Headers[HttpRequestHeader.UserAgent] = "Mozilla/5.0 (Windows NT 6.1; WOW64) AppleWebKit/535.2 (KHTML, like Gecko) Chrome/15.0.874.121 Safari/535.2";
                try
                {
                    responce = wc.DownloadString(url);

                    if (!string.IsNullOrEmpty(responce))
                    {
                        attempts = 6;
                        UnityThreadHelper.Dispatcher.Dispatch(() =>
                        {
                            if (callBack != null)
                                callBack(responce);
                        });
                    }
                }
                catch (Exception)
                {
                }
            }

            attempts++;
        }
    }
}
