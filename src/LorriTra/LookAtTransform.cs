/*
 * Turns this object every frame, in edit mode too, to face a transform resolved by id from a named
 * context; until a transform is found, the lookup repeats each frame.
 */
using UnityEngine;
using LorriTra;
using LorriTra.Context;

namespace LorriTra
{
	[ExecuteInEditMode]
	public class LookAtTransform : MonoBehaviour
	{
		[Header("Properties")]
		[SerializeField]
		string m_TransformId;

		[SerializeField]
		string m_ContextId;

		Transform m_Transform;
		Transform m_TargetTransform;

		void Awake()
		{
			m_Transform = transform;
		}

		void Update()
		{
			// A destroyed target compares equal to null in Unity, so it is looked up again.
			if ( m_TargetTransform == null )
			{
				m_TargetTransform = LorriTra.Context.ContextService.GetContext(m_ContextId).Resolve<Transform>(m_TransformId);
			}

			if(m_TargetTransform!=null)
			{
				m_Transform.LookAt( m_TargetTransform.position );
			}
		}
	}
}
