/*
 * Forwards AddItem and RemoveItem to a SlotContainer, which OnEnable sets through
 * Resolver.GetOrResolveFirstByTag from the serialized reference and m_SlotContainerTag.
 */
using UnityEngine;

namespace LorriTra.UI
{
	[RequireComponent(typeof(LayoutBase))]
	public class SlotContainerProxy : MonoBehaviour
	{
		[SerializeField, Header("Proxy"), TagField]
		private string m_SlotContainerTag = string.Empty;

		[SerializeField]
		private SlotContainer m_SlotContainer = null;

		public void AddItem(Transform transform, string id)
		{
			m_SlotContainer.AddItem(transform, id);
		}

		public Transform RemoveItem(string id)
		{
			return m_SlotContainer.RemoveItem(id);
		}
		
		private void OnEnable()
		{
			m_SlotContainer = Resolver.GetOrResolveFirstByTag<SlotContainer>(m_SlotContainer, m_SlotContainerTag);
		}
	}
}
