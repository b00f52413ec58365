// A stand-in for Unity: Resources reads the Resources folder beside the game assembly. Text
// files give TextAssets, .prefab text files give object trees (see PrefabReader), and art with
// no file is a blank placeholder named after its path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>();
        static readonly string[] TextExtensions = { ".xml", ".txt", ".json", ".bytes", ".csv" };

        /// <summary>The folder read; it lies beside the game's assembly in the program's output.</summary>
        public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string file = FindFile(path);
            if (file != null)
            {
                Object asset = LoadFile(file, systemTypeInstance);
                if (asset != null && systemTypeInstance.IsInstanceOfType(asset)) return asset;
            }
            if (IsArt(systemTypeInstance)) return Placeholder(path, systemTypeInstance);
            return null;
        }

        public static Object[] LoadAll(string path)
        {
            return LoadAll(path, typeof(Object));
        }

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            string dir = Path.Combine(Root, path);
            List<Object> result = new List<Object>();
            if (Directory.Exists(dir))
            {
                foreach (string file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
                {
                    Object asset = LoadFile(file, systemTypeInstance);
                    if (asset != null && systemTypeInstance.IsInstanceOfType(asset)) result.Add(asset);
                }
            }
            else if (FindFile(path) != null)
            {
                Object asset = Load(path, systemTypeInstance);
                if (asset != null) result.Add(asset);
            }
            return result.ToArray();
        }

        static bool IsArt(Type type)
        {
            return type != typeof(Object) && type != typeof(GameObject) && type != typeof(TextAsset)
                   && !typeof(Component).IsAssignableFrom(type);
        }

        static Object Placeholder(string path, Type type)
        {
            string key = "placeholder:" + path + ":" + type.FullName;
            Object asset;
            if (!_cache.TryGetValue(key, out asset))
            {
                asset = (Object)Activator.CreateInstance(type, true);
                asset.name = Path.GetFileName(path);
                _cache[key] = asset;
            }
            return asset;
        }

        static string FindFile(string path)
        {
            string full = Path.Combine(Root, path);
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            string fileName = Path.GetFileName(full);
            foreach (string f in Directory.GetFiles(dir))
            {
                if (Path.GetFileNameWithoutExtension(f) == fileName) return f;
            }
            return null;
        }

        static Object LoadFile(string file, Type type)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant();
            string name = Path.GetFileNameWithoutExtension(file);
            if (type == typeof(Sprite) && (ext == ".png" || ext == ".jpg")) return Placeholder(Strip(file), typeof(Sprite));
            string key = file;
            Object asset;
            if (_cache.TryGetValue(key, out asset)) return asset;
            if (TextExtensions.Contains(ext))
                asset = new TextAsset(File.ReadAllText(file)) { name = name };
            else if (ext == ".prefab")
                asset = PrefabReader.Read(File.ReadAllLines(file), name);
            else if (ext == ".mat")
                asset = new Material { name = name };
            else if (ext == ".png" || ext == ".jpg")
                asset = new Texture2D(2, 2) { name = name };
            else
                return null;
            _cache[key] = asset;
            return asset;
        }

        static string Strip(string file)
        {
            string rel = Path.GetRelativePath(Root, file).Replace('\\', '/');
            return rel.Substring(0, rel.Length - Path.GetExtension(rel).Length);
        }
    }

    public class TextAsset : Object
    {
        public readonly string text;
        public TextAsset() : this("") { }
        public TextAsset(string text) { this.text = text; }
    }
}
