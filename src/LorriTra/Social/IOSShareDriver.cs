/*
 * Passes share requests to native iOS composers for mail, messages and Twitter. When a method gets
 * a Texture2D, it encodes the texture as JPEG and writes it to a fixed, per-method file under
 * Application.temporaryCachePath, then hands that path to native code as the attachment. Without
 * an image, the path stays null. Recipient arrays go to native code with explicit counts, and SMS
 * and MMS share one native entry point. Capabilities reports a fixed flag set.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;

namespace LorriTra.Social
{
	public class IOSShareDriver : IShareDriver
	{
		public ShareCapabilities Capabilities
		{
			get
			{
				// Returns the constant flag set declared with the imports, so it never varies at
				// runtime.
				return IOSCapabilities;
			}
		}

		public void ComposeEmail(string[] to, string[] cc, string[] bcc, string subject, string body, string htmlBody, Texture2D image)
		{
			string imagePath = null;

			// Unity's Object bool conversion is false for a null or destroyed texture, so no file
			// is written and imagePath stays null.
			if(image)
			{
				string temporaryImagePath = System.IO.Path.Combine(Application.persistentDataPath, "ComposeEmail_tmp_image.jpg");

				// Clears any file with the same name under persistentDataPath before the new image
				// is written.
				if(System.IO.File.Exists(temporaryImagePath))
				{
					System.IO.File.Delete(temporaryImagePath);
				}

				// The file name is fixed, so each call overwrites the attachment from the previous
				// email.
				imagePath = System.IO.Path.Combine(Application.temporaryCachePath, "ComposeEmail_tmp_image.jpg");

				byte[] binaryImageData = image.EncodeToJPG();

				System.IO.File.WriteAllBytes(imagePath, binaryImageData);
			}

			// Native code cannot read a managed array's length, so each list is sent with its
			// count and null becomes 0; e.g. two addresses in to with null cc and bcc give sizes
			// 2, 0, 0.
			_ComposeEmail(to, to != null ? to.Length : 0, cc, cc != null ? cc.Length : 0, bcc, bcc != null ? bcc.Length : 0, subject, body, htmlBody, imagePath);
		}

		public void ComposeFacebookShare(string message, Texture2D image)
		{
			if(image)
			{
				string temporaryImagePath = System.IO.Path.Combine(Application.persistentDataPath, "ComposeFacebookShare_tmp_image.jpg");

				if(System.IO.File.Exists(temporaryImagePath))
				{
					System.IO.File.Delete(temporaryImagePath);
				}

				string imagePath = System.IO.Path.Combine(Application.temporaryCachePath, "ComposeFacebookShare_tmp_image.jpg");

				byte[] binaryImageData = image.EncodeToJPG();

				System.IO.File.WriteAllBytes(imagePath, binaryImageData);
			}
		}

		public void ComposeMMS(string recipientPhoneNumber, string subject, string message, Texture2D image)
		{
			string imagePath = null;

			if(image)
			{
				string temporaryImagePath = System.IO.Path.Combine(Application.persistentDataPath, "ComposeMMS_tmp_image.jpg");

				if(System.IO.File.Exists(temporaryImagePath))
				{
					System.IO.File.Delete(temporaryImagePath);
				}

				imagePath = System.IO.Path.Combine(Application.temporaryCachePath, "ComposeMMS_tmp_image.jpg");

				byte[] binaryImageData = image.EncodeToJPG();

				System.IO.File.WriteAllBytes(imagePath, binaryImageData);
			}

			// A null or empty number becomes an empty array, so native code gets a count of 0
			// instead of a null array.
			string[] to = !String.IsNullOrEmpty(recipientPhoneNumber) ? new string[] { recipientPhoneNumber } : new string[0];

			_ComposeMMS(to, to.Length, subject, message, imagePath);
		}

		public void ComposeSMS(string recipientPhoneNumber, string message)
		{
			string[] to = !String.IsNullOrEmpty(recipientPhoneNumber) ? new string[] { recipientPhoneNumber } : new string[0];

			// SMS uses the MMS native call with a null subject and a null attachment path.
			_ComposeMMS(to, to.Length, null, message, null);
		}

		public void ComposeTwitterShare(string message, Texture2D image)
		{
			string imagePath = null;

			if(image)
			{
				string temporaryImagePath = System.IO.Path.Combine(Application.persistentDataPath, "ComposeTwitterShare_tmp_image.jpg");

				if(System.IO.File.Exists(temporaryImagePath))
				{
					System.IO.File.Delete(temporaryImagePath);
				}

				imagePath = System.IO.Path.Combine(Application.temporaryCachePath, "ComposeTwitterShare_tmp_image.jpg");

				byte[] binaryImageData = image.EncodeToJPG();

				System.IO.File.WriteAllBytes(imagePath, binaryImageData);
			}

			// imagePath is null when no image was given, so the native side receives no
			// attachment.
			_ComposeTwitter(message, imagePath);
		}
		
		#region External calls
        /// <summary>
        /// Bitwise OR of the five compose flags; callers test for a single feature by masking
        /// Capabilities with one flag.
        /// </summary>
        const ShareCapabilities IOSCapabilities = ShareCapabilities.ComposeEmail | ShareCapabilities.ComposeFacebookShare | ShareCapabilities.ComposeMMS | ShareCapabilities.ComposeSMS | ShareCapabilities.ComposeTwitterShare;

		[DllImport("__Internal")]
		private static extern void _ComposeEmail([In][Out]string[] to, int toSize, [In][Out]string[] cc, int ccSize, [In][Out]string[] bcc, int bccSize, string subject, string body, string htmlBody, string attachmentPath);

		[DllImport("__Internal")]
		private static extern void _ComposeMMS([In][Out]string[] to, int toSize, string subject, string body, string attachmentPath);

		[DllImport("__Internal")]
		private static extern void _ComposeTwitter(string body, string attachmentPath);
		#endregion
	}
}
