/*
 * On enable, activates the one level generator chosen by the enum.
 */
using UnityEngine;

namespace LorriTra
{
    public class LevelDesignSelector : MonoBehaviour
    {
        private enum LevelDesignType
        {
            NoObstacles = 0,
            StaticObstacles,
            DynamicObstacles
        }

        [Header("Injection")]
        [SerializeField]
        private LevelGenerator[] m_LevelGenerators = default;

        [Header("Configurations")]
        [SerializeField]
        private LevelDesignType m_SelectedLevelDesignType = default;

        private void OnEnable()
        {
            // The enum value is the array index, so NoObstacles uses element 0 and the array needs
            // three entries to cover every type.
            m_LevelGenerators[(int)m_SelectedLevelDesignType].gameObject.SetActive(true);
        }
    }
}
