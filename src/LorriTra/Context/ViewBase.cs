using System;
using UnityEngine;

namespace LorriTra.Context
{
	/// <summary>
	/// To simplify MonoBehaviours creation, when they inject and are injected from the context 
	/// flow, we provide this view class. This handles the startup and shutdown process of the
	/// injection of the context. To remove redundant boilerplate code.
	/// </summary>
	public class ViewBase<T> : MonoBehaviour, IContextObjectDefinition, IContextObjectInjection where T : class, new()
	{
		///////////////////////////////////////////////////////////
		// PROPERTIES
		[Header("View")]
		[SerializeField]
		private InstanceType m_InstanceType;

		[SerializeField]
		protected bool m_SetInstanceProperties;

		[Header("Context")]
		[SerializeField]
		private string m_ContextName = "Default";

		[SerializeField]
		private string m_ViewId = string.Empty;

		///////////////////////////////////////////////////////////
		// INTERFACE: Injection and Registration
		public T Instance { get; private set; }

		public string ObjectName
		{
			get
			{
				return m_ViewId;
			}
		}

		public Type RegisteringType
		{
			get
			{
				return RegisteringTypes[0];
			}
		}

		object IContextObjectInjection.Instance
		{
			get
			{
				return Instance;
			}
		}

		/// <summary>
		/// Each view creates its own instance at construction; Injected mode replaces it with the
		/// resolved one in Awake.
		/// </summary>
		public ViewBase()
		{
			Instance = new T();
		}

		///////////////////////////////////////////////////////////
		// MONOBEHAVIOUR INTERFACE
		protected virtual void Awake()
		{
			// Handle Injection
			switch (m_InstanceType)
			{
				// Registers under every type in RegisteringTypes with the same view ID, then
				// injects, so OnInjected sees a filled instance.
				case InstanceType.Registered:
					{
						OnInstantiated();

						// Register
						m_ViewId = string.IsNullOrEmpty(m_ViewId) ? Guid.NewGuid().ToString() : m_ViewId;
						var context = ContextService.GetContext(m_ContextName);
						foreach (var rt in RegisteringTypes)
						{
							context.Register(rt, m_ViewId, Instance);
						}

						// Inject
						context.AutoInject(Instance);
						OnInjected();

						//
						if (m_SetInstanceProperties)
						{
							SetInstanceProperties();
						}
					}
					break;
				case InstanceType.Injected:
					{
						var context = ContextService.GetContext(m_ContextName);
						// Without an ID the first registered T is taken; Resolve may leave
						// Instance null, and OnInjected is still called.
						if (string.IsNullOrEmpty(m_ViewId))
						{
							Instance = context.ResolveFirst<T>();
						}
						else
						{
							Instance = context.Resolve<T>(m_ViewId);
						}

						// Inject
						OnInjected();

						//
						if (m_SetInstanceProperties)
						{
							SetInstanceProperties();
						}
					}
					break;
			}
		}

		protected virtual void OnDestroy()
		{
			// Was any instance given?
			if (Instance != null)
			{
				OnUninjected();

				if (m_InstanceType == InstanceType.Registered)
				{
					var context = ContextService.GetContext(m_ContextName);
					foreach (var rt in RegisteringTypes)
					{
						// Uses the same ID and types as in Awake; overriding RegisteringTypes to
						// return different values over time would leave entries behind.
						context.Unregister(rt, m_ViewId);
					}
				}
			}
			Instance = null;
		}

		/// <summary>
		/// Defaults to T only; RegisteringType exposes only the first entry.
		/// </summary>
		protected virtual Type[] RegisteringTypes
		{
			get
			{
				return new Type[] { typeof(T) };
			}
		}

		///////////////////////////////////////////////////////////
		// CALLER IMPLEMENTATION POINTS 
		protected virtual void OnInstantiated()
		{
			// Instance instantiated, no injecition yet (no context available)
		}

		protected virtual void OnInjected()
		{
			// Called when instance has been injected
		}

		protected virtual void OnUninjected()
		{
			// Called when instance is about to be uninjected and removed from the context
		}

		protected virtual void SetInstanceProperties()
		{
			// Called to set properties on the instance
		}
	}
}
