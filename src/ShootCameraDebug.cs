/*
 * Writes the ShootCamera's distances, curve outputs and target field of view to a UI Text each
 * frame, recomputing them as the camera does; the camera is resolved by tag in Awake.
 */
using LorriTra;

using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class ShootCameraDebug : MonoBehaviour
{
    [Header("Injections")]
    [SerializeField, TagField]
    string m_ShootCameraTag = string.Empty;
    [SerializeField]
    private ShootCamera m_ShootCamera = default;

    public ShootCamera shootCamera { get => m_ShootCamera; set => m_ShootCamera = value; }

    [Header("GUI")]
    [SerializeField]
    private Text m_DebugText = default;

    private void Awake()
    {
        m_ShootCamera = Resolver.GetOrResolveFirstByTag(m_ShootCamera, m_ShootCameraTag);
    }

    private void Update()
    {
        // The text changes only when the camera and its three transforms are set; otherwise the
        // last text stays on screen.
        if (shootCamera != null
            && shootCamera.trackingTarget != null
            && shootCamera.fromDistance != null
            && shootCamera.toDistance != null)
        {
            float distance = (shootCamera.fromDistance.position
                - shootCamera.toDistance.position).magnitude;

            float distance2Tracking = (shootCamera.transform.position
                - shootCamera.trackingTarget.position).magnitude;

            // Distance2Target and Inclination are the two orbit curves evaluated at the from-to
            // distance, the values SetToOrbitPosition would use for that same distance.
            m_DebugText.text = string.Format(
                "[ShootCamera]\nDistance: {0:F2} m\nDistance2Tracking: {1:F2} m\nDistance2Target: {2:F2} m\nInclination: {3:F2}°\nFOV: {4:F2}°",
                distance,
                distance2Tracking,
                shootCamera.distance2Distance.Evaluate(distance),
                shootCamera.distance2Inclination.Evaluate(distance),
                shootCamera.CalcTargetFieldOfView(shootCamera.transform));
        }
    }
}
