/*
 * Drives weather effects around the main camera: each frame the object follows the camera's
 * position and yaw, the ball particles sit above the ball, and the wind zone points along the
 * wind's velocity. LateUpdate sets each rain system's emission from a shared density times its own
 * ratio, and FixedUpdate sets a downward velocity on this object's applier. Sliders change density
 * and force through ChangeDensity and ChangeForce.
 */
using LorriTra;

using UnityEngine;
using UnityEngine.UI;

using Random = UnityEngine.Random;

public class Weather : MonoBehaviour
{
    private Camera m_MainCamera;

    [Header("Injections")]
    [SerializeField]
    private ParticleSystem m_BallParticles;
    [SerializeField]
    private ParticlesSystemSettings[] m_SystemParticlesArray = default;
    [SerializeField]
    private VelocityApplier m_SelfVelocityApplier = default;

    private VelocityApplier m_WindRef;
    private Rigidbody m_BallRef;

    [Header("Particle Settings")]
    [SerializeField, Description("Set this parameter to more or less rain.")]
    [Range(0.0f, 30000.0f)]
    private float m_RainDensity;
    [Header("Particle Ball Settings")]
    [SerializeField, Description("Set this parameter to more or less impacts on the ball.")]
    private Vector2 m_SpeedBallParticle = new Vector2(1.0f, 1.0f);
    [SerializeField, Description("Set this parameter to have a force down apply on the ball.")]
    [Range(0.0f, 10.0f)]
    private float m_ForceApplied;

    private WindZone m_WindZone;

    [Header("Debug Settings")]
    public Slider densitySlider;
    public Slider forceSlider;

    private void OnEnable()
    {
        m_MainCamera = Camera.main;
        m_BallRef = Resolver.GetOrResolveFirstByTag(m_BallRef, "Ball");
        m_WindRef = Resolver.GetOrResolveFirstByTag(m_WindRef, "Wind");

        // Registers the ball as a target of this object's velocity applier, whose velocity
        // FixedUpdate sets.
        m_SelfVelocityApplier.targets.Add(m_BallRef);

        m_WindZone = Resolver.GetOrResolveAt(m_WindZone, "WindZone");
        m_WindZone.windPulseFrequency = 0.2f;
        m_WindZone.windPulseMagnitude = 0.001f;
        m_WindZone.windTurbulence = 0.02f;
    }

    private void Update()
    {
        if (m_BallParticles != null)
        {
            // Keeps the particles 1 unit above the ball; playback speed is re-rolled every frame
            // between the vector's x and y.
            m_BallParticles.transform.position = new Vector3(m_BallRef.transform.position.x, m_BallRef.transform.position.y + 1, m_BallRef.transform.position.z);
            m_BallParticles.playbackSpeed = Random.Range(m_SpeedBallParticle.x, m_SpeedBallParticle.y);
        }

        transform.position = m_MainCamera.transform.position;

        if (m_WindZone != null)
        {
            m_WindZone.windMain = m_WindRef.velocity.magnitude;
            // With zero wind speed, forward falls back to world forward, since a zero vector has
            // no direction.
            m_WindZone.transform.forward = m_WindZone.windMain > 0.0f ? m_WindRef.velocity : Vector3.forward;
        }

        // Only yaw is copied, so the effect turns with the camera but stays level.
        transform.eulerAngles = new Vector3(0.0f, m_MainCamera.transform.eulerAngles.y, 0.0f);
    }

    private void FixedUpdate()
    {
        if (m_BallRef)
        {
            m_SelfVelocityApplier.velocity = Vector3.down * m_ForceApplied;
        }
    }

    private void LateUpdate()
    {
        for (int i = 0; i < m_SystemParticlesArray.Length; i++)
        {
            // Example: density 10000 and ratio 0.3 give an emission rate of 3000.
            m_SystemParticlesArray[i].m_SystemParticles.emissionRate = m_RainDensity * m_SystemParticlesArray[i].m_RatioDensity;
        }
    }

    public void ChangeDensity()
    {
        m_RainDensity = densitySlider.value;
    }

    public void ChangeForce()
    {
        m_ForceApplied = forceSlider.value;
    }

    [System.Serializable]
    private class ParticlesSystemSettings
    {
        public ParticleSystem m_SystemParticles;
        public float m_RatioDensity;
    }
}
