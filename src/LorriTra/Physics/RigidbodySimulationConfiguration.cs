/*
 * Collects the inputs for a rigidbody simulation: step count and duration, mass, layer mask,
 * initial state and a list of force computers, all exposed read-only to the assembly. It is a
 * struct with fluent setters, and each setter changes the instance it is called on and returns a
 * copy, so chained results must be assigned back. Copies made after the list exists share it, so
 * adding a force computer through one copy shows in the others.
 */
using UnityEngine;
using LorriTra.Context;
using System.Collections.Generic;

namespace LorriTra.Physics
{
  public struct RigidbodySimulationConfiguration
  {
    /// <summary>
    /// The this() call zero-fills every field before the clamped values are set. A negative step
    /// count becomes 0 and a non-positive duration becomes 0.05, so (-3, 0) yields 0 steps of 0.05
    /// s.
    /// </summary>
    public RigidbodySimulationConfiguration(int stepCount, float stepDuration) : this()
    {
      if (stepCount < 0)
      {
        StepCount = 0;
      }
      else
      {
        StepCount = stepCount;
      }
      if (stepDuration <= 0f)
      {
        StepDuration = 0.05f;
      }
      else
      {
        StepDuration = stepDuration;
      }
      Mass = 1f;
      m_InitialStep = new RigidbodySimulationStep();
      m_ForceComputers = new List<IRigidbodyForceComputer>();
      LayerMask = UnityEngine.Physics.DefaultRaycastLayers;
    }

    public RigidbodySimulationConfiguration SetLayerMask(int layerMask)
    {
      LayerMask = layerMask;
      return this;
    }

    public RigidbodySimulationConfiguration AddForceComputer(IRigidbodyForceComputer computer)
    {
      // A default-constructed struct has no list, so one is created on first use.
      m_ForceComputers = m_ForceComputers ?? new List<IRigidbodyForceComputer>();
      m_ForceComputers.Add(computer);
      return this;
    }

    public RigidbodySimulationConfiguration SetMass(float mass)
    {
      Mass = mass;
      return this;
    }

    public RigidbodySimulationConfiguration SetInitialPosition(Vector3 position)
    {
      m_InitialStep.position = position;
      return this;
    }

    public RigidbodySimulationConfiguration SetInitialRotation(Quaternion rotation)
    {
      m_InitialStep.rotation = rotation;
      return this;
    }

    public RigidbodySimulationConfiguration SetInitialVelocity(Vector3 velocity)
    {
      m_InitialStep.velocity = velocity;
      return this;
    }

    public RigidbodySimulationConfiguration SetInitialAngularVelocity(Vector3 angularVelocity)
    {
      m_InitialStep.angularVelocity = angularVelocity;
      return this;
    }

    public RigidbodySimulationConfiguration SetStepCount(int stepCount)
    {
      if (stepCount < 0)
      {
        StepCount = 0;
      }
      else
      {
        StepCount = stepCount;
      }
      return this;
    }

    public RigidbodySimulationConfiguration SetStepDuration(float stepDuration)
    {
      if (stepDuration <= 0f)
      {
        StepDuration = 0.05f;
      }
      else
      {
        StepDuration = stepDuration;
      }
      return this;
    }

    /// <summary>
    /// Without the constructor, Mass and LayerMask stay 0 rather than 1 and the default raycast
    /// layers.
    /// </summary>
    internal float Mass { get; private set; }
    internal RigidbodySimulationStep InitialStep { get { return m_InitialStep; } }
    internal List<IRigidbodyForceComputer> ForceComputers { get { return m_ForceComputers; } }
    internal int StepCount { get; private set; }
    internal float StepDuration { get; private set; }
    internal int LayerMask { get; private set; }

    private RigidbodySimulationStep m_InitialStep;
    private List<IRigidbodyForceComputer> m_ForceComputers;
  }
}
