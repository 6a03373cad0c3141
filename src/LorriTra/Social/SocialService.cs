/*
 * Forwards each compose request, for email, SMS, MMS and two social shares, unchanged to the
 * IShareDriver currently assigned. It adds no checks of its own, so every call needs ShareDriver
 * set first or it throws NullReferenceException.
 */
using LorriTra.Context;
using UnityEngine;

namespace LorriTra.Social
{
    public class SocialService
    {
        /// <summary>
        /// Can be replaced at any time; SocialServiceView.SetShareDriver assigns it.
        /// </summary>
        public IShareDriver ShareDriver { get; set; }



        public void ComposeEmail(string[] to, string[] cc, string[] bcc, string subject, string body, string htmlBody, Texture2D image)
        {
            ShareDriver.ComposeEmail(to, cc, bcc, subject, body, htmlBody, image);
        }

        public void ComposeFacebookShare(string message, Texture2D image)
        {
            ShareDriver.ComposeFacebookShare(message, image);
        }

        public void ComposeMMS(string recipientPhoneNumber, string subject, string message, Texture2D image)
        {
            ShareDriver.ComposeMMS(recipientPhoneNumber, subject, message, image);
        }

        public void ComposeSMS(string recipientPhoneNumber, string message)
        {
            ShareDriver.ComposeSMS(recipientPhoneNumber, message);
        }

        public void ComposeTwitterShare(string message, Texture2D image)
        {
            ShareDriver.ComposeTwitterShare(message, image);
        }
    }
}
