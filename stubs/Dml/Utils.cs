// Stand-in for the maker's text obfuscation library (Dml.Utils): encode and decode pass the text
// through unchanged.

namespace Dml
{
    public static class Utils
    {
        public static string encode(string text, bool flag)
        {
            return text;
        }

        public static string decode(string text, bool flag)
        {
            return text;
        }
    }
}
