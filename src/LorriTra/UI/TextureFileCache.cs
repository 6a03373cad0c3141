/*
 * Keeps textures per URL key in memory with an expiration date and persists them as PNG files
 * under temporaryCachePath, with a JSON index of the entries stored in PlayerPrefs. Initialize
 * restores that index after injection, and GetTexture reloads a file lazily when an entry has no
 * texture. SaveToDisk first trims the cache to MaxCacheSize by evicting the least recently edited
 * entries, then writes dirty textures and the index in a coroutine. Removal, clearing and expiry
 * delete files right away but leave the stored index for the next save to rewrite.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Newtonsoft.Json;
using System.Text;

using UnityEngine;
using LorriTra.Context;

namespace LorriTra.UI
{
    using Context;

    public class TextureFileCache : ITextureFileCache
    {
        /// <summary>
        /// PlayerPrefs key holding the JSON of m_CachedTexture.
        /// </summary>
        private const string CacheKey = "ImageService.m_CachePath";

        private Dictionary<string, CacheEntry> m_CachedTexture = new Dictionary<string, CacheEntry>();

        /// <summary>
        /// Set for the whole save coroutine, including its initial wait; SaveToDisk calls made
        /// meanwhile are dropped.
        /// </summary>
        private bool m_SaveToDiskRunning = false;

        [Inject]
        public ISchedulerService Scheduler { get; set; }

        private void OnAllPropertiesInjected()
        {
            Initialize();
        }

        /// <summary>
        /// In bytes, compared against the sum of the entries' byteSize.
        /// </summary>
        public int MaxCacheSize { get; set; }

        /// <summary>
        /// Goes through GetTexture, so an entry counts only if it is unexpired and loadable, and
        /// the check may read and decode its file.
        /// </summary>
        public bool ContainsKey(string url)
        {
            return GetTexture(url) != null;
        }

        public void Clear()
        {
            m_CachedTexture.Clear();

            string cachePath = Path.Combine(Application.temporaryCachePath, "ImageServiceCache");
            if (Directory.Exists(cachePath))
            {
                Directory.Delete(cachePath, true);
            }
        }

        /// <summary>
        /// Returns null for an unknown key, an expired entry, a missing file or a file that fails
        /// to decode. Expired entries are left in place for RemoveExpiredFiles.
        /// </summary>
        public Texture2D GetTexture(string url)
        {
            if (m_CachedTexture.ContainsKey(url))
            {
                var entry = m_CachedTexture[url];
                var now = DateTime.UtcNow;
                bool notExpired = entry.expirationDate > now;

                if (notExpired)
                {
                    if (entry.texture == null)
                    {
                        if (File.Exists(entry.filepath))
                        {
                            byte[] content = File.ReadAllBytes(entry.filepath);
                            var texture = new Texture2D(2, 2);
                            if (texture.LoadImage(content))
                            {
                                m_CachedTexture[url].texture = texture;
                                entry.texture = texture;
                            }
                        }
                    }

                    if (entry.texture != null)
                    {
                        return entry.texture;
                    }
                }
            }
            return null;
        }

        public void Initialize()
        {
            string data = PlayerPrefs.GetString(CacheKey, string.Empty);
            if (!string.IsNullOrEmpty(data))
            {
                Dictionary<string, CacheEntry> entries = SerializationService.JSONSerializer.Deserialize<Dictionary<string, CacheEntry>>(data, false);
                if (entries != null)
                {
                    // An entry is kept only if its file still exists and its key is not already in
                    // memory, so in-memory entries win.
                    foreach (var entry in entries.Where(p => p.Value.texture == null))
                    {
                        if (File.Exists(entry.Value.filepath) && !m_CachedTexture.ContainsKey(entry.Key))
                        {
                            m_CachedTexture[entry.Key] = entry.Value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the entry's file and then the entry; an unknown key is ignored.
        /// </summary>
        public void Remove(string url)
        {
            if (m_CachedTexture.ContainsKey(url))
            {
                string path = m_CachedTexture[url].filepath;

                // Delete cache file
                if (File.Exists(path))
                {
                    File.Delete(path);
                }

                m_CachedTexture.Remove(url);
            }
        }

        public bool RemoveExpiredFiles()
        {
            bool cacheChanged = false;
            DateTime now = DateTime.UtcNow;

            // Remove exceeded time storage
            var expiredKeys = m_CachedTexture.Where(p => p.Value.expirationDate < now).ToArray();
            // The expired pairs were copied to an array, so removing from the dictionary does not
            // disturb enumeration, and the array still holds each file path for the deletion
            // below.
            foreach (var item in expiredKeys)
            {
                m_CachedTexture.Remove(item.Key);
                cacheChanged = true;
            }

            // Remove expired cache files
            foreach (var item in expiredKeys)
            {
                string path = item.Value.filepath;
                if (!string.IsNullOrEmpty(path) && File.Exists(path))
                {
                    File.Delete(path);
                }
            }

            // True when any entry was removed, which tells the caller to save.
            return cacheChanged;
        }

        public void SaveToDisk()
        {
            // avoid overlapping saves
            if (!m_SaveToDiskRunning)
            {
                ProcessEnsureCacheMaximumSize();
                
                Scheduler.StartCoroutine(ProcessSaveToDisk());
            }
        }

        /// <summary>
        /// Marks the entry dirty so the next save writes its PNG. byteSize is the texture's runtime
        /// memory size, not the file size. editionDate is refreshed on every call and drives
        /// eviction order, while creationDate is set only for a new entry. filepath keeps its old
        /// value until the next save.
        /// </summary>
        public void SetTexture(string url, Texture2D texture, DateTime expirationDate)
        {
            if (m_CachedTexture.ContainsKey(url))
            {
                m_CachedTexture[url].texture = texture;
                m_CachedTexture[url].expirationDate = expirationDate;
                m_CachedTexture[url].isDirty = true;
                m_CachedTexture[url].byteSize = UnityEngine.Profiling.Profiler.GetRuntimeMemorySize(texture);
                m_CachedTexture[url].editionDate = DateTime.UtcNow;
            }
            else
            {
                m_CachedTexture[url] = new CacheEntry()
                {
                    expirationDate = expirationDate,
                    texture = texture,
                    isDirty = true,
                    byteSize = UnityEngine.Profiling.Profiler.GetRuntimeMemorySize(texture),
                    creationDate = DateTime.UtcNow,
                    editionDate = DateTime.UtcNow
                };
            }
        }

        /// <summary>
        /// The same URL always maps to the same name; Base64 output can contain '/', which turns
        /// part of the name into a subfolder.
        /// </summary>
        public static string URLToFilePath(string url)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(url);
            return Convert.ToBase64String(MD5.Create().ComputeHash(bytes));
        }

        private IEnumerator ProcessSaveToDisk()
        {
            m_SaveToDiskRunning = true;

            // Dirty entries are collected after this wait, so textures set meanwhile are written
            // by this run even though their own save requests were dropped.
            yield return new WaitForSeconds(3);

            var unsavedCacheEntries =
                m_CachedTexture
                .Where(p => p.Value.isDirty && p.Value.texture != null)
                .ToArray();

            foreach (var item in unsavedCacheEntries)
            {
                // Encode to file
                string newFileName = URLToFilePath(item.Key);
                string newPath = Path.Combine(Application.temporaryCachePath, "ImageServiceCache/" + newFileName + ".png");
                // Created when missing, which also covers a nested folder from a '/' in the file
                // name.
                string directoryPath = Path.GetDirectoryName(newPath);

                try
                {
                    if (!Directory.Exists(directoryPath))
                    {
                        Directory.CreateDirectory(directoryPath);
                    }

                    byte[] encoded = item.Value.texture.EncodeToPNG();
                    File.WriteAllBytes(newPath, encoded);

                    m_CachedTexture[item.Key].filepath = newPath;
                    m_CachedTexture[item.Key].isDirty = false;
                }
                catch (Exception e)
                {
                    // A failed write leaves the entry dirty, so the next save tries it again.
                    Logger.LogErrorFormat(this, "ER000", "Could not write to cache {0}", e.Message);
                }

                // Writing one file per frame spreads the PNG encoding over several frames.
                yield return new WaitForEndOfFrame();
            }

            // The index is written after the PNG files, so it holds their file paths.
            string serialized = SerializationService.JSONSerializer.Serialize(m_CachedTexture, false);
            PlayerPrefs.SetString(CacheKey, serialized);

            m_SaveToDiskRunning = false;
        }

        /// <summary>
        /// Worked example with MaxCacheSize 100 and byteSizes 40, 50 and 30 from oldest to newest
        /// edit: the total of 120 exceeds 100, so the oldest entry is marked and the total drops to
        /// 80. That is below 100, so only that entry and its file are removed.
        /// </summary>
        private void ProcessEnsureCacheMaximumSize()
        {
            int total = 0;
            foreach (KeyValuePair<string, CacheEntry> item in m_CachedTexture)
            {
                total += item.Value.byteSize;
            }

            if (total > MaxCacheSize)
            {
                MainThreadLogger.LogFormat("ImageService cache exceeded maximum size {0} > {1}", total, MaxCacheSize);

                var all = new List<string>();
                foreach (var entry in m_CachedTexture.OrderBy(p => p.Value.editionDate))
                {
                    all.Add(entry.Key);
                    total -= entry.Value.byteSize;
                    if (total < MaxCacheSize)
                    {
                        break;
                    }
                }

                for (int i = 0; i < all.Count; i++)
                {
                    Remove(all[i]);
                }
            }
        }
    }
}
