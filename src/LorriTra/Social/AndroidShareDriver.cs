/*
 * Handles sharing on Android by encoding any supplied texture to a JPEG file and passing its path,
 * or null, with the text fields to the same-named static method on a native Java class. The
 * capabilities it reports match the five compose methods here. The email, MMS and Twitter methods
 * write to the temporary cache folder after deleting any leftover same-named file in the
 * persistent data folder, while Facebook writes straight to the persistent data folder.
 */
using UnityEngine;
using System.IO;
using LorriTra;

namespace LorriTra.Social
{
	public class AndroidShareDriver : IShareDriver
	{

		private static readonly AndroidJavaClass NativeAPIClass = new AndroidJavaClass("com.dorrobex.NativeAPI");
		/// <summary>
		/// Combined as bit flags, and Capabilities returns this fixed set whatever the device.
		/// </summary>
		private const ShareCapabilities AndroidCapabilities = ShareCapabilities.ComposeEmail | ShareCapabilities.ComposeSMS | ShareCapabilities.ComposeTwitterShare |
			ShareCapabilities.ComposeMMS | ShareCapabilities.ComposeFacebookShare ;
		
		#region IShareDriver implementation
		
		public ShareCapabilities Capabilities { get { return AndroidCapabilities; } }
		
		public void ComposeEmail (string[] to, string[] cc, string[] bcc, string subject, string body, string htmlBody, Texture2D image)
		{
			//Save the image if exist
			string imageAbsolutePath = null;
			// Unity object truthiness means a null or destroyed texture skips the file step, so
			// null is passed as the image path.
			if(image){
				string oldImagePath = Path.Combine(Application.persistentDataPath, "ComposeEmail_tmp_image.jpg");
				if(File.Exists(oldImagePath)){
					File.Delete(oldImagePath);
				}
				imageAbsolutePath = Path.Combine(Application.temporaryCachePath, "ComposeEmail_tmp_image.jpg");
				// Quality 75 on Unity's 0 to 100 JPEG scale, and the fixed file name means each
				// call overwrites the previous image.
				byte[] bytes = image.EncodeToJPG(75);
				File.WriteAllBytes(imageAbsolutePath, bytes);
			}	
			
			NativeAPIClass.CallStatic("ComposeEmail", to, cc, bcc, subject, body, htmlBody, imageAbsolutePath);
		}
		
		public void ComposeFacebookShare (string message, Texture2D image)
		{
			//Save the image if exist
			string imageAbsolutePath = null;
			if(image){
				// No earlier copy is deleted here, but WriteAllBytes replaces any existing file of
				// this name.
				imageAbsolutePath = Path.Combine(Application.persistentDataPath, "ComposeFacebookShare_tmp_image.jpg");
				byte[] bytes = image.EncodeToJPG(75);
				File.WriteAllBytes(imageAbsolutePath, bytes);
			}
			
			NativeAPIClass.CallStatic("ComposeFacebookShare", message, imageAbsolutePath);
		}
		
		public void ComposeMMS (string recipientPhoneNumber, string subject, string message,  Texture2D image)
		{
			//Save the image if exist
			string imageAbsolutePath = null;
			if(image){
				string oldImagePath = Path.Combine(Application.persistentDataPath, "ComposeMMS_tmp_image.jpg");
				if(File.Exists(oldImagePath)){
					File.Delete(oldImagePath);
				}
				imageAbsolutePath = Path.Combine(Application.temporaryCachePath, "ComposeMMS_tmp_image.jpg");
				byte[] bytes = image.EncodeToJPG(75);
				File.WriteAllBytes(imageAbsolutePath, bytes);
			}
			
			NativeAPIClass.CallStatic("ComposeMMS", recipientPhoneNumber, subject, message, imageAbsolutePath);
		}
		
		/// <summary>
		/// With no image, nothing is written to disk and the arguments go straight to Java.
		/// </summary>
		public void ComposeSMS (string recipientPhoneNumber, string message)
		{
			NativeAPIClass.CallStatic("ComposeSMS", recipientPhoneNumber, message);
		}
		
		public void ComposeTwitterShare (string message, Texture2D image)
		{
			//Save the image if exist
			string imageAbsolutePath = null;
			if(image){
				string oldImagePath = Path.Combine(Application.persistentDataPath, "ComposeTwitterShare_tmp_image.jpg");
				if(File.Exists(oldImagePath)){
					File.Delete(oldImagePath);
				}
				imageAbsolutePath = Path.Combine(Application.temporaryCachePath, "ComposeTwitterShare_tmp_image.jpg");
				byte[] bytes = image.EncodeToJPG(75);
				File.WriteAllBytes(imageAbsolutePath, bytes);
			}
			
			NativeAPIClass.CallStatic("ComposeTwitterShare", message, imageAbsolutePath);
		}
		
		#endregion
		
	}
}
