using System.Collections.Generic;
using UnityEngine;

namespace LorriTra.AI {
    public partial struct FixedWaypoint : IWaypoint {
        /* PROPERTIES */

        public Vector3      position            { get; private set; }
        public Quaternion   rotation            { get; private set; }

        private Dictionary<string, object>          m_Metadatas;

        /* CONSTRUCTORS */

        public FixedWaypoint(Vector3 position, Quaternion rotation) : this() {
            this.position       = position;
            this.rotation       = rotation;
            m_Metadatas         = new Dictionary<string, object>();
        }

        /* METHODS */

        public void         SetMetadata(string name, object value) {
            m_Metadatas[name] = value;
        }

        public object       GetMetadata(string name, object defaultValue = null) {
            if (!m_Metadatas.ContainsKey(name)) {
                return defaultValue;
            }

            return m_Metadatas[name];
        }

        public TType        GetMetadata<TType>(string name, TType defaultValue = null) where TType : class {
            return GetMetadata(name, (object)defaultValue) as TType;
        }
    }
}
