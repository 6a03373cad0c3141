/*
 * Collects rigidbodies staying inside this object's trigger and periodically runs the injected
 * simulator on each of them. OnTriggerStay fills one list while Update swaps it in as the current
 * targets, so the sampling coroutine sees the bodies reported since the previous Update. The
 * coroutine builds each configuration the same way as the configuration factory but with the
 * serialized step count and duration.
 */
using UnityEngine;
using LorriTra.Context;
using System.Collections;
using System.Collections.Generic;
using LorriTra.Gameplay;
using LorriTra.Physics.Internal;
using LorriTra;

namespace LorriTra.Physics {

  public class RigidbodySimulatorViewer : MonoBehaviour {

    #region Fields

    [Header("Debug")]
    [SerializeField] bool m_DebugShow;

    [Header("Physics")]
    [SerializeField] int m_StepCount = 10;
    [SerializeField] float m_StepDuration = 0.05f;

    [Header("Sampling")]
    [SerializeField] int m_SampleEvery = 1000;
    [SerializeField] Color m_DebugColor = Color.green;
    [SerializeField] int m_DebugDuration = 1000;

    /// <summary>
    /// Targets read by the sampling loop.
    /// </summary>
    List<Rigidbody> m_Targets = new List<Rigidbody>();
    /// <summary>
    /// Filled by OnTriggerStay until the next Update swaps it in.
    /// </summary>
    List<Rigidbody> m_NextTargets = new List<Rigidbody>();

    #endregion



    #region Properties

    [Inject] IRigidbodySimulator RigidbodySimulator { get; set; }

    #endregion



    #region Methods

    void OnTriggerStay( Collider other ) {
      var r = other.attachedRigidbody;
      // Contains keeps each body once even when several of its colliders report a stay.
      if( r != null && ! m_NextTargets.Contains( r )) {
        m_NextTargets.Add( r );
      }
    }

    /// <summary>
    /// Swapping the two lists reuses them; only the list that will receive new reports is cleared.
    /// </summary>
    void Update() {
      var t = m_Targets;
      m_Targets = m_NextTargets;
      m_NextTargets = t;

      m_NextTargets.Clear();
    }

    #endregion



    #region Coroutines

    /// <summary>
    /// Injection happens first so RigidbodySimulator is set before the loop uses it.
    /// </summary>
    IEnumerator Start() {
      ContextService.Default.InjectInstance( this );

      // The loop ends at its next check after the component is disabled.
      while( enabled ) {
        foreach( var t in m_Targets ) {
          var config = new RigidbodySimulationConfiguration( m_StepCount, m_StepDuration );
          config = config.SetInitialAngularVelocity( t.angularVelocity );
          config = config.SetInitialPosition( t.position );
          config = config.SetInitialRotation( t.rotation );
          config = config.SetInitialVelocity( t.velocity );
          config = config.SetMass( t.mass );
          config = config.AddForceComputer( new GravityForceComputer {
            Gravity = UnityEngine.Physics.gravity
          });
          var mer = t.GetComponent<MagnusEffectRigidbody>();
          if( mer != null ) {
            config = config.AddForceComputer( new MagnusEffectForceComputer {
              Effect = mer.Instance,
              Radius = mer.GetCylinderRadius()
            });
          }

          RigidbodySimulator.Simulate( config );
        }

        // m_SampleEvery is in milliseconds: the default 1000 waits one second between passes.
        yield return new WaitForSeconds( m_SampleEvery * 0.001f );
      }
    }

    #endregion
  }
}
