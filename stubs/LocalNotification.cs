// Stand-in for the LocalNotification plug-in (Android local notifications): nothing is shown; the
// scheduled notifications are kept in Scheduled and logged.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class LocalNotification
{
    public class Notice
    {
        public int Id;
        public DateTime Due;
        public string Title;
        public string Message;
    }

    public static readonly Dictionary<int, Notice> Scheduled = new Dictionary<int, Notice>();

    /// <summary>
    /// Only the id, delay, title and message are kept. The fill colour, sound, vibration, lights,
    /// icons and sound name are ignored, while the plug-in applies them to the Android
    /// notification.
    /// </summary>
    public static void SendNotification(int id, long delay, string title, string message, Color32 fillColor,
        bool sound = true, bool vibrate = true, bool lights = true, string bigIcon = "", string smallIcon = "",
        string soundName = null)
    {
        var notice = new Notice { Id = id, Due = DateTime.Now.AddMilliseconds(delay), Title = title, Message = message };
        Scheduled[id] = notice;
        Debug.Log("LocalNotification: #" + id + " due " + notice.Due.ToString("yyyy-MM-dd HH:mm:ss") + ": " + message);
    }

    public static void CancelNotification(int id)
    {
        Scheduled.Remove(id);
        Debug.Log("LocalNotification: #" + id + " cancelled");
    }
}
