using System;
using LorriTra.Context;
using RSG;
using UnityEngine;

namespace LorriTra
{
	/// <summary>
	/// Provides a singleton MonoBehaviour that executes the Scheduler 
	/// and is directly editable within the editor inspector.
	/// </summary>
	[ExecuteInEditMode]
	public class UnitySchedulerServiceView : MonoBehaviour, IContextObjectDefinition, IContextObjectInjection
	{
		private static UnitySchedulerServiceView s_Instance = null;
		/// <summary>
		/// The service is static, so every view exposes the same instance and it outlives any one
		/// view.
		/// </summary>
		private static SchedulerService s_Service = new SchedulerService();

		public string ObjectName { get { return "Default"; } }
		public object Instance { get { return s_Service; } }
		public Type RegisteringType { get { return typeof(ISchedulerService); } }

		public static ISchedulerService Service
		{
			get 
			{
				if(s_Instance == null)
				{
					// Until some view exists, nothing calls Update, so queued main-thread and
					// delayed callbacks would not run.
					s_Instance = FindObjectOfType<UnitySchedulerServiceView>();

					if(s_Instance == null)
					{
						GameObject go = new GameObject(typeof(UnitySchedulerServiceView).Name);
						s_Instance = go.AddComponent<UnitySchedulerServiceView>();
						GameObject.DontDestroyOnLoad(s_Instance);
					}
				}

				return s_Service;
			}
		}

		private void Awake()
		{
			// A second view destroys its own GameObject. Only the first view drives the service
			// and starts the workers.
			if(s_Instance != null) 
			{
				Destroy(gameObject);
			}
			else 
			{
				s_Instance = this;
				// WebGL security issue: cannot start any worker thread
				s_Service.StartWorkers(2);
			}
		}

		/// <summary>
		/// Because of ExecuteInEditMode, this also drives the service in the editor outside play
		/// mode.
		/// </summary>
		private void Update()
		{
			s_Service.Update();
		}
	}
}
