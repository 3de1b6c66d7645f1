// Stand-in for Unity's engine API: Resources and TextAsset. Keeps values and runs the scripts' messages;
// no rendering or simulation. Text assets are read from Resources/<path>.txt beside the build output;
// art is missing and answers a blank placeholder; prefabs are not here and answer null.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        internal TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; private set; }
    }

    public static class Resources
    {
        // Host side: prefabs and other assets that the host hands in by path, as Unity's asset
        // database holds them; the tests hand in the prefabs of the screens they drive.
        public static readonly Dictionary<string, Object> Supplied = new Dictionary<string, Object>();

        // The art that the scripts load without a type, by folder.
        static readonly (string folder, Type type)[] artFolders =
        {
            ("Materials/", typeof(Material)),
            ("SurfaceMaterials/", typeof(PhysicsMaterial2D)),
            ("Images/", typeof(Texture2D)),
            ("Animation/Star/", typeof(RuntimeAnimatorController)),
            ("Animation/Result/", typeof(RuntimeAnimatorController)),
        };

        public static Object Load(string path)
        {
            if (Supplied.TryGetValue(path, out Object supplied))
                return supplied;
            TextAsset text = LoadText(path);
            if (text != null)
                return text;
            foreach (var art in artFolders)
                if (path.StartsWith(art.folder))
                    return Blank(art.type, path);
            return null;
        }

        public static T Load<T>(string path) where T : Object
        {
            if (Supplied.TryGetValue(path, out Object supplied))
                return supplied as T;
            if (typeof(T) == typeof(TextAsset))
                return LoadText(path) as T;
            if (typeof(T) == typeof(GameObject))
                return null;
            return (T)Blank(typeof(T), path);
        }

        // Nothing is held in memory beyond the objects the scripts keep.
        public static void UnloadAsset(Object assetToUnload)
        {
        }

        public static void UnloadUnusedAssets()
        {
        }

        static TextAsset LoadText(string path)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            if (!File.Exists(file))
                return null;
            return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
        }

        static Object Blank(Type type, string path)
        {
            var asset = (Object)Activator.CreateInstance(type);
            asset.name = Path.GetFileName(path);
            return asset;
        }
    }
}
