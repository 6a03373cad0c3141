/*
 * Stores a recipient phone number and a message body and sends both to the social service's SMS
 * composer when Compose is called. Each OnEnable refreshes the service view reference through
 * Resolver, and Compose relies on that reference being set when it runs.
 */
using UnityEngine;

namespace LorriTra.Social
{
	public class ComposeSMSView : MonoBehaviour
	{
		[Header("Injections")]
		[SerializeField]
		private SocialServiceView m_SocialServiceView;

		[Header("Properties")]		
		[SerializeField]
		private string m_RecipientPhoneNumber;

		[SerializeField]
		[Multiline]
		private string m_Body;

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

		public void Compose()
		{
			m_SocialServiceView.Service.ComposeSMS(m_RecipientPhoneNumber, m_Body);
		}

		private void OnEnable()
		{
			m_SocialServiceView = Resolver.GetOrResolveFirstByTag(
				m_SocialServiceView, string.Empty);
		}
	}
}
