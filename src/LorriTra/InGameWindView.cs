/*
 * Shows a wind indicator. An Animator Showing flag hides it below a minimum strength, and while it
 * is shown it prints the wind magnitude and turns an arrow to the wind's direction relative to
 * where the main camera faces.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LorriTra
{

[RequireComponent(typeof(Animator))]
public class InGameWindView : MonoBehaviour
{
  /// <summary>
  /// Gets or sets the world wind.
  /// </summary>
  /// <value>The world wind.</value>
  public Vector3 worldWind
  {
    get
    {
      return m_WorldWind;
    }

    set
    {
      m_WorldWind = value;
    }
  }

  private void Awake()
  {
    // Replaces any camera assigned in the inspector with Camera.main.
    m_MainCamera = Camera.main;
    m_AnimatorComponent = GetComponent<Animator>();
  }

  private void Update()
  {
    // Visibility is only recomputed when the wind changes, and it is kept in the Animator rather
    // than in a field.
    if (m_LastUpdatedWind != m_WorldWind)
    {
      m_LastUpdatedWind = m_WorldWind;
      float worldWindMagnitude = m_WorldWind.magnitude;
      IsVisible = worldWindMagnitude > m_MinimumMagnitudeForVisible;
    }
    if (IsVisible)
    {
      float windMagnitude = m_WorldWind.magnitude;
      Vector3 windDirection = m_WorldWind / windMagnitude;
      m_MagnitudeText.text = string.Format(m_MagnitudeFormat, windMagnitude);
      Vector3 currentDirection = m_MainCamera.transform.forward;
      Vector3 newDirection = windDirection;
      // Acos gives an unsigned angle, which the y of the cross product then signs. For camera
      // forward (0,0,1) and wind (1,0,0), acos gives 90° and cross y is -1, so the arrow turns
      // -90° about z.
      float angle = Mathf.Acos (Vector3.Dot (currentDirection, newDirection)) * Mathf.Sign(Vector3.Cross(newDirection, currentDirection).y) * Mathf.Rad2Deg;
      m_ArrowContainer.localRotation = Quaternion.Euler(0f, 0f, angle);
    }
  }

  private bool IsVisible
  {
    get
    {
      return m_AnimatorComponent.GetBool("Showing");
    }
    set
    {
      m_AnimatorComponent.SetBool("Showing", value);
    }
  }


  [SerializeField] private string m_MagnitudeFormat = "{0:F1}";
  [SerializeField] private float m_MinimumMagnitudeForVisible = 0.05f;

  [Header("Data")]

  [SerializeField] private Vector3 m_WorldWind = Vector3.zero;

  [Header("Injections")]
  [SerializeField] private Camera m_MainCamera = null;

  [Header("GUI")]
  [SerializeField] private Text m_MagnitudeText = null;
  [SerializeField] private RectTransform m_ArrowContainer = null;

  private Animator m_AnimatorComponent = null;
  private Vector3 m_LastUpdatedWind = Vector3.zero;
}
}
