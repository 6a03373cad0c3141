/*
 * Implements IShareDriver with no working share action: every compose method throws
 * NotSupportedException and Capabilities reports ShareCapabilities.None.
 */
using System;
using UnityEngine;

namespace LorriTra.Social
{
	public class UnityEditorShareDriver : IShareDriver
	{
		#region IShareDriver implementation

		public void ComposeEmail (string[] to, string[] cc, string[] bcc, string subject, string body, string htmlBody, Texture2D image)
		{
			throw new NotSupportedException ();
		}

		public void ComposeFacebookShare (string message, Texture2D image)
		{
			throw new NotSupportedException ();
		}

		public void ComposeMMS (string recipientPhoneNumber, string subject, string message, Texture2D image)
		{
			throw new NotSupportedException ();
		}

		public void ComposeSMS (string recipientPhoneNumber, string message)
		{
			throw new NotSupportedException ();
		}

		public void ComposeTwitterShare (string message, Texture2D image)
		{
			throw new NotSupportedException ();
		}

		/// <summary>
		/// Reports None, so a caller that checks Capabilities before composing learns that no
		/// sharing is available and can avoid the exceptions.
		/// </summary>
		public ShareCapabilities Capabilities {
			get
			{
				return ShareCapabilities.None;
			}
		}

		#endregion
	}
}
