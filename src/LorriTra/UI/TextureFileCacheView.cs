/*
 * Hosts a TextureFileCache, copies the inspector's size limit onto it, and registers it under both
 * its class and ITextureFileCache for injection.
 */
using System;
using UnityEngine;

namespace LorriTra.UI
{
    using Context;

    public class TextureFileCacheView : ViewBase<TextureFileCache>
    {
        [Header("Properties")]
        [SerializeField]
        private int m_MaxCacheSize = 100000000; // 100MB

        protected override void SetInstanceProperties()
        {
            base.SetInstanceProperties();
            Instance.MaxCacheSize = m_MaxCacheSize;
        }

        protected override Type[] RegisteringTypes
        {
            get
            {
                return new[]
                {
					typeof(TextureFileCache),
					typeof(ITextureFileCache),
				};
            }
        }
    }
}
