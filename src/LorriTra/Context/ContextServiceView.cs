using UnityEngine;
using System;
using System.Collections.Generic;


namespace LorriTra.Context
{
	/// <summary>
	/// The context handler component. Contains all the main data of the game.
	/// </summary>
	public class ContextServiceView : MonoBehaviour
	{
		//////////////////////////////////////////////
		// PROPERTIES
		private static HashSet<string> s_UniqueIDsProcessed = new HashSet<string>();

		/// <summary>
		/// Created on first persistent build and kept across scene loads, so every persistent
		/// prefab shares one root.
		/// </summary>
		private Transform m_PersistentContextParent = null;

		[Header("Properties")]
		[SerializeField]
		private _ContextBuildDefinition[] m_Definitions = new _ContextBuildDefinition[0];

		/// <summary>
		/// Keyed by context name; only non-persistent registrations go here, and they are removed
		/// from their context when this component is destroyed.
		/// </summary>
		private Dictionary<string, List<IContextObjectDefinition>> m_RegistrationsToUnregister = new Dictionary<string, List<IContextObjectDefinition>>();
		private Dictionary<string, List<IContextObjectDefinition>> m_PersistentRegistrations = new Dictionary<string, List<IContextObjectDefinition>>();

		//////////////////////////////////////////////
		// MonoBehaviour INTERFACE
		private void Awake()
		{
			// Stays true only if every definition was skipped as an already processed unique ID,
			// so a duplicate view in a reloaded scene removes itself.
			bool deleteThis = true;

			// For each definition do:
			if (m_Definitions != null)
			{
				for (int i = 0; i < m_Definitions.Length; ++i)
				{
					// Predefined?
					if (!string.IsNullOrEmpty(m_Definitions[i].uniqueID) && s_UniqueIDsProcessed.Contains(m_Definitions[i].uniqueID))
					{
						// A unique ID already built by any instance during this run is never built
						// again.
						continue;
					}
					deleteThis = false;

					// Check if its:
					// a) a new unique entry, save it and execute
					// b) a non unique entry, execute
					if (!string.IsNullOrEmpty(m_Definitions[i].uniqueID))
					{
						// Recorded before building, so a second view with the same ID is skipped
						// even if this build throws.
						s_UniqueIDsProcessed.Add(m_Definitions[i].uniqueID);
					}
					InitializeContext(m_Definitions[i]);
				}
			}

			if (deleteThis)
			{
				Destroy(gameObject);
			}
		}

		private void OnDestroy()
		{
			// Clean the registrations
			foreach (KeyValuePair<string, List<IContextObjectDefinition>> it in m_RegistrationsToUnregister)
			{
				// Get context, can't fail
				IContext context = ContextService.GetContext(it.Key);

				// Now each type do
				foreach (var t in it.Value)
				{
					// Only unregisters what still resolves, since another owner may already have
					// removed the entry.
					if (context.Resolve(t.RegisteringType, t.ObjectName) != null)
					{
						// Unregister it
						context.Unregister(t.RegisteringType, t.ObjectName);
					}
				}
			}
			m_RegistrationsToUnregister.Clear();
			// Set to null after clearing, so any later InitializeContext on this destroyed
			// component would throw.
			m_RegistrationsToUnregister = null;
		}

		//////////////////////////////////////////////
		// FUNCTIONALITY
		private void InitializeContext(_ContextBuildDefinition definition)
		{
			// Create a default context
			Context currentContext = null;
			// Contexts are shared by name; a later definition with the same name adds to the
			// existing context.
			if (!ContextService.HasContext(definition.contextName))
			{
				currentContext = new Context(definition.contextName);
				// Register in the service
				ContextService.AddContext(definition.contextName, currentContext);
			}
			else
			{
				currentContext = ContextService.GetContext(definition.contextName) as Context;
			}

			//
			// Lets make sure we have one to add stuff to
			List<object> injections = new List<object>();
			List<IContextObjectDefinition> currentDefinitions = new List<IContextObjectDefinition>();
			List<IContextObjectInjection> currentInjections = new List<IContextObjectInjection>();
			List<IContextHandler> currentHandlers = new List<IContextHandler>();

			// Make sure we have a place to store the registrations
			if (!m_RegistrationsToUnregister.ContainsKey(definition.contextName))
			{
				m_RegistrationsToUnregister.Add(definition.contextName, new List<IContextObjectDefinition>());
			}

			// Try to collect all definitions
			ContextCache cachedInterfaces = null;
			if (definition.definitionPrefab != null)
			{
				// start it in the scene
				var definitionPrefabInstance = GameObject.Instantiate(definition.definitionPrefab);

				if (definition.isPersistent)
				{
					if (m_PersistentContextParent == null)
					{
						// Reuses a root-level "PersistentContext" object if one already exists in
						// the scene.
						m_PersistentContextParent = (GameObject.Find("/PersistentContext") ?? new GameObject("PersistentContext")).transform;
						GameObject.DontDestroyOnLoad(m_PersistentContextParent.gameObject);
					}

					// Leave it on the root, needs to survive between scene cycles
					definitionPrefabInstance.transform.SetParent(m_PersistentContextParent);
				}
				else
				{
					definitionPrefabInstance.transform.SetParent(transform);
				}

				// The returned cache is kept only in a local and not used further.
				cachedInterfaces = FillInterfaces(definitionPrefabInstance, currentDefinitions, currentInjections, currentHandlers);
			}

			// Handle the definition instances
			if (definition.instances != null)
			{
				for (int i = 0; i < definition.instances.Length; ++i)
				{
					FillInterfaces(definition.instances[i], currentDefinitions, currentInjections, currentHandlers);
				}
			}

			// Register all actual definitions
			for (int i = 0; i < currentDefinitions.Count; ++i)
			{
				var current = currentDefinitions[i];
				bool isRegisteredHere = currentContext.Resolve(current.RegisteringType, current.ObjectName) == null;

				// Should we unregister after the context breaks
				if (!definition.isPersistent && isRegisteredHere)
				{
					// Persistent definitions, and those skipped for an earlier registration, are
					// never queued for removal, so they outlive this view.
					m_RegistrationsToUnregister[definition.contextName].Add(current);
				}

				//
				if (isRegisteredHere)
				{
					// First registration wins; a later definition with the same type and name
					// keeps the earlier instance.
					currentContext.Register(current.RegisteringType, current.ObjectName, current.Instance);
				}
			}

			//
			// INJECT PHASE ONE [INJECTING VIA PROPERTIES]
			foreach (var current in currentInjections)
			{
				// Equals(null) also catches destroyed Unity objects, which are not reference-null.
				if (current == null || current.Equals(null))
				{
					continue;
				}

				injections.Add(current.Instance);

				//
				if (current.Instance is IContextHandler)
				{
					currentHandlers.Add(current.Instance as IContextHandler);
				}
			}

			// 
			// INJECT PHASE TWO [INSTANCES]
			foreach (var current in injections)
			{
				if (current == null || current.Equals(null))
				{
					continue;
				}

				// Inject it
				currentContext.InjectInstance(current, false);
			}

			// 
			// INJECT PHASE THREE [INJECTIONS ARE COMPLETE]
			foreach (var current in injections)
			{
				if (current == null || current.Equals(null))
				{
					continue;
				}

				// Inject it
				currentContext.CallInjectedOn(current);
			}

			// 
			// INJECT PHASE FOUR [HANDLERS, COMPLETE]
			foreach (var current in currentHandlers)
			{
				if (current == null || current.Equals(null))
				{
					continue;
				}
				current.OnContextComplete();
			}
		}

		private static ContextCache FillInterfaces(GameObject instance,
												   List<IContextObjectDefinition> iContextObjectDefinition,
												   List<IContextObjectInjection> iContextObjectInjection,
												   List<IContextHandler> iContextHandler)
		{
			// Try the cache
			ContextCache cachedInterfaces;
			// A ContextCache on the root short-circuits the child scan entirely; its lists must
			// then be complete.
			if ((cachedInterfaces = instance.GetComponent<ContextCache>()))
			{
				iContextObjectDefinition.AddRange(cachedInterfaces.iContextObjectDefinition);
				iContextObjectInjection.AddRange(cachedInterfaces.iContextObjectInjection);
				iContextHandler.AddRange(cachedInterfaces.iContextHandler);
			}
			else
			{
				// (RECURSIVELY)
				var components = instance.GetComponentsInChildren<Component>(true);
				foreach (var c in components)
				{
					var asDef = c as IContextObjectDefinition;
					if (asDef != null)
					{
						iContextObjectDefinition.Add(asDef);
					}

					var asInjection = c as IContextObjectInjection;
					if (asInjection != null)
					{
						iContextObjectInjection.Add(asInjection);
					}

					var asHandler = c as IContextHandler;
					if (asHandler != null)
					{
						iContextHandler.Add(asHandler);
					}
				}
			}
			return cachedInterfaces;
		}

		//////////////////////////////////////////////
		// ASSET DEFINITIONS
		[Serializable]
		private struct _ContextBuildDefinition
		{
			public string contextName;
			public GameObject definitionPrefab;
			/// <summary>
			/// Derived, not serialized: any definition with a unique ID is persistent, and vice
			/// versa.
			/// </summary>
			public bool isPersistent
			{
				get
				{
					return !string.IsNullOrEmpty(uniqueID);
				}
			}
			public GameObject[] instances;
			public string uniqueID;
		}
	}
}
