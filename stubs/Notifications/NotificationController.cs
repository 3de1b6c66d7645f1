// Stand-in for the local notification SDK (NotificationController): nothing is posted; reminders are
// kept in Scheduled (a reminder with the same id replaces the earlier one) and printed.
using System;
using System.Collections.Generic;

public class NotificationController
{
    public class Reminder
    {
        public string id;
        public int seconds;
        public string text;
    }

    static NotificationController instance = new NotificationController();

    public List<Reminder> Scheduled = new List<Reminder>();

    public static NotificationController GetInstance()
    {
        return instance;
    }

    public void LocalNotifyScheduleAddOrReplace(string id, int seconds, string text)
    {
        Scheduled.RemoveAll(r => r.id == id);
        Reminder reminder = new Reminder();
        reminder.id = id;
        reminder.seconds = seconds;
        reminder.text = text;
        Scheduled.Add(reminder);
        Console.WriteLine("Notification: " + id + " in " + seconds + " s: " + text);
    }
}
