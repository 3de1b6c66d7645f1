// Stand-in for the analytics SDK (TrackerController): events and screen views are recorded in Sent
// and printed; nothing is sent anywhere.
using System;
using System.Collections.Generic;

public static class TrackerController
{
    public static List<string> Sent = new List<string>();

    public static void SendEvent(string category, string action)
    {
        Record("SendEvent " + category + ", " + action);
    }

    public static void SendEvent(string category, string action, string label, long value)
    {
        Record("SendEvent " + category + ", " + action + ", " + label + ", " + value);
    }

    public static void SendSceneView(string screen)
    {
        Record("SendSceneView " + screen);
    }

    static void Record(string call)
    {
        Sent.Add(call);
        Console.WriteLine("Tracker: " + call);
    }
}
