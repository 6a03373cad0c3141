using UnityEngine;

namespace LorriTra.Social
{
	/// <summary>
	/// Keeps tweet text and an image as editable fields and forwards both, as they are at that
	/// moment, to the social service's Twitter share when Compose runs; OnEnable refreshes the
	/// service view reference through Resolver before use.
	/// </summary>
	public class ComposeTwitterShareView : MonoBehaviour
	{
		[Header("Injections")]
		[SerializeField]
		private SocialServiceView m_SocialServiceView;
	
		[Header("Properties")]
		[SerializeField]
		[Multiline]
		private string m_Body;
	
		[SerializeField]
		private Texture2D m_Image;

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
			m_SocialServiceView.Service.ComposeTwitterShare(m_Body, m_Image);
		}
		
		private void OnEnable()
		{
			m_SocialServiceView = Resolver.GetOrResolveFirstByTag(
				m_SocialServiceView, string.Empty);
		}
	}
}
