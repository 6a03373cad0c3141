/*
 * Holds a lives count, three by default, that can be read and written.
 */
using UnityEngine;

namespace LorriTra.Gameplay {
    public class SuddenDeathRules {
        public int lives { get { return m_Lives; } set { m_Lives = value; } }

        [SerializeField]
        private int m_Lives = 3;
    }
}
