using LorriTra.Context;

namespace LorriTra
{
    /// <summary>
    /// Registers the UnityApplication as the context's IApplication.
    /// </summary>
    public class UnityApplicationDefinition : ContextDefinitionBase<UnityApplication, IApplication> {}
}
