/*
 * Gives a set of rigidbodies a randomized impulse aimed at a reference transform. On enable it
 * resolves that transform and registers OnLinked as the callback for each target source, which
 * builds the target list. Push then goes through each target: it makes the body dynamic, moves the
 * single shared impact effect to it and applies the impulse.
 */
using System.Collections.Generic;
using UnityEngine;
using LorriTra;

namespace LorriTra
{
	public class ForceApplier : MonoBehaviour
	{
		[Header("Targets")]
		[SerializeField]
		List<SourceProxy> m_TargetSources = new List<SourceProxy>();

		[Header("Push")]
		[SerializeField]
		Vector3 m_PushForceVectorMin = Vector3.zero;

		[SerializeField]
		Vector3 m_PushForceVectorMax = Vector3.one;

		[SerializeField]
		GameObject m_PushImpactFXPrefab;
		GameObject m_PushImpactFX;

		[SerializeField]
		Transform m_OrientedTransform;
		[Header("Injections")]
		[SerializeField]
		[TagField]
		string m_OrientedTransformTag = string.Empty;

		List<Rigidbody> m_Targets = new List<Rigidbody>();

		void Awake()
		{
			if (m_PushImpactFXPrefab != null)
			{
				m_PushImpactFX = Instantiate ( m_PushImpactFXPrefab );
				m_PushImpactFX.transform.parent = transform;
			}
		}

		void OnEnable()
		{
			PerformInjections();
		}

		void PerformInjections()
		{
			m_OrientedTransform = Resolver.GetOrResolveFirstByTag<Transform>(m_OrientedTransform, m_OrientedTransformTag );

			foreach(var targetSource in m_TargetSources)
			{
				targetSource.GetLink<Rigidbody>( OnLinked );
			}
		}

		public void Push()
		{
			for (int i = 0; i < m_Targets.Count; i++)
			{
				m_Targets[i].GetComponent<Rigidbody> ().isKinematic = false;
				m_Targets[i].GetComponent<Collider> ().enabled = true;

				if (m_PushImpactFX != null)
				{
					m_PushImpactFX.transform.position = m_Targets[i].position;
					m_PushImpactFX.transform.rotation = Quaternion.identity;

					m_PushImpactFX.transform.GetChild ( 0 ).GetComponent<ParticleSystem> ().Play ();
				}

				// Gives the horizontal direction from the target to the oriented transform. For a
				// target at (0,1,0) and a transform at (0,5,10), the difference is (0,4,10), which
				// flattens to (0,0,10).
				Vector3 shootVector = m_OrientedTransform.position - m_Targets[i].position;
				shootVector.y = 0.0f;

				var mesh = m_Targets [i].GetComponentInChildren<MeshFilter> ().mesh;

				var bounds = mesh.bounds;

				// Takes the largest local-space bounds dimension of the mesh. The impulse point
				// sits 0.7 of that size behind the target, opposite the aim, so a 1 m mesh is
				// struck 0.7 m back.
				var meshSize = Mathf.Max ( bounds.max.x - bounds.min.x, bounds.max.y - bounds.min.y, bounds.max.z - bounds.min.z );

				Vector3 randomVector = new Vector3 (
					UnityEngine.Random.Range ( m_PushForceVectorMin.x, m_PushForceVectorMax.x ),
					UnityEngine.Random.Range ( m_PushForceVectorMin.y, m_PushForceVectorMax.y ),
					UnityEngine.Random.Range ( m_PushForceVectorMin.z, m_PushForceVectorMax.z ) 
				);

				Vector3 applyImpulseFrom = m_Targets [i].transform.position - shootVector.normalized * meshSize * 0.7f;

				// Rotates the random vector into a frame whose z axis faces the aim direction.
				// With an aim of (0,0,10) the rotation is identity, so the random z component
				// pushes straight toward the transform.
				Vector3 finalVector = Quaternion.LookRotation ( shootVector ) * randomVector;

				m_Targets[i].AddForceAtPosition( finalVector , applyImpulseFrom, ForceMode.Impulse);
			}
		}

		void OnLinked( Rigidbody link )
		{
			// Ignores repeated links, so a body is pushed once per Push call.
			if(!m_Targets.Contains( link ))
			{
				m_Targets.Add( link );
			}
		}
	}
}
