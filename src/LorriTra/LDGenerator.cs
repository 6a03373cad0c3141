/*
 * Editor tool on a Unity component. Choosing Generate LD in the context menu sets the linked level
 * generator to the start difficulty. It then copies the inspector's simulated scores into a setup
 * record, stores their total as the record's success value, and passes the record to the JSON
 * serializer. The nested classes give the record a plain shape of ints and float arrays.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using static LorriTra.SerializationService;

namespace LorriTra
{
    public class LDGenerator : MonoBehaviour
    {
        #region Private Classes

        private class SimpleChallengeSetup
        {
            public int                  success;
            public SimpleSituation[]    roundLevel;
            public int[]                challengerScores;
        }

        private class SimpleSituation
        {
            public float[]  ballPosition;
            public float[]  wind;
        }

        #endregion

        #region Editable Variables

        [Header("Configuration")]
        [SerializeField]        private LevelGenerator  m_LevelGenerator  = null;
        [SerializeField]        private int             m_StartDifficulty = 0;

        [SerializeField]        private int             m_ChallengeDifficultyUp	    = 1;
        [SerializeField]        private int             m_ChallengeDifficultyDown   = 1;
        [SerializeField]        private int[]           m_SimulatedScores           = { };

        #endregion

        #region Context Menu

        [ContextMenu("Generate LD")]
        private void GenerateLD()
        {
            List<SimpleSituation>   levelLD     = new List<SimpleSituation>();
            int                     difficulty  = m_StartDifficulty;
            // m_LevelGenerator must be assigned in the inspector, or this call throws before
            // anything is serialized.
            m_LevelGenerator.SetDifficulty(difficulty);

            for ( int i = 0; i < m_SimulatedScores.Length; ++i)
            {
                 
            }

            SimpleChallengeSetup    ld      = new SimpleChallengeSetup();
            ld.challengerScores = m_SimulatedScores.ToArray();
            ld.roundLevel       = levelLD.ToArray();
            // Summing an empty score array gives 0; scores {3, 5, 2} give 10.
            ld.success          = m_SimulatedScores.Sum();

            JSONSerializer.Serialize( ld, false );
        }

        #endregion
    }
}
