using UnityEngine;

namespace LorriTra.AI {
    public partial struct FixedWaypoint : IWaypoint {
        /* PROPERTIES */

        public Vector3      position            { get; private set; }
        public Quaternion   rotation            { get; private set; }

        /* CONSTRUCTORS */

        public FixedWaypoint(Vector3 position, Quaternion rotation) : this() {
            this.position       = position;
            this.rotation       = rotation;
        }
    }
}
