using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TurboSquad;
using UnityEngine;

namespace Util
{
    /// <summary>
    /// Keeps the game data in a cache: the bundles named in the data manifest (JSON under
    /// Application.streamingAssetsPath, one file a bundle) and the manifest's CRC, saved in PlayerPrefs once loaded.
    /// Prefabs and other engine assets come from the assets the host registered ("folder/name").
    /// </summary>
    public class ExoAssetControl : MonoBehaviour
    {
        public static ExoAssetControl Instance;

        static readonly Dictionary<string, JObject> cache = new Dictionary<string, JObject>();
        static readonly JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto });
        Manifest manifest;

        class Manifest
        {
            public string CRC;
            public string[] Bundles;
        }

        public bool IsUpToDate { get; private set; }
        public bool IsDataCached => cache.Count > 0;

        /// <summary>The first one stays (it is kept with GameMain across scenes).</summary>
        void Awake()
        {
            if (Instance == null) Instance = this;
        }

        /// <summary>Reads the manifest and compares its CRC with the one saved when the data was last loaded.</summary>
        public IEnumerator CheckForUpdates()
        {
            manifest = JsonConvert.DeserializeObject<Manifest>(File.ReadAllText(Constants.AssetBundleManifestPath));
            IsUpToDate = PlayerPrefs.GetString(Constants.PlayerPrefsKey.AssetBundleManifestCRC, "") == manifest.CRC;
            yield return null;
        }

        /// <summary>Loads every bundle of the manifest into the cache, a frame each, then saves the CRC.</summary>
        public IEnumerator LoadDataToCache()
        {
            cache.Clear();
            foreach (string bundle in manifest.Bundles)
            {
                cache[bundle] = JObject.Parse(File.ReadAllText(Path.Combine(Application.streamingAssetsPath, bundle + ".json")));
                yield return null;
            }
            PlayerPrefs.SetString(Constants.PlayerPrefsKey.AssetBundleManifestCRC, manifest.CRC);
            IsUpToDate = true;
        }

        /// <summary>A new object read from the cached data, or default when the bundle has no such asset.</summary>
        public T LoadData<T>(string bundle, string assetName)
        {
            if (!cache.TryGetValue(bundle, out JObject data) || !data.TryGetValue(assetName, out JToken token)) return default;
            return token.ToObject<T>(serializer);
        }

        /// <summary>The names of the assets of a cached bundle.</summary>
        public IEnumerable<string> AssetNames(string bundle) =>
            cache.TryGetValue(bundle, out JObject data) ? (IEnumerable<string>)new List<string>(((IDictionary<string, JToken>)data).Keys) : Array.Empty<string>();
    }
}
