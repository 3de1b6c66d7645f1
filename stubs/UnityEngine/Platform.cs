// Stand-in for Unity's engine API: Screen, Application, Handheld, WWW and the SerializeField attribute.
// Keeps values; no rendering, physics simulation, audio or input.
using System;
using System.Collections;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get { return 720; } }
        public static int height { get { return 1280; } }
    }

    public static class Application
    {
        public static string version { get { return "1.0"; } }

        // No browser or store here: the address is printed.
        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL: " + url);
        }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
        }
    }

    public static class Handheld
    {
        public static void Vibrate()
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    // There is no network: a request is done at once and answers an error. Yielded from a coroutine,
    // it waits no frame.
    public class WWW : IEnumerator
    {
        public string text { get; private set; }
        public string error { get; private set; }

        public WWW(string url)
        {
            text = "";
            error = "No network: " + url;
        }

        object IEnumerator.Current { get { return null; } }
        bool IEnumerator.MoveNext() { return false; }
        void IEnumerator.Reset() { }
    }
}
