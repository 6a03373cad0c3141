/*
 * Configures a DefenderAgent from inspector fields and feeds it scene events. On each deserialize
 * the serialized fields are copied into the agent instance held by the base view, including a new
 * PatrolBehaviour built from the patrol defaults. Before serialize only the two lookup ids are
 * copied back, so a patrol path set on the agent through setup metadata is kept in the saved data.
 * Collisions are forwarded to the agent, and every frame its patrol debug text is drawn over the
 * object.
 */
using LorriTra.Context;
using LorriTra.Diagnostics;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LorriTra.AI
{
	/// <summary>
	/// Lets Update run in the editor too, so the debug text also shows outside play mode.
	/// </summary>
	[ExecuteInEditMode]
	public class DefenderAgentView : AgentViewBase<DefenderAgent>, ISerializationCallbackReceiver, ISetupControllerGetHandler
	{
		#region Agent Properties

		[SerializeField, Header("Agent Properties")] string m_ContextLookupId = null;
		[SerializeField] string m_PatrolPathLookupId = null;
		[SerializeField] DefenderMotionControllerView m_DefenderMotionControllerView = null;
		[SerializeField] float m_DistanceToReachWaypoint = 1;
        [SerializeField] string m_LookAtLookUpId = "Camera";

		#endregion
		
		#region Idle Properties
		
		[SerializeField, Header("Patrol")] PatrolLoopMode m_CurrentPatrolLoopMode = PatrolLoopMode.Boomerang;
		[SerializeField] float m_PatrolDefaultVelocity = 1;
		[SerializeField, Range(0f, 1f)] float m_ChangeDirectionDefaultProbability = 0;
		[SerializeField] string m_IdleDefaultStance = "Idle";
		[SerializeField] int m_IdleDefaultDuration = 1000;
		#endregion

		#region Hit

		[SerializeField, Header("Hit")] int m_StunDuration = 200;

		#endregion

		#region SetupProperties
		
		[SerializeField, Header("Setup Properties")] string m_MetadataKeyForPatrolPath = "Patrol";
		#endregion
		
		#region MonoBehaviour
		
		void OnCollisionEnter(Collision collision)
		{
			m_Instance.OnCollisionEnter(collision);
		}
		
		void Update()
		{
			DebugService.DrawTextAt(gameObject, "DefenderAgent", transform.position, m_Instance.DebugPatrolBehaviour, Color.white, 20);
		}
		#endregion
		
		#region ISerializationCallbackReceiver
		public void OnAfterDeserialize()
		{
			m_Instance.ContextLookupId = m_ContextLookupId;
			m_Instance.PatrolPathLookupId = m_PatrolPathLookupId;
			// A missing motion controller view leaves the agent with a null motion controller.
			m_Instance.MotionController = (m_DefenderMotionControllerView != null) ? m_DefenderMotionControllerView.MotionController : null;
			m_Instance.DistanceToReachWaypoint = m_DistanceToReachWaypoint;
			m_Instance.PatrolBehaviour = new PatrolBehaviour()
			{
				IdleStance = m_IdleDefaultStance,
				IdleDuration = m_IdleDefaultDuration,
				CurrentPatrolLoopMode = m_CurrentPatrolLoopMode,
				PatrolVelocity = m_PatrolDefaultVelocity,
				ChangeDirectionProbability = m_ChangeDirectionDefaultProbability,
			};
			m_Instance.LookAtLookUpId = m_LookAtLookUpId;
			m_Instance.StunDuration = m_StunDuration;
			m_Instance.DebugObject = this;
		}

		public void OnBeforeSerialize()
		{
			m_ContextLookupId = m_Instance.ContextLookupId;
			m_PatrolPathLookupId = m_Instance.PatrolPathLookupId;
		}
		#endregion
		
		#region ISetupControllerGetHandler
		public void OnSetupControllerGet(string tag, Dictionary<string, string> metadatas)
		{
			// The patrol path is overridden only when metadata exist and the configured key is
			// non-empty and present; otherwise the serialized id stays.
			if (metadatas != null &&
				!string.IsNullOrEmpty(m_MetadataKeyForPatrolPath) &&
			    metadatas.ContainsKey(m_MetadataKeyForPatrolPath))
			{
				m_Instance.PatrolPathLookupId = metadatas[m_MetadataKeyForPatrolPath];
			}
		}
		#endregion
	}
}
