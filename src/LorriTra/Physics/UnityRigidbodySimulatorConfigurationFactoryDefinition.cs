/*
 * Ties UnityRigidbodySimulatorConfigurationFactory to IRigidbodySimulatorConfigurationFactory as a
 * context definition, with all behaviour inherited.
 */
using LorriTra.Context;
using LorriTra.Physics.Internal;

namespace LorriTra.Physics
{
  public class UnityRigidbodySimulatorConfigurationFactoryDefinition : ContextDefinitionBase<UnityRigidbodySimulatorConfigurationFactory, IRigidbodySimulatorConfigurationFactory> {}
}
