/*
 * Contract for a URL-keyed texture cache with per-entry expiration dates, an adjustable size limit
 * and saving to disk.
 */
using UnityEngine;
using RSG;
using System;

namespace LorriTra.UI
{
	public interface ITextureFileCache
	{
		int MaxCacheSize { get; set; }
		bool ContainsKey(string url);

		void Clear();
		Texture2D GetTexture (string url);
		void Initialize();
		void Remove (string url);
		bool RemoveExpiredFiles();
		void SaveToDisk();
		void SetTexture (string url, Texture2D texture, DateTime expirationDate);
	}
}
