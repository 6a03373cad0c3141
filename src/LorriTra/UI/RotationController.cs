/*
 * Drives this object's local rotation from Update as a state machine: automatic spin, following a
 * drag, coasting after release, easing back to identity, or turning so a focus target faces the
 * eye transform. DragDetector down, drag and up events move it into and out of the drag state,
 * while SetFocusTarget, ResetRotation and RemoveFocusTarget switch it from outside.
 * m_InputAngularVelocity is shared by the states, so drag speed carries into the coast, which
 * decays and then eases up to the auto spin. OnEnable caches the transform and subscribes to the
 * detector before Update relies on them.
 */
using UnityEngine;
using UnityEngine.Events;

namespace LorriTra.UI
{
	public class RotationController : MonoBehaviour
	{
		private enum State
		{
			Auto,
			CursorDown,
			PendingAuto,
			Reset,
			FocusTarget
		}

		/// <summary>
		/// Seconds of real time after the last drag step or release before the coast hands over to
		/// Auto.
		/// </summary>
		[SerializeField, Header("Configuration")]
		private float m_AutoRotationDelay = 3;
		[SerializeField]
		private Vector3 m_AutoAngularVelocity = Vector3.up;
		[SerializeField]
		private float m_AutoAngularVelocityDamping = 1;
		/// <summary>
		/// Each euler offset component is deltaPosition.x times this plus deltaPosition.y times
		/// m_DragY2AngularVelocity; with the defaults a 10-unit horizontal drag adds 10 degrees
		/// about y.
		/// </summary>
		[SerializeField]
		private Vector3 m_DragX2AngularVelocity = Vector3.up;
		[SerializeField]
		private Vector3 m_DragY2AngularVelocity = Vector3.zero;
		[SerializeField]
		private float m_InputAngularVelocityDamping = 1;
		[SerializeField]
		private float m_DownAngularVelocityDamping = 1;
		[SerializeField]
		private float m_FocusRotationDamping = 1;
		[SerializeField]
		private float m_ResetDamping = 10;
		/// <summary>
		/// Axis in the parent's space that focus rotation is limited to turn around.
		/// </summary>
		[SerializeField]
		private Vector3 m_LocalAxisTargetConstraint = Vector3.up;
		[SerializeField, Header("Injections"), TagField]
		private string m_FocusEyeTag = string.Empty;
		[SerializeField]
		private Transform m_FocusEye = null;
		[SerializeField, Header("Links")]
		private DragDetector m_DragDetector = null;
		[SerializeField]
		private bool m_Interactable = true;
		[SerializeField]
		private bool m_AutoRotationEnabled = true;

		/// <summary>
		/// Turning interaction off forces Auto at once, ending any drag, coast, reset or focus.
		/// </summary>
		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; if (!value) { m_CurrentState = State.Auto; } } }
		public bool autoRotationEnabled { get { return m_AutoRotationEnabled; } set { m_AutoRotationEnabled = value; } }

		private float m_AutoRotationTime = float.MinValue;
		/// <summary>
		/// Euler angular velocity in degrees per second, applied in the parent's frame by Auto and
		/// PendingAuto and measured by CursorDown.
		/// </summary>
		private Vector3 m_InputAngularVelocity = Vector3.zero;
		/// <summary>
		/// Drag offset in euler degrees accumulated since the last press, added to the pose saved
		/// in m_DownRotation.
		/// </summary>
		private Vector3 m_RotationOffset = Vector3.zero;
		private Vector3 m_DownRotation = Vector3.zero;
		private State m_CurrentState = State.Auto;
		private Transform m_Transform = null;
		private Transform m_FocusTarget = null;

		public void SetFocusTarget(Transform focusTarget)
		{
			m_FocusTarget = focusTarget;
			// Focus takes effect on the next Update and keeps presses from starting a drag.
			m_CurrentState = State.FocusTarget;
		}

		public void ResetRotation()
		{
			m_CurrentState = State.Reset;
		}

		public void RemoveFocusTarget()
		{
			m_FocusTarget = null;
			m_CurrentState = State.Reset;
		}

		private void OnEnable()
		{
			m_Transform = transform;
			// Falls back to the sibling detector when none is set or it was destroyed.
			m_DragDetector = m_DragDetector != null ? m_DragDetector : GetComponent<DragDetector>();
			m_FocusEye = Resolver.GetOrResolveFirstByTag<Transform>(m_FocusEye, m_FocusEyeTag);
			// These subscriptions are removed in OnDisable, so re-enabling does not add them
			// twice.
			m_DragDetector.onDrag.AddListener(DragDetector_OnDrag);
			m_DragDetector.onDown.AddListener(DragDetector_OnDown);
			m_DragDetector.onUp.AddListener(DragDetector_OnUp);
		}

		private void OnDisable()
		{
			m_DragDetector.onDrag.RemoveListener(DragDetector_OnDrag);
			m_DragDetector.onDown.RemoveListener(DragDetector_OnDown);
			m_DragDetector.onUp.RemoveListener(DragDetector_OnUp);
		}

		private void Update()
		{
			switch (m_CurrentState)
			{
				case State.Reset:
				{
					// Slerps by deltaTime times damping each frame, so with damping 10 at 60
					// frames per second about a sixth of the remaining angle is closed per frame.
					m_Transform.localRotation = Quaternion.Slerp(m_Transform.localRotation, Quaternion.identity, Time.deltaTime * m_ResetDamping);
					// Leaves Reset once every euler angle is under about 0.1 degrees, since their
					// squared sum must stay below 0.01.
					if (m_Transform.localRotation.eulerAngles.sqrMagnitude < 0.01f)
					{
						m_CurrentState = State.Auto;
					}
						break;
				}
				case State.Auto:
				{
					if (m_AutoRotationEnabled)
					{
						// Velocity eases toward the auto velocity and the step is multiplied on
						// the left, so the spin is about parent-space axes.
						m_InputAngularVelocity = Vector3.Lerp(m_InputAngularVelocity, m_AutoAngularVelocity, Time.deltaTime * m_AutoAngularVelocityDamping);
						var rotationAmount = Quaternion.Euler(m_InputAngularVelocity * Time.deltaTime);
						m_Transform.localRotation = rotationAmount * m_Transform.localRotation;
					}
					break;
				}
				case State.CursorDown:
				{
					// LerpAngle takes the shorter way per axis, so crossing 0/360 degrees does not
					// swing the long way round.
					var targetRotation = m_RotationOffset + m_DownRotation;
					var rotation = m_Transform.localRotation.eulerAngles;
					var actualRotation = new Vector3(
						 	Mathf.LerpAngle(rotation.x, targetRotation.x, Time.deltaTime * m_DownAngularVelocityDamping),
							Mathf.LerpAngle(rotation.y, targetRotation.y, Time.deltaTime * m_DownAngularVelocityDamping),
							Mathf.LerpAngle(rotation.z, targetRotation.z, Time.deltaTime * m_DownAngularVelocityDamping)
						);
					// Measures this frame's step as a velocity so a release keeps the drag speed;
					// a 2 degree step at deltaTime 0.02 gives 100 degrees per second.
					m_InputAngularVelocity = (actualRotation - rotation) / Time.deltaTime;
					m_Transform.localRotation = Quaternion.Euler(actualRotation);
					break;
				}
				case State.PendingAuto:
				{
					if (Time.realtimeSinceStartup >= m_AutoRotationTime)
					{
						m_CurrentState = State.Auto;
					}
					m_InputAngularVelocity = Vector3.Lerp(m_InputAngularVelocity, Vector3.zero, Time.deltaTime * m_InputAngularVelocityDamping);
					var rotationAmount = Quaternion.Euler(m_InputAngularVelocity * Time.deltaTime);
					m_Transform.localRotation = rotationAmount * m_Transform.localRotation;
					break;
				}
				case State.FocusTarget:
				{
					// Without a target or eye there is nothing to face, so it coasts and then
					// resumes Auto.
					if (m_FocusTarget == null || m_FocusEye == null)
					{
						TriggerAutoMode();
					}
					else
					{
						var rot = AxisTargetFocus();
						m_Transform.rotation = Quaternion.Slerp(m_Transform.rotation, rot, Time.deltaTime * m_FocusRotationDamping);
					}
					break;
				}
				default: { break; }
			}
		}

		/// <summary>
		/// Maps the target's localPosition through this object's parent and builds on the parent's
		/// rotation, so the result is a world rotation independent of the current spin. It turns
		/// the target direction onto the eye direction after both are flattened onto the plane
		/// normal to the constraint axis, leaving only rotation about that axis.
		/// </summary>
		private Quaternion AxisTargetFocus()
		{
			var localTargetPosition = m_FocusTarget.localPosition;
			var targetDirectionVector = m_Transform.parent.TransformPoint(localTargetPosition) - m_Transform.position;
			var cameraDirectionVector = m_FocusEye.position - m_Transform.position;

			var globalAxis = m_Transform.parent.TransformDirection(m_LocalAxisTargetConstraint);
			
			targetDirectionVector = Vector3.ProjectOnPlane(targetDirectionVector, globalAxis);
			cameraDirectionVector = Vector3.ProjectOnPlane(cameraDirectionVector, globalAxis);
			
			var quaternion = Quaternion.FromToRotation(targetDirectionVector, cameraDirectionVector);
			return quaternion * m_Transform.parent.rotation;
		}

		/// <summary>
		/// Same as AxisTargetFocus without the plane projection, so the turn may be about any axis.
		/// </summary>
		private Quaternion FreeTargetFocus() {
			var localTargetPosition = m_FocusTarget.localPosition;
			var targetDirectionVector = m_Transform.parent.TransformPoint(localTargetPosition) - m_Transform.position;
			var cameraDirectionVector = m_FocusEye.position - m_Transform.position;

			var quaternion = Quaternion.FromToRotation(targetDirectionVector, cameraDirectionVector);
			return quaternion * m_Transform.parent.rotation;
		}

		private void DragDetector_OnDrag(DragData data)
		{
			if (!m_Interactable) { return; }
			if (m_CurrentState == State.CursorDown)
			{
				var rot = new Vector3(
					data.deltaPosition.x * m_DragX2AngularVelocity.x + data.deltaPosition.y * m_DragY2AngularVelocity.x,
					data.deltaPosition.x * m_DragX2AngularVelocity.y + data.deltaPosition.y * m_DragY2AngularVelocity.y,
					data.deltaPosition.x * m_DragX2AngularVelocity.z + data.deltaPosition.y * m_DragY2AngularVelocity.z
				);
				m_RotationOffset += rot;
				// Each drag step postpones the auto resume time.
				m_AutoRotationTime = Time.realtimeSinceStartup + m_AutoRotationDelay;
			}
			else if (m_CurrentState == State.FocusTarget && data.deltaPosition.sqrMagnitude > 0.1f)
			{
				// Only a step larger than about 0.32 units (0.1 squared) reaches this, so small
				// jitter keeps the focus; otherwise focus is dropped and rotation eases home.
				RemoveFocusTarget();
			}
		}

		private void DragDetector_OnDown()
		{
			if (!m_Interactable) { return; }
			// A press during focus starts no drag; only a large enough drag cancels the focus.
			if (m_CurrentState != State.FocusTarget)
			{
				m_CurrentState = State.CursorDown;
				m_RotationOffset = Vector3.zero;
				m_DownRotation = m_Transform.localRotation.eulerAngles;
			}
		}

		private void DragDetector_OnUp()
		{
			if (!m_Interactable) { return; }
			if (m_CurrentState == State.CursorDown)
			{
				TriggerAutoMode();
			}
		}

		private void TriggerAutoMode()
		{
			// Starts the coast; Update switches to Auto once real time passes this mark.
			m_AutoRotationTime = Time.realtimeSinceStartup + m_AutoRotationDelay;
			m_CurrentState = State.PendingAuto;
		}
	}
}
