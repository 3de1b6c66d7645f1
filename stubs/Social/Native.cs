// Stand-in for the native share SDK (Pritaza.Native): nothing is shared; each link is recorded in
// Calls and printed.
using System;
using System.Collections.Generic;

namespace Pritaza
{
    public static class Native
    {
        public static List<string> Calls = new List<string>();

        public static void ShareLinkToFacebook(string url)
        {
            Calls.Add("ShareLinkToFacebook " + url);
            Console.WriteLine("Native: ShareLinkToFacebook " + url);
        }
    }
}
