/*
 * Fetches remote files and turns their bytes into usable assets. Load builds a cache path from the
 * file's version stamp and base name. It reads that file if it exists; otherwise it downloads the
 * bytes through one shared HttpClient and writes them to that path. It then hands the bytes to the
 * asset type's Read. A new version stamp gives a new cache file name, so a changed file is fetched
 * again rather than read from an older copy.
 */
using System;
using System.IO;
using System.Net.Http;
using UnityEngine;

namespace engine.filesystem
{
    /// <summary>
    /// A remote file: its name, version stamp and address.
    /// </summary>
    public sealed class FileName
    {
        public readonly string Name;
        public readonly uint Ts;
        public readonly string Url;

        public FileName(string name, uint ts, string url)
        {
            Name = name;
            Ts = ts;
            Url = url;
        }
    }

    /// <summary>
    /// A file's content read into a usable asset.
    /// </summary>
    public abstract class AssetFile
    {
        public bool IsLoaded { get; protected set; }

        internal abstract void Read(byte[] data);
    }

    public sealed class TextureAssetFile : AssetFile
    {
        public Texture2D Texture { get; private set; }

        internal override void Read(byte[] data)
        {
            // The 2x2 size is only a starting size; LoadImage resizes the texture to the decoded
            // image.
            Texture = new Texture2D(2, 2);
            // False when the bytes are not an image LoadImage can decode, even though data was
            // present.
            IsLoaded = Texture.LoadImage(data);
        }
    }

    /// <summary>
    /// Loads remote files by HTTP GET, keeping each version in a cache under persistentDataPath.
    /// </summary>
    public sealed class ResourcesManager
    {
        private static ResourcesManager _instance;
        private static readonly HttpClient _http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        public static ResourcesManager Get
        {
            get { return _instance ?? (_instance = new ResourcesManager()); }
        }

        /// <summary>
        /// The asset read from the cache or the server; IsLoaded is false when neither has it.
        /// </summary>
        public AssetFile Load<T>(FileName file) where T : AssetFile, new()
        {
            var asset = new T();
            // For example, Ts 42 and Name "icons/a.png" give persistentDataPath/files/42_a.png,
            // since GetFileName drops the folders.
            string cachePath = Path.Combine(Application.persistentDataPath, "files", file.Ts + "_" + Path.GetFileName(file.Name));
            byte[] data = File.Exists(cachePath) ? File.ReadAllBytes(cachePath) : Download(file.Url, cachePath);
            if (data != null)
            {
                asset.Read(data);
            }
            return asset;
        }

        private static byte[] Download(string url, string cachePath)
        {
            try
            {
                // Blocks the calling thread until the response arrives; after the 10-second
                // timeout the request is cancelled, which surfaces as TaskCanceledException.
                using (var response = _http.GetAsync(url).GetAwaiter().GetResult())
                {
                    if (!response.IsSuccessStatusCode)
                    {
                        return null;
                    }
                    byte[] data = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                    // Makes the files folder on the first download; an existing folder is left as
                    // it is.
                    Directory.CreateDirectory(Path.GetDirectoryName(cachePath));
                    File.WriteAllBytes(cachePath, data);
                    return data;
                }
            }
            catch (Exception e) when (e is HttpRequestException || e is System.Threading.Tasks.TaskCanceledException || e is IOException)
            {
                Debug.LogWarning("Load failed: " + url + " " + e.Message);
                // A null result makes Load return an asset whose IsLoaded stays false; exception
                // types not listed above reach Load's caller.
                return null;
            }
        }
    }
}
