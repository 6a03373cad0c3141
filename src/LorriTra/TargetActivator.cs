/*
 * On Start, gets the CrossPlatformServiceView, asks it for the active target, and applies the
 * first activation entry whose id equals that target's id: its toActive objects are enabled, then
 * its toDisactive objects disabled. onStarted is raised afterwards whether or not anything
 * matched.
 */
using System;
using LorriTra.Context;
using UnityEngine;
using UnityEngine.Events;
using System.Linq;


namespace LorriTra
{
	public class TargetActivator : MonoBehaviour
	{
		//////////////////////////////////////////////
		// INJECTION
		[Header("Injections")]
		[SerializeField]
		private CrossPlatformServiceView m_CrossPlatformServiceView;

		//////////////////////////////////////////////
		// INNER TYPE
		[Serializable]
		private class Activations
		{
			[SerializeField]
			private string m_TargetId = string.Empty;

			[SerializeField]
			private GameObject[] m_ToActive = new GameObject[0];

			[SerializeField]
			private GameObject[] m_ToDisactive = new GameObject[0];

			public string target
			{
				get
				{
					return m_TargetId;
				}
				set
				{
					m_TargetId = value;
				}
			}

			public GameObject[] toActive
			{
				get
				{
					return m_ToActive;
				}
				set
				{
					m_ToActive = value;
				}
			}

			public GameObject[] toDisactive
			{
				get
				{
					return m_ToDisactive;
				}
				set
				{
					m_ToDisactive = value;
				}
			}
		}

		//////////////////////////////////////////////
		// PROPERTIES
		[Header("Properties")]
		[SerializeField]
		private Activations[] m_Activations = new Activations[0];

		//////////////////////////////////////////////
		// EVENTS
		[Header("Events")]
		public UnityEvent onStarted = new UnityEvent();

		//////////////////////////////////////////////
		// MonoBehaviour
		private void Start()
		{
			m_CrossPlatformServiceView = Resolver.GetOrResolveFirstByTag<CrossPlatformServiceView>(m_CrossPlatformServiceView);

			// Activate the active target
			Target currentTarget = m_CrossPlatformServiceView.Service.ActiveTarget;
			// With no target for this platform, every object is left as it was.
			if (currentTarget != null)
			{
				// Ids are compared by ordinal string equality; with duplicate ids only the first
				// entry in array order is applied.
				Activations activation = m_Activations.FirstOrDefault((a) => a.target == currentTarget.targetId);
				if (activation != null)
				{
					foreach (var t in activation.toActive)
					{
						t.SetActive(true);
					}
					// Disabling runs second, so an object listed in both arrays ends up inactive.
					foreach (var t in activation.toDisactive)
					{
						t.SetActive(false);
					}
				}
			}

			//
			onStarted.Invoke();
		}
	}
}
