// Stand-in for the device services the sharing button calls: there is no GSM module and no mail client,
// so they log what they were asked; the mail asked for is kept for a host to read.
using System.Collections.Generic;
using UnityEngine;

public static class EmailSender
{
    public static readonly List<string[]> Sent = new List<string[]>();

    public static void SharedEmail(string subject, string body, string imagePath)
    {
        Sent.Add(new[] { subject, body, imagePath });
        Debug.Log("Email asked: " + subject + " with " + imagePath);
    }
}

public static class MMSSender
{
    public static bool isGsmModuleExists() { return false; }

    public static void SendMMS(string message, string imagePath)
    {
        Debug.Log("MMS asked: " + message + " with " + imagePath + " (no GSM module)");
    }
}
