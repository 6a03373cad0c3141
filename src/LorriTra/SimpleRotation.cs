/*
 * Turns the object m_Speed degrees about its local Z axis each frame, so the speed follows the
 * frame rate.
 */
using UnityEngine;

namespace LorriTra
{
    public class SimpleRotation : MonoBehaviour
    {

        [SerializeField] private float m_Speed;

        private void Update()
        {
            gameObject.transform.Rotate(Vector3.forward, m_Speed);
        }
    }
}
