/*
 * Tests points against a Unity collider's bounds; with no collider, every test fails.
 */
using UnityEngine;

namespace LorriTra.AI {
    public class UnityColliderPointChecker : IPointChecker {
        public Collider Collider { get; private set; }

        public UnityColliderPointChecker(Collider collider) {
            Collider = collider;
        }

        public bool ContainsPoint(Vector3 point) {
            if (Collider != null) {
                // Bounds are an axis-aligned box, so points outside the collider's actual shape
                // can still count.
                return Collider.bounds.Contains(point);
            }

            return false;
        }
    }
}
