/*
 * Inspector front end for SimpleFXService: the serialized key and definition list is rebuilt into
 * the service's FxPrefabs dictionary after every deserialization.
 */
using LorriTra.Context;
using System.Collections.Generic;
using UnityEngine;

namespace LorriTra
{
	public class SimpleFXServiceView : ContextDefinitionBase<SimpleFXService, IFXService>, ISerializationCallbackReceiver
	{
		[System.Serializable]
		private class FxDefinition
		{
			public string name;
			public GameObject prefab;
		}

		[System.Serializable]
		private struct _FxDefinition
		{
			public string key;
			public SimpleFXService._FxDefinition value;
		}

		private Dictionary<string, SimpleFXService._FxDefinition> m_Properties_FxPrefabs;

		[Header("Properties")]
		[SerializeField]
		private List<_FxDefinition> m_FxPrefabs = new List<_FxDefinition>();

		public void OnAfterDeserialize()
		{
			// Place the state where it belongs
			m_Instance.FxPrefabs = m_Instance.FxPrefabs ?? new Dictionary<string, SimpleFXService._FxDefinition>();
			// Clearing first drops keys removed in the inspector since the last load.
			m_Instance.FxPrefabs.Clear();
			foreach (var t in m_FxPrefabs)
			{
				// Indexer assignment rather than Add, so a repeated key keeps its last entry
				// instead of throwing.
				m_Instance.FxPrefabs[t.key] = t.value;
			}
		}

		public void OnBeforeSerialize()
		{
		}
	}
}
