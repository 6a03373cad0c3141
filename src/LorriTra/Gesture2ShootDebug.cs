/*
 * Records every continuous and impulse drag sample raised by the referenced Gesture2Shoot. It can
 * draw each sample as a coloured line segment into a debug texture, and it shows the running
 * average sample interval for each kind in two optional UI Texts. Both handlers run the same steps
 * and differ only in colour, toggle, list and label. The reference is resolved in OnEnable right
 * before subscribing, and Clear empties both histories so the averages start over.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using ProtoTurtle.BitmapDrawing;
using Behave.Runtime;

using Random = UnityEngine.Random;
using UnityEngine.UI;

namespace LorriTra
{
	public class Gesture2ShootDebug : MonoBehaviour {

		[SerializeField] private Gesture2Shoot m_Gesture2Shoot = null;

		[Header("Injections")][SerializeField][TagField]
		private string m_Gesture2ShootTag = string.Empty;
		[SerializeField] private Color m_ContinuousColor = Color.red;
		[SerializeField] private Color m_ImpulseColor = Color.blue;
		[SerializeField] private bool m_WriteContinuous = true;
		[SerializeField] private bool m_WriteImpulse = true;

		/// <summary>
		/// Full histories are kept until Clear is called, and each event recomputes its average
		/// over all stored entries.
		/// </summary>
		private List<DragData> m_ImpulseDragDatas = new List<DragData>();
		private List<DragData> m_ContinuousDragDatas = new List<DragData>();

		public bool writeContinuous{set{m_WriteContinuous = value;}get{ return m_WriteContinuous;}}
		public bool writeImpulse{set{m_WriteImpulse = value;}get{ return m_WriteImpulse;}}

		[Header("Links")]
		[SerializeField] private Text m_AverageDeltaTimeForDragImpulse = null;
		[SerializeField] private Text m_AverageDeltaTimeForDragContinuous = null;

		[Header("Configuration")][SerializeField]
		private DebugTexture m_DebugTexture = null;

		[SerializeField]
		private string m_AverageFormat = "{0:F2}ms";

		public void Clear ()
		{
			m_ImpulseDragDatas.Clear();
			m_ContinuousDragDatas.Clear();
		}
		
		void OnEnable()
		{
			m_Gesture2Shoot = Resolver.GetOrResolveFirstByTag(m_Gesture2Shoot, m_Gesture2ShootTag);
			m_Gesture2Shoot.onContinuousPointProcessed.AddListener(Gesture2Shoot_Continuous);
			m_Gesture2Shoot.onImpulsePointProcessed.AddListener(Gesture2Shoot_Impulse);
		}
		void OnDisable()
		{
			// Skips unsubscribing when no Gesture2Shoot is referenced.
			if(m_Gesture2Shoot!=null)
			{
				m_Gesture2Shoot.onContinuousPointProcessed.RemoveListener(Gesture2Shoot_Continuous);
				m_Gesture2Shoot.onImpulsePointProcessed.RemoveListener(Gesture2Shoot_Impulse);
			}
		}

		void Gesture2Shoot_Continuous (DragData dragData)
		{
			if(m_WriteContinuous)
			{
				var to = dragData.position;
				// The segment starts at the current position minus this sample's delta, so the
				// line spans exactly the move the event reports.
				var from = dragData.position - dragData.deltaPosition;
				// Measures y from the top instead of from Unity's bottom-left screen origin: y =
				// 1000 on a 1080-pixel screen becomes 80.
				to.y = Screen.height - to.y;
				from.y = Screen.height - from.y;
				m_DebugTexture.texture.DrawLine( to, from, m_ContinuousColor);
				m_DebugTexture.texture.Apply();
			}

			m_ContinuousDragDatas.Add(dragData);
			if(m_AverageDeltaTimeForDragContinuous!=null)
			{
				m_AverageDeltaTimeForDragContinuous.text =
					string.Format(m_AverageFormat, m_ContinuousDragDatas.Average((d)=>{return d.deltaTime;})*1000f);
			}
		}
		void Gesture2Shoot_Impulse (DragData dragData)
		{
			if(m_WriteImpulse)
			{
				var to = dragData.position;
				var from = dragData.position - dragData.deltaPosition;
				to.y = Screen.height - to.y;
				from.y = Screen.height - from.y;
				m_DebugTexture.texture.DrawLine( to, from, m_ImpulseColor);
				m_DebugTexture.texture.Apply();
			}

			// Impulse samples are stored even when drawing is off, so the average still covers
			// them.
			m_ImpulseDragDatas.Add(dragData);
			if(m_AverageDeltaTimeForDragImpulse!=null)
			{
				m_AverageDeltaTimeForDragImpulse.text =
					string.Format(m_AverageFormat, m_ImpulseDragDatas.Average((d)=>{return d.deltaTime;})*1000f);
			}
		}
	}
}
