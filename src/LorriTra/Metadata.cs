/*
 * Holds tags set in the inspector; the getter returns the stored array itself, not a copy.
 */
using UnityEngine;

namespace LorriTra
{
    public class Metadata : MonoBehaviour {

        [Header("Configuration")]
        [SerializeField] private string[] m_Tags = new string[0];

        public string[] tags { get { return m_Tags; } }

    }
}
