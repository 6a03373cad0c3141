/*
 * Waypoint backed by a Transform: it reads position and rotation live from the transform and
 * carries a name-keyed metadata dictionary.
 */
using UnityEngine;
using System.Collections.Generic;

namespace LorriTra.AI {
    /// <summary>
    /// Although this is a struct, copies share the transform and the metadata dictionary; a
    /// default-constructed value has no dictionary, so the metadata calls need the constructor.
    /// </summary>
    public struct TransformWaypoint : IWaypoint {
        /* PROPERTIES */

        public Vector3      position                { get { return m_Transform.position; } }
        public Quaternion   rotation                { get { return m_Transform.rotation; } }
        internal Transform  transform               { get { return m_Transform; } }

        /* MEMBERS */

        private Transform                           m_Transform;
        private Dictionary<string, object>          m_Metadatas;

        /* CONSTRUCTORS */

        public TransformWaypoint(Transform transform) {
            m_Transform         = transform;
            m_Metadatas         = new Dictionary<string, object>();
        }

        public void         SetMetadata(string name, object value) {
            m_Metadatas[name] = value;
        }

        public object       GetMetadata(string name, object defaultValue = null) {
            if (!m_Metadatas.ContainsKey(name)) {
                return defaultValue;
            }

            return m_Metadatas[name];
        }

        /// <summary>
        /// A stored value of another type comes back as null, not as the default: a string stored
        /// under a name and read as a List gives null.
        /// </summary>
        public TType        GetMetadata<TType>(string name, TType defaultValue = null) where TType : class {
            return GetMetadata(name, (object)defaultValue) as TType;
        }
    }
}
