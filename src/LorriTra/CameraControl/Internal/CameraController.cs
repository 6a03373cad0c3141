/*
 * Blends named camera behaviours into one camera state. UpdateState gives every enabled behaviour
 * the same current CameraState, lets it compute its own position, forward and field of view, and
 * writes back the weight-averaged result. CrossFade moves weight between two behaviours, either at
 * once or over time in a coroutine run by Scheduler, and changes the same Weight and Enabled
 * values that UpdateState reads. Initialize must run for updates to start, and Dispose clears the
 * flag that the scheduled routine checks.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using LorriTra.Context;

namespace LorriTra.CameraControl.Internal {

    public class CameraController : ICameraController, IDisposable {

        public ICameraStateSetter CameraState { get; set; }

        public float PositionDamping { get; set; }
        public float ForwardDamping { get; set; }
        public float FOVDamping { get; set; }
        
		// ISchedulerService.
		[Inject]
		private ISchedulerService Scheduler { get; set; }

        /// <summary>
        /// Adding under an existing name replaces the earlier behaviour.
        /// </summary>
        public void AddCameraBehaviour(string name, ICameraBehaviour behaviour) {
            m_CameraBehaviours[name] = behaviour;
        }

        public void RemoveCameraBehaviour(string name) {
            m_CameraBehaviours.Remove(name);
        }

        /// <summary>
        /// Returns null when the name is missing or when the stored behaviour is not a TBehaviour.
        /// </summary>
        public TBehaviour GetCameraBehaviour<TBehaviour>(string name) where TBehaviour : class, ICameraBehaviour {
            TBehaviour result = null;

            if (m_CameraBehaviours.ContainsKey(name)) {
                var behaviour = m_CameraBehaviours[name];
                if (behaviour is TBehaviour) {
                    result = behaviour as TBehaviour;
                }
            }

            return result;
        }

        public void CrossFade(string from, string to, int duration) {
            // Either does not exists.
            if (!m_CameraBehaviours.ContainsKey(from)) {
                return;
            }

            if (!m_CameraBehaviours.ContainsKey(to)) {
                return;
            }

            // A zero or negative duration switches at once. If from and to name the same
            // behaviour, it ends enabled with weight 1.
            if (duration <= 0) {
                m_CameraBehaviours[from].Enabled = false;
                m_CameraBehaviours[from].Weight = 0;

                m_CameraBehaviours[to].Enabled = true;
                m_CameraBehaviours[to].Weight = 1;

                return;
            }
			
			Scheduler.StartCoroutine(CrossFade_Routine(m_CameraBehaviours[from], m_CameraBehaviours[to], duration));
        }

		public void Initialize() {
			Scheduler.ScheduleOnceNextUpdateOnMainThread(UpdateState_Routine);
			m_UpdateState_Active = true;
		}

        public void Dispose() {
            m_UpdateState_Active = false;
        }

        internal void UpdateState() {
            float totalWeight = 0;
            Vector3 position = Vector3.zero;
            Vector3 forward = Vector3.zero;
            float fov = 0;

            foreach( var entry in m_CameraBehaviours ) {
                if ( entry.Value.Enabled ) {
                    // Each behaviour starts from the current camera state, not from the previous
                    // behaviour's output, so behaviours do not chain.
                    var itPosition = CameraState.position;
                    var itForward = CameraState.forward;
                    var itFov = CameraState.fov;
                    entry.Value.ComputeState( ref itPosition, ref itForward, ref itFov );
                    position += entry.Value.Weight * itPosition;
                    forward += entry.Value.Weight * itForward;
                    fov += entry.Value.Weight * itFov;
                    totalWeight += entry.Value.Weight;
                }
            }

            // Weights 1 and 3 with x positions 0 and 4 average to (0 + 12) / 4 = 3. With a total
            // weight of zero the camera state is left unchanged.
            if ( totalWeight != 0 ) {
                float inverseTotalWeight = 1 / totalWeight;

                position *= inverseTotalWeight;
                forward *= inverseTotalWeight;
                fov *= inverseTotalWeight;

                CameraState.position = position;
                CameraState.forward = forward;
                CameraState.fov = fov;
            }
        }

        private IEnumerator CrossFade_Routine(ICameraBehaviour from, ICameraBehaviour to, int duration) {
            var endTime = Clock.time + duration * .001f;

            from.Weight = 1;
            to.Weight = 0;

            to.Enabled = true;

            while (Clock.time < endTime) {
                // With duration 500 and 0.2 of the 0.5 span left, from gets 0.4 and to gets 0.6.
                // After the loop the weights are set to exactly 0 and 1.
                var fromWeight = (endTime - Clock.time) / (duration * .001f);
                from.Weight = fromWeight;
                to.Weight = 1 - fromWeight;

                yield return new WaitForEndOfFrame();
            }

            from.Weight = 0;
            to.Weight = 1;

            from.Enabled = false;
        }

        private void UpdateState_Routine() {
            if(!m_UpdateState_Active) {
                return;
            }

            UpdateState();
        }

        private Dictionary<string, ICameraBehaviour> m_CameraBehaviours = new Dictionary<string, ICameraBehaviour>();

        private bool m_UpdateState_Active = false;
    }
}
