// Stand-in for the LocalNotification plugin (device notifications): prints the notifications it is asked to schedule or cancel.
using System;
using UnityEngine;

public static class LocalNotification
{
    public enum NotificationExecuteMode { Inexact, Exact, ExactAndAllowWhileIdle }

    public const string ABSENCE_24H_TITLE = "We miss you!";
    public const string ABSENCE_24H_MESSAGE = "Your seat at the table is waiting. Come back and play!";
    public const string FREE_CHIPS_TITLE = "Free chips!";
    public const string FREE_CHIPS_MESSAGE = "Your free chips are ready to be claimed.";

    /// <summary>
    /// The colour, sound, vibration, lights and icon arguments are ignored, and no device
    /// notification is created.
    /// </summary>
    public static void SendNotification(int id, long delay, string title, string message, Color32 bgColor, bool sound = true, bool vibrate = true,
        bool lights = true, string bigIcon = "", NotificationExecuteMode executeMode = NotificationExecuteMode.Inexact)
    {
        Console.WriteLine(string.Format("[LocalNotification] #{0} in {1}s: {2} - {3} ({4})", id, delay, title, message, executeMode));
    }

    public static void CancelNotification(int id)
    {
        Console.WriteLine("[LocalNotification] cancel #" + id);
    }
}
