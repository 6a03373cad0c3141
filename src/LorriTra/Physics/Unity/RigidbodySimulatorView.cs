/*
 * Declares a context definition that pairs RigidbodySimulator with IRigidbodySimulator through its
 * base type, with no members of its own.
 */
using LorriTra.Context;
using LorriTra.Physics.Internal;
using UnityEngine;

namespace LorriTra.Physics.Unity {

  public class RigidbodySimulatorView : ContextDefinitionBase<RigidbodySimulator, IRigidbodySimulator> {
  }
}
