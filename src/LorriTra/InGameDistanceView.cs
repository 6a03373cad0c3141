using UnityEngine;
using UnityEngine.UI;

namespace LorriTra
{

  /// <summary>
  /// The Distance View.
  /// </summary>
  public class InGameDistanceView : MonoBehaviour
  {

    /// <summary>
    /// Gets or sets the distance.
    /// </summary>
    /// <value>The distance.</value>
    public float distance
    {
      get
      {
        return m_Distance;
      }
      set
      {
        m_Distance = value;
      }
    }

    /// <summary>
    /// On update, displays the distance.
    /// </summary>
    private void Update()
    {
      // Formats every frame rather than in the setter, so a value changed in the Inspector or by
      // animation shows too. Default "{0:F1}m" turns 12.345 into "12.3m".
      m_ValueText.text = string.Format(m_Format, m_Distance);
    }


    [SerializeField]
    private string m_Format = "{0:F1}m";


    [Header("Data")]

    [SerializeField] private float m_Distance = 0f;

    [Header("GUI")]
    [SerializeField] private Text m_ValueText = null;
  }
}
