// Stand-in for the AppsFlyer attribution SDK (AppsFlyer): calls are recorded in Sent and printed;
// nothing is sent and no conversion data comes back.
using System;
using System.Collections.Generic;

public static class AppsFlyer
{
    public static List<string> Sent = new List<string>();

    public static void init(string devKey)
    {
        Record("init " + devKey);
    }

    public static void setAppID(string appId)
    {
        Record("setAppID " + appId);
    }

    public static void loadConversionData(string callbackObject, string successMethod, string failMethod)
    {
        Record("loadConversionData " + callbackObject + ", " + successMethod + ", " + failMethod);
    }

    public static void trackAppLaunch()
    {
        Record("trackAppLaunch");
    }

    public static void trackRichEvent(string eventName, Dictionary<string, string> values)
    {
        List<string> pairs = new List<string>();
        foreach (KeyValuePair<string, string> pair in values)
            pairs.Add(pair.Key + "=" + pair.Value);
        Record("trackRichEvent " + eventName + " " + string.Join(", ", pairs));
    }

    static void Record(string call)
    {
        Sent.Add(call);
        Console.WriteLine("AppsFlyer: " + call);
    }
}
