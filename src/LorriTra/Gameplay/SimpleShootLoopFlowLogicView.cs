/*
 * Unity-side wrapper for SimpleShootLoopFlowLogic: after deserialization it hands the serialized
 * properties and mapping to the logic, and while enabled it forwards the logic's three events to
 * UnityEvents. The shake methods only forward to the logic.
 */
using UnityEngine;
using UnityEngine.Events;
using LorriTra.Context;
using LorriTra.CameraControl.Internal;

namespace LorriTra.Gameplay {
  public class SimpleShootLoopFlowLogicView : LogicViewBase<SimpleShootLoopFlowLogic>, ISerializationCallbackReceiver {

    #region Fields

    public UnityEvent onSetup = new UnityEvent();
    public UnityEvent onShoot = new UnityEvent();
    public UnityEvent onEndCondition = new UnityEvent();

    [SerializeField] MappingBase m_Mapping;
    [SerializeField] SimpleShootLoopFlowLogic.Properties m_Properties;

    #endregion

    #region API

    public void ShakeCamera() {
      Logic.ShakeCamera();
    }

    public void SetShakeCameraCategory( string category ) {
      Logic.SetShakeCameraCategory( category );
    }
    #endregion

    #region MonoBehaviour implementation

    /// <summary>
    /// Subscriptions exist only while the component is enabled, and OnDisable removes the same
    /// three handlers.
    /// </summary>
    void OnEnable() {
      Logic.Setup += Logic_Setup;
      Logic.Shoot += Logic_Shoot;
      Logic.EndCondition += Logic_EndCondition;
    }

    void OnDisable() {
      Logic.Setup -= Logic_Setup;
      Logic.Shoot -= Logic_Shoot;
      Logic.EndCondition -= Logic_EndCondition;
    }

    #endregion

    #region Interface implementation

    /// <summary>
    /// Runs after every deserialization, so Logic must already exist at that point; a mapping that
    /// does not implement ISimpleShootLoopFlowMapping makes the cast throw.
    /// </summary>
    public void OnAfterDeserialize() {
      m_Properties.Mapping = (ISimpleShootLoopFlowMapping)m_Mapping;
      Logic.CurrentProperties = m_Properties;
    }

    public void OnBeforeSerialize() {
    }
    #endregion

    #region Logic events handling

    void Logic_Shoot( object sender, System.EventArgs args ) {
      onShoot.Invoke();
    }

    void Logic_Setup( object sender, System.EventArgs args ) {
      onSetup.Invoke();
    }

    void Logic_EndCondition( object sender, System.EventArgs args ) {
      onEndCondition.Invoke();
    }

    #endregion
  }
}
