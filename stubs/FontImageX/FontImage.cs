// Stand-in for the FontImageX icon font library (FontImageX.FontImage): each registered tag, such as
// "/coin", is replaced by its glyph character.
using System.Collections.Generic;

namespace FontImageX
{
    public class FontImage
    {
        Dictionary<string, int> matches = new Dictionary<string, int>();

        public void AddFontMatch(string tag, int code)
        {
            matches[tag] = code;
        }

        public string ConvertImageFont(string text)
        {
            foreach (KeyValuePair<string, int> match in matches)
                text = text.Replace(match.Key, ((char)match.Value).ToString());
            return text;
        }
    }
}
