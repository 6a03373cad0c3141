/*
 * Hands the inspector-set mapping to its LogicScoringDisplay after deserialization and forwards
 * AnimateBalls to that logic.
 */
using UnityEngine;
using LorriTra.Metrics;
using LorriTra.Context;

namespace LorriTra.FootDuel
{
public class LogicScoringDisplayView : LogicViewBase<LogicScoringDisplay>, ISerializationCallbackReceiver
{
    [SerializeField]
    [Header("Mapping")]
    private MappingBase m_Mapping = null;

    public void AnimateBalls()
    {
        this.Logic.AnimateBalls();
    }

    public void OnAfterDeserialize()
    {
        // The cast throws if the assigned mapping does not implement IMappingScoringDisplay.
        this.Logic.Mapping = (IMappingScoringDisplay)m_Mapping;
    }

    public void OnBeforeSerialize()
    {

    }
}
}
