/*
 * On each enable, asks a SourceProxy for a component of type T and stores it as Link when
 * SourceProxy invokes the callback.
 */
namespace LorriTra
{
	using UnityEngine;

	public class ProxyBase<T> : MonoBehaviour where T : Component
	{
		[SerializeField]
		private T m_Link;

		[Header("Properties")]
		[SerializeField]
		private SourceProxy m_ProxiedSource = new SourceProxy();

		private void OnEnable()
		{
			m_ProxiedSource.GetLink<T>(OnLinked);
		}

		#region Properties
		protected T Link
		{
			get { return m_Link; }
		}

		protected bool HasLink
		{
			get { return m_Link != null; }
		}
		#endregion

		#region Scene Transition
		protected virtual void OnBeforeLink(T previous) { }

		protected virtual void OnAfterLink(T linked) { }

		/// <summary>
		/// OnBeforeLink sees the old link, possibly null, and OnAfterLink the new one; m_Link is
		/// swapped between the two calls.
		/// </summary>
		private void OnLinked(T link)
		{
			OnBeforeLink(m_Link);

			m_Link = link;

			OnAfterLink(m_Link);
		}
		#endregion
	}
}
