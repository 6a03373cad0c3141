/*
 * Fetches textures by URL through an injected downloader, keeps them in an injected file cache
 * until an expiration time, and reports each outcome through the GetTexture2DFromURLComplete
 * event. After injection, a self-rescheduling pass purges expired entries. The scheduler defers
 * every save to the next main-thread update. Dispose only stops that pass.
 */
using System;
using System.IO;

using UnityEngine;

using RSG;
using Newtonsoft.Json;

namespace LorriTra.UI
{
    using Context;

    public class ImageService : IDisposable
    {
        /// <summary>
        /// Once Dispose clears this, the next expiration pass returns without rescheduling, which
        /// ends the loop.
        /// </summary>
        private bool m_CheckExpirationDates = true;

        public event EventHandler<GetTexture2DFromURLCompleteArgs> GetTexture2DFromURLComplete
        {
            add { m_GetTexture2DFromURLComplete += value; }
            remove { m_GetTexture2DFromURLComplete -= value; }
        }
        private EventHandler<GetTexture2DFromURLCompleteArgs> m_GetTexture2DFromURLComplete;

        /// <summary>
        /// In seconds, for requests that pass no expiration date; the view replaces the
        /// constructor's one-day value with its own setting.
        /// </summary>
        public int DefaultExpirationDuration { get; set; }

        public string ProjectId { get; set; }

        public int CheckExpirationDateDelay { get; set; }

        [Inject]
        private ISchedulerService Scheduler { get; set; }

        [Inject]
        private ITextureFileCache TextureFileCache { get; set; }

        [Inject]
        private ITextureDownloader TextureDownloader { get; set; }

        public ImageService()
        {
            DefaultExpirationDuration = 86400; // One day
        }

        public void OnAllPropertiesInjected()
        {
            // The first expiration pass runs on the next update, and each pass then schedules the
            // following one.
            Scheduler.ScheduleOnceNextUpdateOnMainThread(ProcessCheckCacheExpirationDates);
        }

        protected void TriggerGetTexture2DFromURLComplete(GetTexture2DFromURLCompleteArgs arg)
        {
            if (m_GetTexture2DFromURLComplete != null)
            {
                m_GetTexture2DFromURLComplete(this, arg);
            }
        }

        private void OnRemovedFromContext()
        {
            Dispose();
        }

        /// <summary>
        /// Results arrive only through the event, which always carries the url as given so
        /// subscribers can match it to their request; a null or empty url raises nothing.
        /// </summary>
        public void GetTexture2DFromURLAsync(string url, DateTime? expirationDate, bool forceDownload = false)
        {
            if (!expirationDate.HasValue)
            {
                expirationDate = DateTime.UtcNow.AddSeconds(DefaultExpirationDuration);
            }

            if (string.IsNullOrEmpty(url))
            {
                return;
            }

            // Everything from "?t=" on is dropped to form the cache and download key, so
            // "img.png?t=5" and "img.png?t=9" share one cache entry.
            string rawURL = url;
            if (rawURL.Contains("?t="))
            {
                rawURL = rawURL.Substring(0, rawURL.IndexOf("?t="));
            }

            if (TextureFileCache.ContainsKey(rawURL) && !forceDownload)
            {
                Texture2D possibleTexture = TextureFileCache.GetTexture(rawURL);
                TriggerGetTexture2DFromURLComplete(new GetTexture2DFromURLCompleteArgs(url, possibleTexture, null));
            }

            // On failure the event carries a null texture and the error; on success the texture is
            // stored under the stripped key with the computed expiration, and a save is scheduled
            // before the event is raised.
            TextureDownloader.DownloadTexture(rawURL)
                .Catch(error =>
                    {
                        TriggerGetTexture2DFromURLComplete(new GetTexture2DFromURLCompleteArgs(url, null, error));
                    })
                .Then(texture =>
                    {
                        TextureFileCache.SetTexture(rawURL, texture, expirationDate.Value);
                        Scheduler.ScheduleOnceNextUpdateOnMainThread(TextureFileCache.SaveToDisk);
                    
                        TriggerGetTexture2DFromURLComplete(new GetTexture2DFromURLCompleteArgs(url, texture, null));
                    });
        }

        public void Dispose()
        {
            m_CheckExpirationDates = false;
        }

        /// <summary>
        /// Removes under exactly the given key and deletes its file; the scheduled save rewrites
        /// the stored index without it.
        /// </summary>
        public void ClearCacheEntry(string url)
        {
            TextureFileCache.Remove(url);
            Scheduler.ScheduleOnceNextUpdateOnMainThread(TextureFileCache.SaveToDisk);
        }

        public void ClearCache()
        {
            TextureFileCache.Clear();
            Scheduler.ScheduleOnceNextUpdateOnMainThread(TextureFileCache.SaveToDisk);
        }

        /// <summary>
        /// The cache writes its files under temporaryCachePath, so a folder of the same name under
        /// persistentDataPath is deleted on each pass; a save follows only when some expired entry
        /// was removed.
        /// </summary>
        private void ProcessCheckCacheExpirationDates()
        {
            if (this == null || !m_CheckExpirationDates)
            {
                return;
            }

            // Avoid duplicate cache
            string old = Path.Combine(Application.persistentDataPath, "ImageServiceCache");
            if (Directory.Exists(old))
            {
                Directory.Delete(old, true);
            }

            if (TextureFileCache.RemoveExpiredFiles())
            {
                Scheduler.ScheduleOnceNextUpdateOnMainThread(TextureFileCache.SaveToDisk);
            }

            Scheduler.ScheduleInSecondsOnMainThread(ProcessCheckCacheExpirationDates, CheckExpirationDateDelay);
        }

        /// <summary>
        /// Each construction in this file sets either Texture or Error and leaves the other null.
        /// </summary>
        public class GetTexture2DFromURLCompleteArgs : EventArgs
        {
            public string URL { get; private set; }
            public Texture2D Texture { get; private set; }
            public Exception Error { get; private set; }

            public GetTexture2DFromURLCompleteArgs(string url, Texture2D texture, Exception error)
                : base()
            {
                URL = url;
                Texture = texture;
                Error = error;
            }
        }
    }

    /// <summary>
    /// Only JsonProperty fields are written, so a restored entry has no texture until it is read
    /// from filepath, and it counts as not dirty.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    internal class CacheEntry
    {
        [JsonProperty]
        public string filepath;

        [JsonIgnore]
        public Texture2D texture;

        [JsonProperty]
        public DateTime expirationDate;

        public bool isDirty;

        [JsonProperty]
        public int byteSize;

        [JsonProperty]
        public DateTime creationDate;

        [JsonProperty]
        public DateTime editionDate;
    }
}
