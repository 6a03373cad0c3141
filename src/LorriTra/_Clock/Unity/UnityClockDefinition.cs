using UnityEngine;
using LorriTra.Context;

namespace LorriTra._Clock.Unity
{
    /// <summary>
    /// Sets up and registers an instance of the IClock using Unity's Time class as a source.
    /// </summary>
    public class UnityClockDefinition : ContextDefinitionBase<Internal.UnityClock, IClock> {}
}
