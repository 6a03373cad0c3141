/*
 * Runs a self-rescheduling tick loop over registered AI rigs: OnAllPropertiesInjected schedules
 * the first pass on the main thread, and each TickAgents pass ticks every rig's behaviour tree,
 * resets trees that are no longer running, then schedules the next pass.
 */
using System;
using Behave.Runtime;
using UnityEngine;
using System.Collections.Generic;
using LorriTra.Context;

//Delegate
using Action = System.Action;

namespace LorriTra.AI {
    public class AIService : IAIService {
        [Serializable]
        public struct _Properties {
            public int                  TickDelay;
        }

        [Inject]
        private ISchedulerService       Scheduler           { get; set; }
        /// <summary>
        /// Registered rigs; AddAIRig keeps entries unique, so a rig added twice is still ticked
        /// once per pass.
        /// </summary>
        private List<IAIRig>            m_AIRigs            = new List<IAIRig>();
        public _Properties              Properties          { get; set; }

        /* METHODS */

        public void AddAIRig(IAIRig agent) {
            if (!m_AIRigs.Contains(agent)) {
                m_AIRigs.Add(agent);
            }
        }

        public void RemoveAIRig(IAIRig agent) {
            m_AIRigs.Remove(agent);
        }

        private void TickAgents() {
            for (int i = 0; i < m_AIRigs.Count; ++i) {
                if (m_AIRigs[i].Tree.Tick() != BehaveResult.Running) {
                    //Restart all agents when the tree has finish
                    m_AIRigs[i].Tree.Reset();
                }
            }

            // TickDelay is in milliseconds: 250 becomes a 0.25 second wait between passes.
            Scheduler.ScheduleInSecondsOnMainThread(TickAgents, Properties.TickDelay * 0.001f);
        }

        private void OnAllPropertiesInjected() {
            Scheduler.ScheduleInSecondsOnMainThread(TickAgents, Properties.TickDelay * 0.001f);
        }
    }
}
