/*
 * Spawns effect prefabs looked up by key in FxPrefabs and destroys them after the definition's
 * duration, each as a coroutine on the injected scheduler. The inner instance of each
 * IContextObjectInjection component on the spawned object is injected from the default context.
 * ShowFeedbackAt places the effect at a given pose; StartFX reparents it under an object found by
 * path, stretching UI rects over it. Unknown keys are ignored.
 */
using System;
using System.Collections;
using LorriTra.Context;
using UnityEngine;
using System.Collections.Generic;


namespace LorriTra
{
	public class SimpleFXService : IFXService
	{
		//////////////////////////////////////////////////////////
		// INNER
		[Serializable]
		public struct _FxDefinition
		{
			public GameObject prefab;
			/// <summary>
			/// Lifetime in milliseconds; both paths multiply by 0.001, so 1500 keeps the instance
			/// for 1.5 seconds.
			/// </summary>
			public int duration;
			public string parentPath;
		}

		//////////////////////////////////////////////////////////
		// STATE
		public Dictionary<string, _FxDefinition> FxPrefabs;

		//////////////////////////////////////////////////////////
		// INJECTIONS
		[Inject]
		private ISchedulerService Scheduler { get; set; }

		//////////////////////////////////////////////////////////
		// INTERFACE: IFXService
		public void ShowFeedbackAt(string type, Vector3 position, Quaternion rotation)
		{
			_FxDefinition definition;
			if (FxPrefabs.TryGetValue(type, out definition))
			{
				Scheduler.StartCoroutine(StartFeedbackAt(position, rotation, definition.prefab, definition.duration * 0.001f));
			}
		}

		public void StartFX(string fxID)
		{
			_FxDefinition definition;
			if (FxPrefabs.TryGetValue(fxID, out definition))
			{
				Scheduler.StartCoroutine(StartFX(definition));
			}
		}

		//////////////////////////////////////////////////////////
		// LOGIC
		private IEnumerator StartFX(_FxDefinition definition)
		{
			// Create the instance
			var instance = GameObject.Instantiate(definition.prefab);

			// Handle injections on the prefab
			foreach (var t in instance.GetComponentsInChildren<Component>())
			{
				// Only active components are scanned, since includeInactive is left false;
				// components on inactive children are not injected.
				if (t is IContextObjectInjection)
				{
					ContextService.Default.InjectInstance((t as IContextObjectInjection).Instance);
				}
			}

			// Is a parent path given?
			if (!string.IsNullOrEmpty(definition.parentPath))
			{
				// Find it
				GameObject parentWithName = GameObject.Find(definition.parentPath);
				// A missing parent is not an error: the instance stays at the scene root but is
				// still destroyed after the duration.
				if (parentWithName != null)
				{
					// Place the transform under the found parent
					instance.transform.SetParent(parentWithName.transform);

					// Stretch the rects if possible
					if (instance.transform is RectTransform)
					{
						var canvasTr = (RectTransform)instance.transform;
						// Anchors from 0 to 1 with zero sizeDelta make the rect cover its parent
						// exactly, so an 800x600 parent yields an 800x600 rect.
						canvasTr.anchorMin = Vector2.zero;
						canvasTr.anchorMax = Vector2.one;
						canvasTr.sizeDelta = Vector2.zero;
					}
				}
			}

			// Wait for duration to complete
			yield return new WaitForSeconds(definition.duration * 0.001f);

			// Cleanup
			GameObject.Destroy(instance);
		}

		private IEnumerator StartFeedbackAt(Vector3 position, Quaternion rotation, GameObject prefab, float duration)
		{
			// Create the instance
			var instance = GameObject.Instantiate(prefab);

			// Handle injections on the prefab
			foreach (var t in instance.GetComponentsInChildren<Component>())
			{
				if (t is IContextObjectInjection)
				{
					ContextService.Default.InjectInstance((t as IContextObjectInjection).Instance);
				}
			}

			// Place at given position
			Transform tr = instance.transform;
			tr.position = position;
			tr.rotation = rotation;

			// Wait for duration to complete
			yield return new WaitForSeconds(duration);

			// Cleanup
			GameObject.Destroy(instance);
		}
	}
}
