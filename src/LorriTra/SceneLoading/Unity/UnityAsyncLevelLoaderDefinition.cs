/*
 * Copies a serialized minimum loading time onto the inherited loader instance after
 * deserialization, and disposes and clears that instance when the component is destroyed.
 */
using LorriTra.Context;
using UnityEngine;

namespace LorriTra.SceneLoading.Unity
{
	public class UnityAsyncLevelLoaderDefinition : ContextDefinitionBase<Internal.UnityAsyncLevelLoader, Internal.IAsyncLevelLoader>, ISerializationCallbackReceiver
	{
		[Header("Properties")]
		[SerializeField] private float m_MinimumLoadingTime;

		public void OnAfterDeserialize()
		{
			m_Instance.MinimumLoadingTime = m_MinimumLoadingTime;
		}

		public void OnBeforeSerialize()
		{
		}

		private void OnDestroy()
		{
			m_Instance.Dispose();
			m_Instance = null;
		}
	}
}
