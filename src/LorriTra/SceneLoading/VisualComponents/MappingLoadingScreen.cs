/*
 * Forwards loading start, progress and completion calls to UnityEvents assigned in the Inspector,
 * and exposes an Animator and a set of float progress displays. After deserialization, the
 * serialized display objects are rebuilt into a typed list, and ProgressDisplays hands out copies
 * of that list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;
using static LorriTra.TypedUnityEvents;
using UnityObject = UnityEngine.Object;

namespace LorriTra.SceneLoading.VisualComponents
{
	public class MappingLoadingScreen : MappingBase, IMappingLoadingScreen, ISerializationCallbackReceiver
	{
		[Header("Mapping")]
		[SerializeField] private Animator                 m_Animator;
		[SerializeField] private LogicViewBaseObject[]    m_ProgressDisplays  = new LogicViewBaseObject[0];
		public                   UnityEvent               onLoadingStarted    = new UnityEvent();
		public                   UnityEvent               onLoadingCompleted  = new UnityEvent();
		public                   FloatEvent               onLoadingProgress   = new FloatEvent();

		/// <summary>
		/// Private and not marked SerializeField, so Unity does not persist it; OnAfterDeserialize
		/// rebuilds it from m_ProgressDisplays.
		/// </summary>
		private List<IValueDisplayLogic<float>> m_ProgressDisplays_Typed = new List<IValueDisplayLogic<float>>();

		public         Animator                 Animator         => m_Animator;
		/// <summary>
		/// Each read allocates a new array, so changes to the returned array never reach the typed
		/// list.
		/// </summary>
		public         IValueDisplayLogic<float>[]     ProgressDisplays => m_ProgressDisplays_Typed.ToArray();

		public void OnAfterDeserialize()
		{
			// Clearing first stops repeated deserializations from appending duplicate entries.
			m_ProgressDisplays_Typed.Clear();
			for(var i = 0; i < m_ProgressDisplays.Length; i++)
			{
				// Each entry's LogicObject must implement IValueDisplayLogic<float>; otherwise the
				// cast throws. Empty slots are skipped.
				if(m_ProgressDisplays[i] == null) continue;
				m_ProgressDisplays_Typed.Add((IValueDisplayLogic<float>)m_ProgressDisplays[i].LogicObject);
			}
		}

		public void OnBeforeSerialize() {}
		
		public void OnLoadingStarted()
		{
			onLoadingStarted.Invoke();
		}
		public void OnLoadingProgress(float progress)
		{
			// The progress value is passed on unchanged; nothing here clamps it.
			onLoadingProgress.Invoke(progress);
		}
		public void OnLoadingComplete()
		{
			onLoadingCompleted.Invoke();
		}
	}
}
