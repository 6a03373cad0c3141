/*
 * Serializable data models for recorded play. A rigidbody snapshot holds a time, with position and
 * velocity as float lists. A round move holds an impulse velocity, a list of such snapshots and a
 * timed-out flag. Each public property reads and writes a private SerializeField field, so Unity
 * serializes the m_ fields while code uses the lowercase names.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace LorriTra.Gameplay {
    [System.Serializable]
    public class RigidbodySnapshotModel {
        [SerializeField] private float m_Time;
        public float time { get { return m_Time; } set { m_Time = value; } }

        [SerializeField] private List<float> m_Position;
        public List<float> position { get { return m_Position; } set { m_Position = value; } }

        [SerializeField] private List<float> m_Velocity;
        public List<float> velocity { get { return m_Velocity; } set { m_Velocity = value; } }

    }

    [System.Serializable]
    public class RoundMoveModel {
        [SerializeField] private List<float> m_BallImpulseVelocity;
        public List<float> ballImpulseVelocity { get { return m_BallImpulseVelocity; } set { m_BallImpulseVelocity = value; } }

        [SerializeField] private List<RigidbodySnapshotModel> m_BallSnapshots;
        public List<RigidbodySnapshotModel> ballSnapshots { get { return m_BallSnapshots; } set { m_BallSnapshots = value; } }
        [SerializeField] private bool m_TimedOut;
        public bool timedOut { get { return m_TimedOut; } set { m_TimedOut = value; } }

    }
}
