/*
 * Prepares and hands off a single kick. SetupSituation aims the shoot camera and the gesture input
 * from the ball toward the goal center, makes the ball kinematic, and subscribes to the gesture's
 * shoot event. When the gesture reports a shot, the impact effect replays at the ball, the ball is
 * released to physics, onShoot is raised and the subscription is dropped, so each setup produces
 * at most one shot. Scene references left empty in the inspector are resolved by tag in OnEnable,
 * and the controller exposes itself to the context under m_ObjectName.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using LorriTra;
using LorriTra.Context;

namespace LorriTra
{
	public class ShootBallController : MonoBehaviour, IContextObjectDefinition, IContextObjectInjection
	{
		#region Public interface

		public Transform goalCenter { get { return m_GoalCenter; } }

		public Rigidbody ball { get { return m_Ball; } }

		public string ObjectName { get { return m_ObjectName; } }

		public Type RegisteringType { get { return typeof(ShootBallController); } }

		public object Instance { get { return this; } }

		/// <summary>
		/// Horizontal distance from the ball to the goal, with height ignored. For example, a ball
		/// at (0,0,0) and a goal at (3,2,4) give 5.
		/// </summary>
		public float shootDistance
		{
			get
			{
				var delta = m_GoalCenter.position - m_Ball.transform.position; delta.y = 0;

				return delta.magnitude;
			}
		}

		public void SetInPause(bool paused)
		{
			m_Gesture2Shoot.gameObject.SetActive(!paused);
		}

		/// <summary>
		/// Disposing removes the shoot listener. A second call does nothing because the field is
		/// cleared.
		/// </summary>
		public void DisableShoot()
		{
			if (m_ShootSubscription != null)
			{
				m_ShootSubscription.Dispose();
				m_ShootSubscription = null;
			}
		}

		/// <summary>
		/// Relies on SetupSituation having run first, because that is where the rect processor is
		/// created.
		/// </summary>
		public void UpdateInputRect()
		{
			m_Gesture2Shoot.startRect = m_ScreenRectForBallProcessor.Calc();
		}

		public void SetupSituation()
		{

			// Drops any listener left over from an earlier setup, so a repeated setup does not
			// register the handler twice.
			if (m_ShootSubscription != null)
			{
				m_ShootSubscription.Dispose();
				m_ShootSubscription = null;
			}

			var delta = m_GoalCenter.position - m_Ball.transform.position;

			if (m_CameraTarget != null)
			{
				m_CameraTarget.UpdatePosition();
			}


			// The camera orbit distance uses the full 3D distance, including height, while the
			// facing direction below is flattened.
			var mag = delta.magnitude;

			var ballToGoalCenterDir = delta;
			ballToGoalCenterDir.y = 0;
			ballToGoalCenterDir = ballToGoalCenterDir.normalized;

			if (m_ShootCamera != null)
			{
				m_ShootCamera.SetToOrbitPosition(ballToGoalCenterDir, Vector3.up, mag);
				m_ShootCamera.SetToTargetValues();
			}


			m_Gesture2Shoot.target = m_Ball;
			m_Gesture2Shoot.forward = ballToGoalCenterDir.normalized;
			m_Gesture2Shoot.up = Vector3.up;
			m_Gesture2Shoot.goalCenter = m_GoalCenter;
			m_Gesture2Shoot.StartListening();

			m_Gesture2Shoot.onShoot.AddListener(Gesture2Shoot_OnShoot);
			// Wraps the removal in a disposable so that DisableShoot, a new setup, or the shot
			// itself all unsubscribe the same way.
			m_ShootSubscription = new ActionDisposable(() => m_Gesture2Shoot.onShoot.RemoveListener(Gesture2Shoot_OnShoot));

			// Keeps the ball still and out of physics until the shot releases it.
			m_Ball.isKinematic = true;
			// Created after the camera has been placed, for later use by UpdateInputRect.
			m_ScreenRectForBallProcessor = new ScreenRectForBallProcessor(m_Ball, m_ShootCamera);
		}

		#endregion

		#region MonoBehaviour

		[SerializeField]
		private Transform m_GoalCenter;

		[SerializeField]
		private Rigidbody m_Ball;

		[SerializeField]
		private Barycentric2Position m_CameraTarget;

		[SerializeField]
		private ShootCamera m_ShootCamera;

		[SerializeField]
		private Gesture2Shoot m_Gesture2Shoot;

		[Header("Injections")]

		[SerializeField, TagField]
		private string m_GoalCenterTag = string.Empty;

		[SerializeField, TagField]
		private string m_BallTag = string.Empty;

		[SerializeField, TagField]
		private string m_CameraTargetTag = string.Empty;

		[Header("Context")]
		[SerializeField]
		private string m_ObjectName = "Default";

		public UnityEvent onShoot = new UnityEvent();
		#endregion

		#region MonoBehaviour

		/// <summary>
		/// The effect is instantiated once, hidden, and reused for every shot.
		/// </summary>
		private void Awake()
		{
			if (m_ShootImpactFxPrefab != null)
			{
				m_ShootImpactFx = Instantiate(m_ShootImpactFxPrefab);
				m_ShootImpactFx.transform.parent = transform;
				m_ShootImpactFx.SetActive(false);
			}
		}

		private void OnEnable()
		{
			// References already assigned in the inspector are passed in alongside the tags, and
			// the two empty tags are used for the camera and the gesture.
			m_GoalCenter = Resolver.GetOrResolveFirstByTag<Transform>(m_GoalCenter, m_GoalCenterTag);
			m_Ball = Resolver.GetOrResolveFirstByTag<Rigidbody>(m_Ball, m_BallTag);
			m_CameraTarget = Resolver.GetOrResolveFirstByTag<Barycentric2Position>(m_CameraTarget, m_CameraTargetTag);
			m_ShootCamera = Resolver.GetOrResolveFirstByTag<ShootCamera>(m_ShootCamera, string.Empty);
			m_Gesture2Shoot = Resolver.GetOrResolveFirstByTag<Gesture2Shoot>(m_Gesture2Shoot, string.Empty);
		}

		private void Gesture2Shoot_OnShoot()
		{
			if (m_ShootImpactFx != null)
			{
				// Turning the effect off before moving it and turning it back on restarts it at
				// the ball's position.
				m_ShootImpactFx.SetActive(false);
				m_ShootImpactFx.transform.position = m_Ball.transform.position;
				m_ShootImpactFx.transform.position = m_Ball.transform.position;
				m_ShootImpactFx.SetActive(true);
			}

			// The ball only becomes subject to physics from this point.
			m_Ball.isKinematic = false;

			onShoot.Invoke();

			// Unsubscribing after the shot means later gestures do nothing until SetupSituation
			// runs again.
			if (m_ShootSubscription != null)
			{
				m_ShootSubscription.Dispose();
				m_ShootSubscription = null;
			}
		}

		[Header("Links")]
		[SerializeField]
		private GameObject m_ShootImpactFxPrefab;
		private IDisposable m_ShootSubscription;
		private ScreenRectForBallProcessor m_ScreenRectForBallProcessor;
		private GameObject m_ShootImpactFx;
		#endregion
	}
}
