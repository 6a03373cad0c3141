/*
 * Points a camera at a tracking target and sets its field of view by blending a near and a far
 * curve keyed on camera-to-target distance, with the blend itself read from the from-to distance.
 * Update eases rotation and FOV toward these values each frame, SetToTargetValues applies them at
 * once, and SetToOrbitPosition places the camera around the orbit center. All four transforms are
 * resolved by tag in Awake and must exist before these run.
 */
using LorriTra;

using UnityEngine;

/// <summary>
/// Update also runs in the editor, so the view keeps following the target while the scene is
/// edited.
/// </summary>
[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class ShootCamera : MonoBehaviour
{
    [Header("Injection")]
    [SerializeField, TagField]
    string m_TrackingTargetTag = string.Empty;
    [SerializeField]
    private Transform m_TrackingTarget = default;

    [SerializeField, Description("This should be the ball"), TagField]
    string m_OrbitCenterTag = string.Empty;
    [SerializeField]
    private Transform m_OrbitCenter = default;

    [Description("The distance used in below parameters is the distance between the From Transform and the To Transform.\nThis should be the camera"), TagField]
    [SerializeField]
    string m_FromDistanceTag = string.Empty;
    [SerializeField, Description("This should be the goal center"), TagField]
    string m_ToDistanceTag = string.Empty;
    [SerializeField]
    private Transform m_FromDistance, m_ToDistance;

    [Header("Zoom")]
    [Description("The camera has a different behaviour near the goal and far from the goal.\n1. Use the Near Camera target Distance 2FOV to set the zoom behaviour near of the goal.\n2. Use the Far Camera target Distance 2FOV to set the zoom behaviour far of the goal.\n3. Use the Distance 2FOVLerp to interpolate between those two behaviours depending on the distance between\nthe From Transform and the Far Transform.", MessageType.Warning)]
    [SerializeField, Tooltip("[Zoom - Near from goal]\n(X) Distance to camera target (m) -> \n(Y) Field Of View (°)")]
    private CurveData m_NearCameraTargetDistance2FOV = CurveData.Default;

    /// <summary>
    /// Evaluated at the from-to distance; its output is the blend factor between the near and far
    /// curves, which Mathf.Lerp clamps to 0..1.
    /// </summary>
    [SerializeField]
    private CurveData m_Distance2FOVLerp = CurveData.Default;

    [SerializeField, Tooltip("[Zoom - Far from goal]\n(X) Distance to camera target (m) -> \n(Y) Field Of View (°)")]
    private CurveData m_FarCameraTargetDistance2FOV = CurveData.Default;

    [SerializeField, Header("Interpolation")]
    private float m_RotationDamping = 1.0f;
    [SerializeField]
    private float _FOVDamping = 1.0f;

    [Header("Orbit Parameters")]
    [SerializeField]
    private float m_Azimuth = default;

    [SerializeField, Tooltip("[Camera Angle]\n(X) Distance (m) -> \n(Y) Inclination angle (°)")]
    private CurveData m_Distance2Inclination = CurveData.Default;

    [SerializeField, Tooltip("[]\n(X) Distance (m) -> \n(Y) Distance to orbit target (m)")]
    private CurveData m_Distance2Distance = CurveData.Default;

    [Header("Debug")]
    [SerializeField]
    private Vector3 m_SetupOrbitUp = Vector3.up;
    private Transform m_Transform;
    private Camera m_Camera;

    public Transform trackingTarget { get => m_TrackingTarget; set => m_TrackingTarget = value; }
    public Transform orbitCenter { get => m_OrbitCenter; set => m_OrbitCenter = value; }
    public Transform fromDistance { get => m_FromDistance; set => m_FromDistance = value; }
    public Transform toDistance { get => m_ToDistance; set => m_ToDistance = value; }
    public float azimuth { get => m_Azimuth; set => m_Azimuth = value; }
    public CurveData distance2Inclination => m_Distance2Inclination;
    public CurveData distance2Distance => m_Distance2Distance;

    /// <summary>
    /// The one distance argument keys both the inclination and the radius curves, while the azimuth
    /// field sets the turn about up.
    /// </summary>
    public void SetToOrbitPosition(Vector3 forward, Vector3 up, float distance)
    {
        SetOrbitPositionAndRotation(
                orbitCenter.position,
                forward.normalized,
                up.normalized,
                azimuth,
                m_Distance2Inclination.Evaluate(distance),
                m_Distance2Distance.Evaluate(distance),
                out Vector3 position,
                out Quaternion rotation);

        m_Transform.position = position;
        m_Transform.rotation = rotation;
    }

    public void SetToTargetValues()
    {
        // Both values depend on the current position, so after moving the camera with
        // SetToOrbitPosition this snaps view and zoom to the new spot.
        var targetRotation = CalcTargetRotation(m_Transform);
        float targetFOV = CalcTargetFieldOfView(m_Transform);

        m_Transform.rotation = targetRotation;
        m_Camera.fieldOfView = targetFOV;
    }

    public Quaternion CalcTargetRotation(Transform thisTransform)
    {
        return Quaternion.LookRotation(m_TrackingTarget.position - thisTransform.position);
    }

    public float CalcTargetFieldOfView(Transform thisTransform)
    {
        float distance = (m_FromDistance.position - m_ToDistance.position).magnitude;
        float distance2Tracking = (m_TrackingTarget.position - thisTransform.position).magnitude;
        // Example: near curve 60°, far curve 30° and lerp curve 0.25 give 52.5°.
        return Mathf.Lerp(
            m_NearCameraTargetDistance2FOV.Evaluate(distance2Tracking),
            m_FarCameraTargetDistance2FOV.Evaluate(distance2Tracking),
            m_Distance2FOVLerp.Evaluate(distance)
            );
    }

    private void Awake()
    {
        m_Transform = transform;
        m_Camera = GetComponent<Camera>();

        m_TrackingTarget = Resolver.GetOrResolveFirstByTag(m_TrackingTarget, m_TrackingTargetTag);
        m_FromDistance = Resolver.GetOrResolveFirstByTag(m_FromDistance, m_FromDistanceTag);
        m_ToDistance = Resolver.GetOrResolveFirstByTag(m_ToDistance, m_ToDistanceTag);
        m_OrbitCenter = Resolver.GetOrResolveFirstByTag(m_OrbitCenter, m_OrbitCenterTag);
    }

    private void Update()
    {
        var perfectRotation = CalcTargetRotation(m_Transform);
        float perfectFOV = CalcTargetFieldOfView(m_Transform);
        // The factor is deltaTime times damping, so each frame closes a share of the remaining
        // gap; with damping 1 at 60 fps that share is about 1/60, and a factor of 1 or more snaps
        // straight to the target.
        m_Transform.rotation = Quaternion.Slerp(
            m_Transform.rotation,
            perfectRotation,
            Time.deltaTime * m_RotationDamping);

        m_Camera.fieldOfView = Mathf.Lerp(
            m_Camera.fieldOfView,
            perfectFOV,
            Time.deltaTime * _FOVDamping);
    }

    private static void SetOrbitPositionAndRotation(Vector3 targetPosition, Vector3 forward, Vector3 up, float azimuth, float inclination, float distance, out Vector3 position, out Quaternion rotation)
    {
        Vector3 right = Vector3.right;

        // OrthoNormalize makes up perpendicular to forward and right perpendicular to both, but
        // right may point either way; the dot product below is then ±1, so multiplying by it makes
        // right equal cross(forward, up).
        Vector3.OrthoNormalize(ref forward, ref up, ref right);
        right *= Vector3.Dot(Vector3.Cross(forward, up), right); // Ensures right-handed coordinate system

        Quaternion azimuthRotation = Quaternion.AngleAxis(azimuth, up);
        Vector3 azimuthedRight = azimuthRotation * right;

        // -forward is turned by azimuth about up, then tilted by inclination about the turned
        // right axis; e.g. azimuth 0, inclination 0 and distance 5 put the camera 5 m behind the
        // target along -forward, looking along forward.
        Vector3 backward = Quaternion.AngleAxis(-inclination, azimuthedRight) * azimuthRotation * -forward;
        position = targetPosition + backward * distance;
        rotation = Quaternion.LookRotation(-backward);
    }
}
