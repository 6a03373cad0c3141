/*
 * Instantiates each configured prefab when enabled and adds it to m_SlotContainer under its id, at
 * a fixed slot when index is zero or more, otherwise through AddItem. On disable it removes each
 * id from the container and destroys the instances, so each enable creates a fresh set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LorriTra;
using LorriTra.UI;

namespace LorriTra.UI
{
	public class SlotContainerPrefabInserter : MonoBehaviour
	{
		[Serializable]
		private class PrefabData
		{
			public string id;
			/// <summary>
			/// A negative value means no fixed slot.
			/// </summary>
			public int index;
			public Transform prefab = null;
		}

		private class PrefabRuntimeData
		{
			public string id;
			public Transform instance;
		}

		[SerializeField, Header("Injections")]
		private SlotContainer m_SlotContainer = null;

		[SerializeField, Header("Prefabs")]
		private PrefabData[] m_Prefabs = new PrefabData[0];
		private List<PrefabRuntimeData> m_PrefabRuntimeData = new List<PrefabRuntimeData>();

		private void OnEnable()
		{
			foreach (var prefab in m_Prefabs)
			{
				// The instance is created with no parent; the container places it.
				var instance = Instantiate(prefab.prefab);
				m_PrefabRuntimeData.Add(new PrefabRuntimeData
				{
					id = prefab.id,
					instance = instance
				});
				if (prefab.index >= 0)
				{
					m_SlotContainer.AddItemAt(instance, prefab.id, prefab.index);
				}
				else
				{
					m_SlotContainer.AddItem(instance, prefab.id);
				}
			}
		}

		private void OnDisable()
		{
			// The instances are destroyed and the runtime list is cleared, so the next enable starts
			// from an empty list.
			foreach (var prefab in m_PrefabRuntimeData)
			{
				m_SlotContainer.RemoveItem(prefab.id);
				if (prefab.instance != null)
				{
					Destroy(prefab.instance.gameObject);
				}
			}
			m_PrefabRuntimeData.Clear();
		}
	}
}
