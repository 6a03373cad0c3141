/*
 * Opens platform compose screens for email, SMS, MMS, Facebook and Twitter sharing. Several of
 * these calls can attach a Texture2D image. Capabilities reports, as flags, which kinds of share
 * are available.
 */
using UnityEngine;

namespace LorriTra.Social
{
    /// <summary>
    /// A driver for the "Share" system
    /// </summary>
    public interface IShareDriver
    {
        /// <summary>
        /// A combination of ShareCapabilities flags, tested bitwise against each compose kind.
        /// </summary>
        ShareCapabilities Capabilities { get; }

        /// <summary>
        /// Recipients are given as arrays for to, cc and bcc, and the body is given both as plain
        /// text and as HTML.
        /// </summary>
        void ComposeEmail(string[] to, string[] cc, string[] bcc, string subject, string body, string htmlBody, Texture2D image);
        void ComposeFacebookShare(string message, Texture2D image);
        void ComposeMMS(string recipientPhoneNumber, string subject, string message, Texture2D image);
        void ComposeSMS(string recipientPhoneNumber, string message);
        void ComposeTwitterShare(string message, Texture2D image);
    }
}
