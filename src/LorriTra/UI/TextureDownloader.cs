/*
 * Downloads an image as a Texture2D and reports it through an RSG promise. The download runs as a
 * coroutine on the injected scheduler, and the promise is resolved with the decoded texture or
 * rejected with an exception.
 */
using System;
using System.Collections;
using System.Security.Cryptography;

using UnityEngine;

using RSG;

namespace LorriTra.UI
{
    using Context;

    public class TextureDownloader : ITextureDownloader
    {
        /// <summary>
        /// md5 hash of the Unity Error Image (for windows, it's included in the editor installation folder).
        /// Update this value if the source.gif file has changed
        /// </summary>
        private const string UnityErrorImageHash = "IH7jT43vT9XcMg+DgmF0rQ==";

        [Inject]
        private ISchedulerService Scheduler { get; set; }

        public IPromise<Texture2D> DownloadTexture(string url)
        {
            Promise<Texture2D> promise = new Promise<Texture2D>();
            if (!string.IsNullOrEmpty(url))
            {
                Scheduler.StartCoroutine(DownloadWithWWW(url, promise));
            }
            else
            {
                // A null or empty url is rejected at once, without starting a coroutine.
                promise.Reject(new System.Exception("Invalid url"));
            }

            return promise;
        }

        private IEnumerator DownloadWithWWW(string url, IPendingPromise<Texture2D> promise)
        {
            WWW www = new WWW(url);
            while (!www.isDone)
            {
                yield return www;
            }

            if (string.IsNullOrEmpty(www.error))
            {
                byte[] imageContent = www.bytes;
                // The Base64 MD5 of the raw bytes is compared with UnityErrorImageHash, and a
                // match is rejected even though it decodes.
                string imageHash = Convert.ToBase64String(MD5.Create().ComputeHash(imageContent));
                // LoadImage replaces the 2x2 placeholder size with the image's own dimensions.
                Texture2D texture = new Texture2D(2, 2);

                if (texture.LoadImage(imageContent) && imageHash != UnityErrorImageHash)
                {
                    promise.Resolve(texture);
                }
                else
                {
                    promise.Reject(new System.Exception("Invalid image (must be a PNG or a JPG image)"));
                }
            }
            else
            {
                promise.Reject(new System.Exception(www.error));
            }
        }
    }
}
