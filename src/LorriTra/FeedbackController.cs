/*
 * Builds a mailto URL from a configured recipient and from subject and body templates, then hands
 * it to Application.OpenURL. The four argument properties fill placeholders {0} to {3} in both
 * templates. Set them before calling OpenMailForFeedback.
 */
using System;
using UnityEngine;
using Object = System.Object;

namespace LorriTra
{

	public class FeedbackController : MonoBehaviour
	{
		/// <summary>
		/// Format arguments for the subject and body templates; a null argument is rendered as an
		/// empty string by String.Format.
		/// </summary>
		Object m_Arg1;
		Object m_Arg2;
		Object m_Arg3;
		Object m_Arg4;

		[Header( "Feedback" )]
		[SerializeField]
		String m_FeedbackRecipient = String.Empty;
		[SerializeField]
		String m_FeedbackSubject = String.Empty;
		[SerializeField, Multiline]
		String m_FeedbackBody = String.Empty;

		[SerializeField]
		String m_ProjectId = String.Empty;

		public String feedbackRecipient { get { return m_FeedbackRecipient; } set { m_FeedbackRecipient = value; } }
		public String feedbackSubject { get { return m_FeedbackSubject; } set { m_FeedbackSubject = value; } }
		public String feedbackBody { get { return m_FeedbackBody; } set { m_FeedbackBody = value; } }

		public Object arg1 { get { return m_Arg1; } set { m_Arg1 = value; } }
		public Object arg2 { get { return m_Arg2; } set { m_Arg2 = value; } }
		public Object arg3 { get { return m_Arg3; } set { m_Arg3 = value; } }
		public Object arg4 { get { return m_Arg4; } set { m_Arg4 = value; } }

		public void OpenMailForFeedback()
		{
			String subject = WWW.EscapeURL( String.Format( m_FeedbackSubject, m_Arg1, m_Arg2, m_Arg3, m_Arg4 ) ).Replace( "+", "%20" );
			String body = WWW.EscapeURL( String.Format( m_FeedbackBody, m_Arg1, m_Arg2, m_Arg3, m_Arg4 ) ).Replace( "+", "%20" );
			// The recipient is escaped the same way but is not formatted, so it takes no
			// arguments.
			String recipient = WWW.EscapeURL( m_FeedbackRecipient ).Replace( "+", "%20" );

			String url = String.Format( "mailto:{0}?subject={1}&body={2}", recipient, subject, body );
			Application.OpenURL( url );
		}
	}

}
