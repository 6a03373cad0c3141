/*
 * Each frame, in edit mode too, moves this object onto the line between two transforms. A curve
 * turns their current distance into the interpolation weight. Awake fills in either transform by
 * tag when it is not assigned in the inspector, and it also caches this object's own transform,
 * which UpdatePosition needs.
 */
using UnityEngine;
using LorriTra;


[ExecuteInEditMode()]
public class Barycentric2Position : MonoBehaviour
{
  [SerializeField]
  private Transform m_FirstTransform;
  [SerializeField]
  private Transform m_SecondTransform;

  [Header("Injections")]
  [SerializeField]
  [TagField()]
  private string m_FirstTransformTag = string.Empty;
  [SerializeField]
  [TagField()]
  private string m_SecondTransformTag = string.Empty;

  [SerializeField]
  [Tooltip("[Weight]\r\n" +
  "(X) Distance between the points (m) ->\r\n" +
  "(Y) Weight for barycentric position (u)")]
  private CurveData m_Distance2Weight = CurveData.Default;

  private Transform m_Transform;


  public Transform firstTransform { get { return m_FirstTransform; } set { m_FirstTransform = value; } }
  public Transform secondTransform { get { return m_SecondTransform; } set { m_SecondTransform = value; } }

  public CurveData distance2Weight { get { return m_Distance2Weight; } set { m_Distance2Weight = value; } }


  public void UpdatePosition()
  {
    float distance = (firstTransform.position - secondTransform.position).magnitude;
    // Vector3.Lerp clamps the weight to 0..1; for example, if the curve maps a distance of 4 to
    // 0.25, the object sits a quarter of the way from the first transform to the second.
    m_Transform.position = Vector3.Lerp(firstTransform.position, secondTransform.position, distance2Weight.Evaluate(distance));
  }

	// Mono
	private void Awake()
	{
    m_FirstTransform = Resolver.GetOrResolveFirstByTag(m_FirstTransform, m_FirstTransformTag);
    m_SecondTransform = Resolver.GetOrResolveFirstByTag(m_SecondTransform, m_SecondTransformTag);

    // UpdatePosition writes through this cached reference, so it is only usable after Awake has
    // run.
    m_Transform = transform;
	}

	private void Update()
	{
		UpdatePosition();
	}
}
