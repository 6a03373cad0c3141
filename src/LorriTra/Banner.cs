using UnityEngine;
namespace LorriTra
{
    /// <summary>
    /// Base for banner ad components; each subclass binds one ad provider, and callers switch the
    /// banner through ShowOrHideBanner.
    /// </summary>
    public abstract class Banner : MonoBehaviour
    {
        /// <summary>
        /// NOTE: All implementations of this should be aware that there should be a small pause
        /// between a call to HideBanner and a subsequent call do ShowBanner and vice versa,
        /// which serves to avoid accidental clicks on ads from being interpreted as game
        /// play.
        /// </summary>
        /// <param name="show"></param>
        public abstract void ShowOrHideBanner(bool show);
        public abstract void RequestBanner();
        public abstract void DestroyBanner();
    }
}
