/*
 * Hosts a TextureDownloader and registers it under both its class and ITextureDownloader, so
 * either type can be injected.
 */
using System;

namespace LorriTra.UI
{
    using Context;

    public class TextureDownloaderView : ViewBase<TextureDownloader>
    {
        protected override Type[] RegisteringTypes
        {
            get
            {
                return new[]
                {
					typeof(TextureDownloader),
					typeof(ITextureDownloader),
				};
            }
        }
    }
}
