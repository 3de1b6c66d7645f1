// Stand-in for Unity's engine API: Debug.Log. Keeps values and runs the scripts' messages; no rendering
// or simulation. Messages go to the console.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }
}
