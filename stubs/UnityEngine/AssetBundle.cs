// Stand-in for Unity's AssetBundle, AssetBundleCreateRequest and AssetBundleManifest. A bundle file is a zip
// archive whose entries are the bundle's assets: ".bytes" and ".txt" entries load as TextAsset (their bytes);
// an entry named "AssetBundleManifest" loads as AssetBundleManifest from its text, one line a bundle:
// "name: dep1, dep2"; ".wav", ".mp3" and ".ogg" entries load as a blank AudioClip; any other entry loads as a
// prefab GameObject asset. Assets are named after their entry without its extension. A bundle hands out the same
// object each time an asset is asked for.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>A loaded asset bundle: its entries and the assets made from them so far.</summary>
    public partial class AssetBundle : Object
    {
        private readonly List<KeyValuePair<string, byte[]>> entries;
        private readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        private AssetBundle(string path, List<KeyValuePair<string, byte[]>> entries)
        {
            name = Path.GetFileName(path);
            this.entries = entries;
        }

        /// <summary>Reads the bundle file; logs an error and returns null when it is missing or not a bundle.</summary>
        public static AssetBundle LoadFromFile(string path)
        {
            string error;
            AssetBundle bundle = Read(path, out error);
            if (error != null) Debug.LogError(error);
            return bundle;
        }

        /// <summary>Reads the bundle file on a background task; the request is done at a later frame.</summary>
        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            AssetBundleCreateRequest request = new AssetBundleCreateRequest();
            request.Loading = Task.Run(() =>
            {
                string error;
                AssetBundle bundle = Read(path, out error);
                request.WorkFinished();
                return (bundle, error);
            });
            request.completed += op => request.ReportError();
            return request;
        }

        /// <summary>
        /// The asset of the entry named <paramref name="name"/> (case-insensitive; full path or last segment, with or
        /// without extension), or null when there is no such entry.
        /// </summary>
        public Object LoadAsset(string name)
        {
            KeyValuePair<string, byte[]>? entry = FindEntry(name);
            if (entry == null) return null;
            string entryName = entry.Value.Key;
            Object asset;
            if (!assets.TryGetValue(entryName, out asset) || !IsAlive(asset))
            {
                asset = Create(entryName, entry.Value.Value);
                assets[entryName] = asset;
            }
            return asset;
        }

        /// <summary>Releases the bundle; with <paramref name="unloadAllLoadedObjects"/> its assets are destroyed too.</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
            {
                foreach (Object asset in assets.Values) DestroyImmediate(asset, true);
            }
            assets.Clear();
        }

        private static AssetBundle Read(string path, out string error)
        {
            error = null;
            try
            {
                List<KeyValuePair<string, byte[]>> entries = new List<KeyValuePair<string, byte[]>>();
                using (ZipArchive zip = ZipFile.OpenRead(path))
                {
                    foreach (ZipArchiveEntry e in zip.Entries)
                    {
                        if (e.FullName.EndsWith("/")) continue;
                        using (Stream s = e.Open())
                        using (MemoryStream m = new MemoryStream())
                        {
                            s.CopyTo(m);
                            entries.Add(new KeyValuePair<string, byte[]>(e.FullName.Replace('\\', '/'), m.ToArray()));
                        }
                    }
                }
                return new AssetBundle(path, entries);
            }
            catch (InvalidDataException)
            {
                error = "not a bundle: " + path;
                return null;
            }
        }

        /// <summary>Best match: the full entry path, then the path without extension, then the last segment.</summary>
        private KeyValuePair<string, byte[]>? FindEntry(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            string n = name.Replace('\\', '/');
            string last = n.Substring(n.LastIndexOf('/') + 1);
            Func<string, string>[] keys =
            {
                e => e,
                e => StripExtension(e),
                e => e.Substring(e.LastIndexOf('/') + 1),
                e => StripExtension(e.Substring(e.LastIndexOf('/') + 1))
            };
            string[] wanted = { n, n, last, last };
            for (int k = 0; k < keys.Length; k++)
            {
                foreach (KeyValuePair<string, byte[]> e in entries)
                {
                    string key = keys[k](e.Key);
                    if (string.Equals(key, wanted[k], StringComparison.OrdinalIgnoreCase)
                        || string.Equals(key, StripExtension(wanted[k]), StringComparison.OrdinalIgnoreCase))
                    {
                        return e;
                    }
                }
            }
            return null;
        }

        /// <summary>The asset an entry loads as, by its name and extension.</summary>
        private static Object Create(string entryName, byte[] data)
        {
            string assetName = StripExtension(entryName.Substring(entryName.LastIndexOf('/') + 1));
            string ext = Path.GetExtension(entryName).ToLowerInvariant();
            Object asset;
            if (ext == ".bytes" || ext == ".txt") asset = new TextAsset(data);
            else if (string.Equals(assetName, "AssetBundleManifest", StringComparison.OrdinalIgnoreCase)) asset = AssetBundleManifest.Parse(Encoding.UTF8.GetString(data));
            else if (ext == ".wav" || ext == ".mp3" || ext == ".ogg") asset = new AudioClip();
            else asset = GameObject.CreateAsset(assetName);
            asset.name = assetName;
            return asset;
        }

        private static string StripExtension(string path)
        {
            int dot = path.LastIndexOf('.');
            return dot > path.LastIndexOf('/') ? path.Substring(0, dot) : path;
        }
    }

    /// <summary>The pending load of <see cref="AssetBundle.LoadFromFileAsync"/>.</summary>
    public partial class AssetBundleCreateRequest : AsyncOperation
    {
        internal Task<(AssetBundle bundle, string error)> Loading;
        private bool reported;

        internal AssetBundleCreateRequest()
        {
        }

        /// <summary>The bundle (null when it could not be read); asked before it is done, it waits for the read.</summary>
        public AssetBundle assetBundle
        {
            get
            {
                ReportError();
                return Loading.Result.bundle;
            }
        }

        internal void ReportError()
        {
            if (reported) return;
            reported = true;
            string error = Loading.Result.error;
            if (error != null) Debug.LogError(error);
        }
    }

    /// <summary>Which bundles the build has and what each depends on.</summary>
    public partial class AssetBundleManifest : Object
    {
        private readonly List<string> bundles = new List<string>();
        private readonly Dictionary<string, List<string>> direct = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Reads lines "bundle: dep1, dep2" (dependencies split by commas or spaces; a line may have none).</summary>
        internal static AssetBundleManifest Parse(string text)
        {
            AssetBundleManifest manifest = new AssetBundleManifest();
            foreach (string raw in text.Split('\n'))
            {
                string line = raw.Trim();
                if (line.Length == 0) continue;
                int colon = line.IndexOf(':');
                string bundle = (colon >= 0 ? line.Substring(0, colon) : line).Trim();
                string[] deps = colon >= 0
                    ? line.Substring(colon + 1).Split(new[] { ',', ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries)
                    : new string[0];
                if (!manifest.direct.ContainsKey(bundle)) manifest.bundles.Add(bundle);
                manifest.direct[bundle] = deps.ToList();
            }
            return manifest;
        }

        public string[] GetAllAssetBundles() => bundles.ToArray();

        /// <summary>Every bundle <paramref name="assetBundleName"/> needs, directly or through others.</summary>
        public string[] GetAllDependencies(string assetBundleName)
        {
            List<string> result = new List<string>();
            HashSet<string> seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { assetBundleName };
            Stack<string> todo = new Stack<string>();
            todo.Push(assetBundleName);
            while (todo.Count > 0)
            {
                List<string> deps;
                if (!direct.TryGetValue(todo.Pop(), out deps)) continue;
                foreach (string d in deps)
                {
                    if (!seen.Add(d)) continue;
                    result.Add(d);
                    todo.Push(d);
                }
            }
            return result.ToArray();
        }
    }
}
