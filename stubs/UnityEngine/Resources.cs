// A stand-in for Unity: Resources reads the Resources folder beside the game assembly. XML
// files give TextAssets, .mat files blank materials, .prefab text files object trees (see
// PrefabReader), and art with no file is a blank placeholder named after its path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// A missing sprite, material or other art gives a blank placeholder here, and the same one on
    /// every later call, where Unity returns null.
    /// </summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>();
        static readonly Dictionary<string, string> _files = new Dictionary<string, string>();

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

        /// <summary>The file at the path with whatever extension, found once.</summary>
        static string FindFile(string path)
        {
            string file;
            if (_files.TryGetValue(path, out file)) return file;
            string full = Path.Combine(Root, path);
            string dir = Path.GetDirectoryName(full);
            if (Directory.Exists(dir))
                file = Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(full));
            _files[path] = file;
            return file;
        }

        static Object LoadFile(string file, Type type)
        {
            string ext = Path.GetExtension(file);
            string name = Path.GetFileNameWithoutExtension(file);
            Object asset;
            if (_cache.TryGetValue(file, out asset)) return asset;
            if (ext == ".xml")
                asset = new TextAsset(File.ReadAllText(file)) { name = name };
            else if (ext == ".prefab")
                asset = PrefabReader.Read(File.ReadAllLines(file), name);
            else if (ext == ".mat")
                asset = new Material { name = name };
            else
                return null;
            _cache[file] = asset;
            return asset;
        }
    }

    public class TextAsset : Object
    {
        public readonly string text;
        public TextAsset() : this("") { }
        public TextAsset(string text) { this.text = text; }
    }
}
