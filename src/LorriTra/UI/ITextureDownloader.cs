/*
 * Contract for fetching a texture from a URL, delivered asynchronously as a promise.
 */
using UnityEngine;
using RSG;

namespace LorriTra.UI
{
    public interface ITextureDownloader
    {
        IPromise<Texture2D> DownloadTexture(string url);
    }
}
