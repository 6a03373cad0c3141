/*
 * Gathers a recipient phone number, subject, body and image as Inspector-editable fields and
 * forwards them to the social service's MMS composer when Compose runs. The service view reference
 * is refreshed through Resolver on each enable, and Compose relies on it being set.
 */
using UnityEngine;

namespace LorriTra.Social
{
	public class ComposeMMSView : MonoBehaviour
	{	
		[Header("Injections")]
		[SerializeField]
		private SocialServiceView m_SocialServiceView;

		[Header("Properties")]
		[SerializeField]
		private string m_RecipientPhoneNumber;
	
		[SerializeField]
		private string m_Subject;

		[SerializeField]
		[Multiline]
		private string m_Body;

		[SerializeField]
		private Texture2D m_Image;

		public string recipientPhoneNumber
		{
			get
			{
				return m_RecipientPhoneNumber;
			}
			set
			{
				m_RecipientPhoneNumber = value;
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
		
		public Texture2D image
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
			// Three of these arguments are plain strings, so the order phone number, subject, body
			// must stay as written or they would silently change places.
			m_SocialServiceView.Service.ComposeMMS(
				m_RecipientPhoneNumber, m_Subject, m_Body, m_Image);
		}

		private void OnEnable()
		{
			m_SocialServiceView = Resolver.GetOrResolveFirstByTag(
				m_SocialServiceView, string.Empty);
		}
	}
}
