/*
 * Configures a TeammateAgent from inspector fields after each deserialize. The sensors, motion
 * controller and kick target evaluator are taken from their views, or set to null when a view is
 * unset, and the per-zone kick properties are built from two parallel arrays. Nothing is written
 * back before serialization, and gizmos can show the agent's current target.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LorriTra.AI
{
	public class TeammateAgentView : AgentViewBase<TeammateAgent>, ISerializationCallbackReceiver
	{
		#region Members Properties
		
		[SerializeField, Header("Agent Properties")] 
		MultiTagSensorViewBase m_TagSensors = null;
		[SerializeField] string m_BallTag = "ball";
		[SerializeField] TeammateMotionControllerView m_TeammateMotionController = null;
		[SerializeField] IPositionTargetEvaluatorViewBase m_IPositionTargetEvaluatorViewBase = null;
		[SerializeField] string[] m_GoalZoneEvaluator_Keys = new string[0];
		[SerializeField] CurveData[] m_GoalZoneEvaluator_Values = new CurveData[0];

		[SerializeField] string[] m_KickProperties_Keys = new string[0];
		[SerializeField] TeammateAgent._KickProperties[] m_KickProperties_Values = new TeammateAgent._KickProperties[0];
		#endregion
		
		#region Debug Properties
		
		[SerializeField, Header("Debug")]
		bool m_ShowDebug = false;
		#endregion
		#region ISerializationCallbackReceiver
		public void OnAfterDeserialize()
		{
			m_Instance.TagSensors = (m_TagSensors != null) ? m_TagSensors.Sensors : null;
			var aCurveTable = new Dictionary<string, CurveData>();
			for(int i = 0; i < m_GoalZoneEvaluator_Keys.Length && i < m_GoalZoneEvaluator_Values.Length; i++)
			{
				aCurveTable[m_GoalZoneEvaluator_Keys[i]] = m_GoalZoneEvaluator_Values[i];
			}
			
			var propertiesTable = new Dictionary<string, TeammateAgent._KickProperties>();
			
			// Keys and values pair by index up to the shorter array, and a repeated key keeps the
			// last value; with three keys and two values, only the first two keys are mapped.
			for(int i = 0; i < m_KickProperties_Keys.Length && i < m_KickProperties_Values.Length; i++)
			{
				propertiesTable[m_KickProperties_Keys[i]] = m_KickProperties_Values[i];
			}
				      
			m_Instance.KickProperties = propertiesTable;
			m_Instance.BallTag = m_BallTag;
			m_Instance.MotionController = (m_TeammateMotionController != null) ? m_TeammateMotionController.MotionController : null;
			m_Instance.KickTargetEvaluator = (m_IPositionTargetEvaluatorViewBase != null) ? m_IPositionTargetEvaluatorViewBase.Evaluator : null;
		}

		public void OnBeforeSerialize()
		{
			
		}
		#endregion
		
		#region MonoBehaviour
		
		void OnDrawGizmos()
		{
			if (!m_ShowDebug)
				return;
			
			// Draws a blue line to the target and a radius-2 wire sphere at it, but only while the
			// agent holds a target.
			if (m_Instance.CurrentGoalTarget != null)
			{
				Gizmos.color = Color.blue;
				Gizmos.DrawLine(transform.position, m_Instance.CurrentGoalTarget.Value);
				Gizmos.DrawWireSphere(m_Instance.CurrentGoalTarget.Value, 2);
			}
		}
		#endregion
	}
}
