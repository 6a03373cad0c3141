/*
 * Holds a position and rotation fixed at construction and hands all metadata to an inner
 * TransformWaypoint, whose shared dictionary stores the values, so copies of this struct see the
 * same metadata.
 */
using UnityEngine;

namespace LorriTra.AI {
    public partial struct FixedWaypoint : IWaypoint {
        /* PROPERTIES */

        public Vector3      position            { get; private set; }
        public Quaternion   rotation            { get; private set; }

        /// <summary>
        /// The metadata is kept as a TransformWaypoint keeps it; its transform is not used.
        /// </summary>
        private TransformWaypoint   m_Metadatas;

        /* CONSTRUCTORS */

        public FixedWaypoint(Vector3 position, Quaternion rotation) : this() {
            // The this() call zero-initialises the fields first, which older C# requires before a
            // struct constructor may assign auto-properties.
            this.position       = position;
            this.rotation       = rotation;
            // Only this waypoint's dictionary is used; its transform is null.
            m_Metadatas         = new TransformWaypoint(null);
        }

        /* METHODS */

        public void         SetMetadata(string name, object value) { m_Metadatas.SetMetadata(name, value); }
        public object       GetMetadata(string name, object defaultValue = null) { return m_Metadatas.GetMetadata(name, defaultValue); }
        public TType        GetMetadata<TType>(string name, TType defaultValue = null) where TType : class { return m_Metadatas.GetMetadata(name, defaultValue); }
    }
}
