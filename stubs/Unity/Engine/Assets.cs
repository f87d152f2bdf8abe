// Stand-in for Unity's assets and their loading: TextAsset, Sprite, Texture2D, AudioClip, Font,
// Resources (files beside the assembly; .prefab files are views, see ViewLoader), AssetBundle (a zip
// file or a folder whose entries are blank assets), and Caching/Hash128 (a real cache of downloaded
// bundle files under persistentDataPath).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly string m_Text;
        public TextAsset(string text) { m_Text = text; }
        public override string ToString() { return m_Text; }
    }

    public sealed class Sprite : Object
    {
        /// <summary>
        /// This stub gives every sprite the same 100 by 100 rect at the origin. In Unity,
        /// Sprite.rect is the sprite's own area within its texture.
        /// </summary>
        internal Rect rect { get { return new Rect(0, 0, 100, 100); } }
    }

    public sealed class AudioClip : Object
    {
        /// <summary>
        /// Without data, or with data that is not a WAV file whose header gives a byte rate, the
        /// length stays at one second in this stub. In Unity, length is the clip's real duration.
        /// </summary>
        internal float m_Length = 1f;
        public float length { get { return m_Length; } }
    }

    public sealed class Font : Object { }

    /// <summary>Blank placeholder assets (missing art), one per type and name.</summary>
    internal static class BlankAssets
    {
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

        internal static void Clear() { s_Cache.Clear(); }

        internal static Object Get(Type type, string name, byte[] data = null)
        {
            string key = type.FullName + "|" + name;
            if (s_Cache.TryGetValue(key, out Object cached) && data == null) return cached;
            Object asset = Create(type, name, data);
            if (asset != null && data == null) s_Cache[key] = asset;
            return asset;
        }

        internal static Object Create(Type type, string name, byte[] data)
        {
            if (type == null || type == typeof(Object)) type = typeof(Sprite);
            if (!typeof(Object).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject)) return null;
            Object asset;
            if (type == typeof(TextAsset)) asset = new TextAsset(data == null ? string.Empty : Encoding.UTF8.GetString(data));
            else asset = (Object)Activator.CreateInstance(type, true);
            asset.m_Name = name;
            if (asset is AudioClip clip && data != null) clip.m_Length = WavLength(data) ?? 1f;
            return asset;
        }

        /// <summary>The length in seconds that a WAV header gives, or null for other data.</summary>
        static float? WavLength(byte[] data)
        {
            if (data.Length < 44 || Encoding.ASCII.GetString(data, 0, 4) != "RIFF" || Encoding.ASCII.GetString(data, 8, 4) != "WAVE") return null;
            int byteRate = 0, dataSize = 0;
            for (int pos = 12; pos + 8 <= data.Length;)
            {
                string id = Encoding.ASCII.GetString(data, pos, 4);
                int size = BitConverter.ToInt32(data, pos + 4);
                if (id == "fmt ") byteRate = BitConverter.ToInt32(data, pos + 16);
                if (id == "data") { dataSize = size; break; }
                pos += 8 + size + (size & 1);
            }
            return byteRate > 0 ? (float)dataSize / byteRate : (float?)null;
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

        internal static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        internal static void ClearCache()
        {
            s_Cache.Clear();
            BlankAssets.Clear();
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type type)
        {
            string file = FindFile(path);
            if (file == null) return null;
            string ext = Path.GetExtension(file).ToLowerInvariant();
            string key = file + "|" + (ext == ".prefab" || ext == ".xml" || ext == ".txt" ? "" : type.FullName);
            // As in Unity, a prefab loaded as a component type gives that component of its root.
            if (ext == ".prefab" && typeof(Component).IsAssignableFrom(type)) return (Load(path, typeof(GameObject)) as GameObject)?.GetComponent(type);
            if (s_Cache.TryGetValue(key, out Object cached)) return cached;
            Object asset;
            if (ext == ".prefab") asset = ViewLoader.Load(file);
            else if (ext == ".xml" || ext == ".txt") asset = new TextAsset(File.ReadAllText(file)) { m_Name = Path.GetFileNameWithoutExtension(file) };
            else asset = BlankAssets.Create(type, Path.GetFileNameWithoutExtension(file), File.ReadAllBytes(file));
            if (asset != null && !type.IsInstanceOfType(asset)) return null;
            s_Cache[key] = asset;
            return asset;
        }

        static string FindFile(string path)
        {
            string full = Path.Combine(Root, path);
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            string name = Path.GetFileName(full);
            return Directory.GetFiles(dir).Where(f => Path.GetFileNameWithoutExtension(f) == name).OrderBy(f => f).FirstOrDefault();
        }

        /// <summary>
        /// This stub unloads nothing and returns a fresh AsyncOperation. In Unity, this call frees
        /// assets that nothing refers to any more.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }

    public sealed class AssetBundle : Object
    {
        static readonly Dictionary<string, AssetBundle> s_Loaded = new Dictionary<string, AssetBundle>();
        readonly Dictionary<string, byte[]> m_Entries = new Dictionary<string, byte[]>();
        readonly Dictionary<string, Object> m_Assets = new Dictionary<string, Object>();

        internal static void UnloadAll() { s_Loaded.Clear(); }

        /// <summary>A zip file (as downloaded) or a folder of that name (as shipped in StreamingAssets).</summary>
        public static AssetBundle LoadFromFile(string path)
        {
            string name = Path.GetFileName(path.TrimEnd('/'));
            AssetBundle bundle = new AssetBundle { m_Name = name };
            if (Directory.Exists(path))
            {
                foreach (string file in Directory.GetFiles(path))
                {
                    bundle.m_Entries[Path.GetFileName(file)] = File.ReadAllBytes(file);
                }
            }
            else if (File.Exists(path))
            {
                if (!bundle.ReadZip(File.ReadAllBytes(path))) return null;
            }
            else
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            return Register(bundle);
        }

        internal static AssetBundle FromZip(string name, byte[] data)
        {
            AssetBundle bundle = new AssetBundle { m_Name = name };
            return bundle.ReadZip(data) ? Register(bundle) : null;
        }

        static AssetBundle Register(AssetBundle bundle)
        {
            if (s_Loaded.ContainsKey(bundle.m_Name))
            {
                Debug.LogError("The AssetBundle '" + bundle.m_Name + "' can't be loaded because another AssetBundle with the same files is already loaded.");
                return null;
            }
            s_Loaded[bundle.m_Name] = bundle;
            return bundle;
        }

        bool ReadZip(byte[] data)
        {
            try
            {
                using (var zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read))
                {
                    foreach (ZipArchiveEntry entry in zip.Entries)
                    {
                        using (var s = entry.Open())
                        using (var m = new MemoryStream())
                        {
                            s.CopyTo(m);
                            m_Entries[entry.FullName] = m.ToArray();
                        }
                    }
                }
                return true;
            }
            catch (InvalidDataException)
            {
                Debug.LogError("Failed to decompress data for the AssetBundle '" + m_Name + "'.");
                return false;
            }
        }

        public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }

        public Object LoadAsset(string name, Type type)
        {
            string key = type.FullName + "|" + name;
            if (m_Assets.TryGetValue(key, out Object cached)) return cached;
            string entry = m_Entries.Keys.FirstOrDefault(k => k == name) ?? m_Entries.Keys.FirstOrDefault(k => Path.GetFileNameWithoutExtension(k) == name);
            if (entry == null) return null;
            Object asset = BlankAssets.Create(type, name, m_Entries[entry]);
            m_Assets[key] = asset;
            return asset;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            s_Loaded.Remove(m_Name);
            if (unloadAllLoadedObjects)
            {
                foreach (Object o in m_Assets.Values) o.m_Destroyed = true;
            }
            m_Destroyed = true;
        }
    }

    public struct Hash128
    {
        readonly string m_Hex;

        Hash128(string hex) { m_Hex = hex; }

        public static Hash128 Parse(string hashString)
        {
            string hex = new string((hashString ?? string.Empty).Trim().ToLowerInvariant().Where(Uri.IsHexDigit).ToArray());
            return new Hash128(hex.PadLeft(32, '0').Substring(0, 32));
        }

        public bool isValid { get { return m_Hex != null && m_Hex.Any(c => c != '0'); } }

        public override string ToString() { return m_Hex ?? new string('0', 32); }
    }

    /// <summary>Downloaded bundle files by name and hash under persistentDataPath/UnityCache.</summary>
    public static class Caching
    {
        public static bool ready { get { return true; } }

        internal static string PathFor(string name, Hash128 hash)
        {
            return Path.Combine(Application.persistentDataPath, "UnityCache", Path.GetFileName(name.TrimEnd('/')), hash.ToString(), "__data");
        }

        public static bool IsVersionCached(string nameOrUrl, Hash128 hash)
        {
            string name = nameOrUrl.Split('?')[0];
            return File.Exists(PathFor(name, hash));
        }

        internal static void Store(string name, Hash128 hash, byte[] data)
        {
            string file = PathFor(name, hash);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllBytes(file, data);
        }
    }
}
