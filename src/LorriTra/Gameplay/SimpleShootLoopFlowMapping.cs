/*
 * Exposes two serialized view objects as typed display logics; each getter casts the view's
 * LogicObject and returns null when no view is assigned.
 */
using UnityEngine;

namespace LorriTra.Gameplay {
  public class SimpleShootLoopFlowMapping : MappingBase, ISimpleShootLoopFlowMapping {

    #region Fields

    public IValueDisplayLogic<float> TimerDisplay {
      get {
        if ( m_TimerDisplay != null ) {
          // The cast throws if the assigned view's logic is not a float display.
          return (IValueDisplayLogic<float>)m_TimerDisplay.LogicObject;
        } else {
          return null;
        }
      }
    }

    public IValueDisplayLogic<int> DifficultyDisplay {
      get {
        if ( m_DifficultyDisplay != null) {
          return (IValueDisplayLogic<int>)m_DifficultyDisplay.LogicObject;
        } else {
          return null;
        }
      }
    }

    [SerializeField] LogicViewBaseObject m_TimerDisplay;
    [SerializeField] LogicViewBaseObject m_DifficultyDisplay;
    #endregion
  }
}
