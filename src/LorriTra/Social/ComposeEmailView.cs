/*
 * Holds an email's recipients, subject, plain and HTML bodies and image as Inspector-editable
 * fields, and hands them all to the social service when Compose is called. OnEnable refreshes the
 * service view reference through Resolver, so Compose depends on that reference coming from the
 * Inspector or from the component having been enabled. The properties only read and write the
 * backing fields, so values set from code before Compose are the ones sent.
 */
using UnityEngine;

namespace LorriTra.Social
{
	/// <summary>
	/// Compose email view.
	/// </summary>
	public class ComposeEmailView : MonoBehaviour
	{
		[Header("Injections")]
		[SerializeField]
		private SocialServiceView m_SocialServiceView;
	
		[SerializeField]
		private string m_Subject;

		[SerializeField]
		[Multiline]
		private string m_Body;

		[SerializeField]
		[Multiline]
		private string m_HTMLBody;

		[SerializeField]
		private Texture2D m_Image;
	
		[Header("Properties")]
		[SerializeField]
		private string[] m_To = new string[0];
	
		[SerializeField]
		private string[] m_CC = new string[0];
	
		[SerializeField]
		private string[] m_BCC = new string[0];

		public string[] to
		{
			get
			{
				return m_To;
			}
			set
			{
				m_To = value;
			}
		}
		
		public string[] cc
		{
			get
			{
				return m_CC;
			}
			set
			{
				m_CC = value;
			}
		}
		
		public string[] bcc
		{
			get
			{
				return m_BCC;
			}
			set
			{
				m_BCC = value;
			}
		}
		
		public string subject
		{
			get
			{
				return m_Subject;
			}
			set
			{
				m_Subject = value;
			}
		}
		
		public string body
		{
			get
			{
				return m_Body;
			}
			set
			{
				m_Body = value;
			}
		}
		
		public string HTMLBody
		{
			get
			{
				return m_HTMLBody;
			}
			set
			{
				m_HTMLBody = value;
			}
		}
		
		public Texture2D Image
		{
			get
			{
				return m_Image;
			}
			set
			{
				m_Image = value;
			}
		}

		public void Compose()
		{
			m_SocialServiceView.Service.ComposeEmail(
				m_To, m_CC, m_BCC, m_Subject, m_Body, m_HTMLBody, m_Image);
		}

		private void OnEnable()
		{
			m_SocialServiceView = Resolver.GetOrResolveFirstByTag(
				m_SocialServiceView, string.Empty);
		}
	}
}
