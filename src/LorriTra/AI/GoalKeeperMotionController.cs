/*
 * Presents a goalkeeper's motion as one controller built from dive, patrol and idle
 * sub-controllers. Each property setter stores its value and forwards it to just the
 * sub-controllers that use it, so settings must go through these properties to reach them. When
 * the context completes, dependencies are injected into the sub-controllers, and the per-frame
 * update runs patrol and idle only while no dive is in progress. A dive stops patrolling and
 * starts a coroutine on the injected scheduler that resumes patrolling once the dive ends.
 */
using UnityEngine;
using System.Collections.Generic;
using LorriTra.Context;
using UnityEngine.AI;
using System.Collections;
using LorriTra.Diagnostics;
namespace LorriTra.AI
{
    public class GoalKeeperMotionController : IContextHandler
        , IDiveMotionController
        , IIdleMotionController
        , IPatrolMotionController
    {
        private Dictionary<string, AnimatorPropertyDefinition[]> m_IdleStanceMapping = new Dictionary<string, AnimatorPropertyDefinition[]>();
        private NavMeshAgent m_NavMeshAgent = null;
        private float m_AnimatorVelocityXDamping = 0;
        private float m_AnimatorVelocityYDamping = 0;
        private Animator m_Animator = null;
        private Transform m_Transform = null;
        private int m_DiveCooldown = 0;
        private Vector3? m_LookAtTarget = null;
        private object m_DebugObject = null;

        private DiveMotionController m_DiveMotionController = new DiveMotionController();
        private PatrolMotionController m_PatrolMotionController = new PatrolMotionController();
        private IdleMotionController m_IdleMotionController = new IdleMotionController();

        /// <summary>
        /// Supplied by context injection; Dive needs it to start the resume coroutine.
        /// </summary>
        [Inject(null)]
        private ISchedulerService Scheduler { get; set; }

        /// <summary>
        /// The sub-controllers are created here with new rather than through the context, so their
        /// dependencies are injected explicitly once the context is complete.
        /// </summary>
        public void OnContextComplete()
        {
            ContextService.Default.InjectInstance(m_DiveMotionController);
            ContextService.Default.InjectInstance(m_PatrolMotionController);
            ContextService.Default.InjectInstance(m_IdleMotionController);
        }

        /// <summary>
        /// Setting this hands the same dictionary instance to the idle controller, so later edits
        /// to it are seen by both.
        /// </summary>
        public Dictionary<string, AnimatorPropertyDefinition[]> IdleStanceMapping
        {
            get => m_IdleStanceMapping; set
            {
                m_IdleStanceMapping = value;
                m_IdleMotionController.IdleStanceMapping = value;
            }
        }
        public NavMeshAgent NavMeshAgent
        {
            get => m_NavMeshAgent; set
            {
                m_NavMeshAgent = value;
                m_PatrolMotionController.NavMeshAgent = value;
            }
        }
        public float AnimatorVelocityXDamping
        {
            get => m_AnimatorVelocityXDamping; set
            {
                m_AnimatorVelocityXDamping = value;
                m_PatrolMotionController.AnimatorVelocityXDamping = value;
            }
        }
        public float AnimatorVelocityYDamping
        {
            get => m_AnimatorVelocityYDamping; set
            {
                m_AnimatorVelocityYDamping = value;
                m_PatrolMotionController.AnimatorVelocityYDamping = value;
            }
        }
        public Animator Animator
        {
            get => m_Animator; set
            {
                m_Animator = value;
                m_DiveMotionController.Animator = value;
                m_PatrolMotionController.Animator = value;
                m_IdleMotionController.Animator = value;
            }
        }
        public Transform Transform
        {
            get => m_Transform; set
            {
                m_Transform = value;
                m_DiveMotionController.Transform = value;
                m_PatrolMotionController.Transform = value;
                m_IdleMotionController.Transform = value;
            }
        }
        /// <summary>
        /// Only the dive controller receives the cooldown.
        /// </summary>
        public int DiveCooldown
        {
            get => m_DiveCooldown; set
            {
                m_DiveCooldown = value;
                m_DiveMotionController.DiveCooldown = value;
            }
        }
        public Vector3? LookAtTarget
        {
            get => m_LookAtTarget; set
            {
                m_LookAtTarget = value;
                m_DiveMotionController.LookAtTarget = value;
                m_IdleMotionController.LookAtTarget = value;
            }
        }
        /// <summary>
        /// The debug object goes to the patrol and idle controllers only; the dive controller never
        /// receives it.
        /// </summary>
        public object DebugObject
        {
            get => m_DebugObject; set
            {
                m_DebugObject = value;
                m_PatrolMotionController.DebugObject = value;
                m_IdleMotionController.DebugObject = value;
            }
        }
        /// <summary>
        /// Falls back to the origin when no transform is assigned, so callers get a value instead
        /// of an exception.
        /// </summary>
        public Vector3 Position { get { return Transform != null ? Transform.position : Vector3.zero; } }

        // Update é chamado uma vez por frame
        internal void Update()
        {
            // While diving, neither patrol nor idle is updated this frame.
            if (IsDiving == false)
            {
                m_PatrolMotionController.Update();
                m_IdleMotionController.Update();
            }
        }

        // IDiveMotionController implementation
        public bool IsDiving { get { return m_DiveMotionController.IsDiving; } }
        /// <summary>
        /// The dive starts before patrol stops; each call starts its own resume coroutine, so
        /// overlapping dives each end with a ResumePatrol call.
        /// </summary>
        public void Dive(float side, float height)
        {
            m_DiveMotionController.Dive(side, height);
            m_PatrolMotionController.StopPatrol();
            Scheduler.StartCoroutine(ResumePatrolAfterDive());
        }
        /// <summary>
        /// Polls the dive controller every 0.2 seconds rather than every frame; patrol resumes only
        /// after IsDiving reads false.
        /// </summary>
        private IEnumerator ResumePatrolAfterDive()
        {
            while (m_DiveMotionController.IsDiving)
            {
                yield return new WaitForSeconds(0.2f);
            }
            m_PatrolMotionController.ResumePatrol();
        }

        public bool IsIdleStanceRunning { get => m_IdleMotionController.IsIdleStanceRunning; }
        public void StartIdleStance(string idleStance)
        {
            m_IdleMotionController.StartIdleStance(idleStance);
        }
        public void StartIdleStance(int idleDuration, string idleStance)
        {
            m_IdleMotionController.StartIdleStance(idleDuration, idleStance);
        }
        public void StopIdle()
        {
            m_IdleMotionController.StopIdle();
        }

        public float RemainingDistance { get => m_PatrolMotionController.RemainingDistance; }
        /// <summary>
        /// Ends any idle stance first, then sends the target and speed to the patrol controller.
        /// </summary>
        public void GoTo(Vector3 target, float patrolVelocity)
        {
            m_IdleMotionController.StopIdle();
            m_PatrolMotionController.GoTo(target, patrolVelocity);
        }
        public void StopPatrol()
        {
            m_PatrolMotionController.StopPatrol();
        }
        public void ResumePatrol()
        {
            m_PatrolMotionController.ResumePatrol();
        }
    }
}
