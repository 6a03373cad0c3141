/*
 * Turns a screen swipe into a shot on a Rigidbody target, then lets the rest of the same drag
 * steer it for a short time. Drag events from a DragDetector reach HandleonDrag, which forwards
 * them to m_DragHandler. That delegate acts as a small state machine: DummyDragHandler at first,
 * ImpulseDragHandler after StartListening, then ContinuousDragHandler or DummyDragHandler once a
 * fast enough swipe crosses the start rect. The launching swipe sets velocity and spin from curves
 * keyed by swipe angle and horizontal ball-to-goal distance, and fixes the screen axes that later
 * drags are measured against. Each later drag inside m_Duration adds velocity and spin from near
 * and far curve sets, blended by distance, in a frame that follows the ball's horizontal heading.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace LorriTra
{
    /// <summary>
    /// ExecuteInEditMode makes Awake, OnEnable, OnDisable and Update run in the editor too, so
    /// Update can copy the RectTransform bounds into m_StartRect while not playing, and a
    /// DragDetector must be found even then.
    /// </summary>
    [ExecuteInEditMode]
    public class Gesture2Shoot : MonoBehaviour
    {
        [Header("Initial Impulse Shoot")]
        [SerializeField]
        private float m_FirstImpulseContinuousFactor = 4.0f;

        [SerializeField]
        private float m_EditorImpulseVelocityFactor = 1.0f;

        /// <summary>
        /// X is the angle StartShootDetected derives from the swipe direction: 0 for a straight-up
        /// swipe, positive toward the right, up to 90 for a horizontal swipe. The output turns
        /// m_Forward about world up.
        /// </summary>
        [SerializeField]
        [Tooltip("[Initial Shoot Side Sensibility]\n(X) Screen angle with up (°)-> \n(Y) World azimuth angle (°)")]
        private CurveData m_Angle2Azimuth = CurveData.Default;

        /// <summary>
        /// The output is the angle in degrees by which the launch direction is tilted about the
        /// axis Cross(direction, m_Up).
        /// </summary>
        [SerializeField]
        [Tooltip("[Initial Shoot Inclination]\n(X) Distance (ball-goal) (m) -> \n(Y) Inclination angle (°)")]
        private CurveData m_Distance2Inclination = CurveData.Default;

        /// <summary>
        /// The curve value becomes the length of the velocity assigned at launch, which replaces
        /// whatever velocity the target had.
        /// </summary>
        [SerializeField]
        [Tooltip("[Initial Shoot Power]\n(X) Distance (ball-goal) (m) -> \n(Y) Acceleration (m/s2)")]
        private CurveData m_Distance2Velocity = CurveData.Default;

        /// <summary>
        /// Normalized before use, so only its direction matters; with the default forward and up, a
        /// positive inclination raises the shot.
        /// </summary>
        [SerializeField]
        private Vector3 m_Forward = Vector3.forward;

        [SerializeField]
        private Vector3 m_Up = Vector3.up;

        [SerializeField]
        [Description("Use the Distance 2Angular Velocity to setup the angular velocity.\nThen use the Local Angular Velocity Axis to define the axis of the rotation [(1, 0, 0) by default]")]
        [Tooltip("[Initial Shoot Angular Velocity]\n(X) Distance (ball-goal) (m) -> \n(Y) Angular Velocity (°/s)")]
        private CurveData m_Distance2AngularVelocity = CurveData.Default;

        /// <summary>
        /// Transformed by the target's own transform and then normalized, so its length has no
        /// effect; a zero axis gives no launch spin.
        /// </summary>
        [SerializeField]
        private Vector3 m_LocalAngularVelocityAxis = Vector3.right;

        /// <summary>
        /// m_Duration is the window, in seconds of Time.time summed between handled drags, during
        /// which drags after the launch still steer the ball.
        /// </summary>
        [Header("Continuous Shoot")]

        [SerializeField]
        private float m_Duration = 0.03f;

        /// <summary>
        /// Applied after the near/far blend and the multiplication by Clock.deltaTime.
        /// </summary>
        [SerializeField]
        private float m_ContinuousVelocityScale = 1.0f;

        [SerializeField]
        private float m_ContinuousAngularVelocityScale = 1.0f;

        [SerializeField]
        private float m_EditorContinuousVelocityFactor = 1.0f;

        [SerializeField]
        private float m_EditorContinuousAngularVelocityFactor = 1.0f;

        /// <summary>
        /// The near set is the Lerp start (interpolation 0). Each output axis is the sum of a curve
        /// of normalized X and a curve of normalized Y, each weighted by its own time falloff.
        /// </summary>
        [Header("Near")]

        [SerializeField]
        [Tooltip("[Shoot Side Air Control]\n(X) Normalized screen delta X (u) -> (Y) Acceleration on X axis (m/s2)")]
        private CurveData m_NearX2X = CurveData.Default;

        [SerializeField]
        [Tooltip("(X) Normalized screen delta X (u) -> \n(Y) Acceleration on Y axis (m/s2)")]
        private CurveData m_NearX2Y = CurveData.Default;

        [SerializeField]
        [Tooltip("(X) Normalized screen delta X (u) -> \n(Y) Acceleration on Z axis (m/s2)")]
        private CurveData m_NearX2Z = CurveData.Default;

        [SerializeField]
        [Tooltip("(X) Normalized screen delta Y (u) -> \n(Y) Acceleration on X axis (m/s2)")]
        private CurveData m_NearY2X = CurveData.Default;

        [SerializeField]
        [Tooltip("[Shoot Angle]\n(X) Normalized screen delta Y (u) -> \n(Y) Acceleration on Y axis (m/s2)")]
        private CurveData m_NearY2Y = CurveData.Default;

        [SerializeField]
        [Tooltip("[Shoot Power]\n(X) Normalized screen delta Y (u) -> \n(Y) Acceleration on Z axis (m/s2)")]
        private CurveData m_NearY2Z = CurveData.Default;

        /// <summary>
        /// The far set is the Lerp end (interpolation 1), built the same way as the near set.
        /// </summary>
        [Header("Far")]

        [SerializeField]
        [Tooltip("[Shoot Side Air Control]\n(X) Normalized screen delta X (u) -> (Y) Acceleration on X axis (m/s2)")]
        private CurveData m_FarX2X = CurveData.Default;

        [SerializeField]
        [Tooltip("(X) Normalized screen delta X (u) -> \n(Y) Acceleration on Y axis (m/s2)")]
        private CurveData m_FarX2Y = CurveData.Default;

        [SerializeField]
        [Tooltip("(X) Normalized screen delta X (u) -> \n(Y) Acceleration on Z axis (m/s2)")]
        private CurveData m_FarX2Z = CurveData.Default;

        [SerializeField]
        [Tooltip("(X) Normalized screen delta Y (u) -> \n(Y) Acceleration on X axis (m/s2)")]
        private CurveData m_FarY2X = CurveData.Default;

        [SerializeField]
        [Tooltip("[Shoot Angle]\n(X) Normalized screen delta Y (u) -> \n(Y) Acceleration on Y axis (m/s2)")]
        private CurveData m_FarY2Y = CurveData.Default;

        [SerializeField]
        [Tooltip("[Shoot Power]\n(X) Normalized screen delta Y (u) -> \n(Y) Acceleration on Z axis (m/s2)")]
        private CurveData m_FarY2Z = CurveData.Default;

        /// <summary>
        /// Vector3.Lerp clamps its factor to [0, 1], so interpolation values outside that range do
        /// not extrapolate past the near or far result. The falloff curves are keyed by
        /// m_ContinuousTimeDuration, which is 0 for the step run at launch.
        /// </summary>
        [Header("Interpolation")]

        [SerializeField]
        [Tooltip("[Continuous interpolation]\n(X) Distance (ball-goal) (m) -> \n(Y) Interpolate factor (0=near, 1=far)")]
        private CurveData ContinuousDistanceInterpolation = CurveData.Default;

        [SerializeField]
        [Tooltip("[Effect Weight Over Time]\n(X) Time since shoot (s) -> \n(Y) Effect multiplier (u)")]
        private CurveData m_TimeFalloffX2X = CurveData.Default;

        [SerializeField]
        [Tooltip("[Effect Weight Over Time]\n(X) Time since shoot (s) -> \n(Y) Effect multiplier (u)")]
        private CurveData m_TimeFalloffX2Y = CurveData.Default;

        [SerializeField]
        [Tooltip("[Effect Weight Over Time]\n(X) Time since shoot (s) -> \n(Y) Effect multiplier (u)")]
        private CurveData m_TimeFalloffX2Z = CurveData.Default;

        [SerializeField]
        [Tooltip("[Effect Weight Over Time]\n(X) Time since shoot (s) -> \n(Y) Effect multiplier (u)")]
        private CurveData m_TimeFalloffY2X = CurveData.Default;

        [SerializeField]
        [Tooltip("[Effect Weight Over Time]\n(X) Time since shoot (s) -> \n(Y) Effect multiplier (u)")]
        private CurveData m_TimeFalloffY2Y = CurveData.Default;

        [SerializeField]
        [Tooltip("[Effect Weight Over Time]\n(X) Time since shoot (s) -> \n(Y) Effect multiplier (u)")]
        private CurveData m_TimeFalloffY2Z = CurveData.Default;

        /// <summary>
        /// The angular sets mirror the linear ones exactly but feed the target's angularVelocity
        /// instead of its velocity.
        /// </summary>
        [Header("Continuous Angular Velocity")]

        [Header("Near")]

        [SerializeField]
        [Tooltip("(X) Normalized screen delta X (u) -> \n(Y)Angular Acceleration on X axis (m/s2)")]
        private CurveData m_AngularNearX2X = CurveData.Default;

        [SerializeField]
        [Tooltip("(X) [Shoot Side Effect]\nNormalized screen delta X (u) -> (Y) Angular Acceleration on Y axis (m/s2)")]
        private CurveData m_AngularNearX2Y = CurveData.Default;

        [SerializeField]
        [Tooltip("(X) Normalized screen delta X (u) -> \n(Y) Angular Acceleration on Z axis (m/s2)")]
        private CurveData m_AngularNearX2Z = CurveData.Default;

        [SerializeField]
        [Tooltip("(X) Normalized screen delta Y (u) -> \n(Y) Angular Acceleration on X axis (m/s2)")]
        private CurveData m_AngularNearY2X = CurveData.Default;

        [SerializeField]
        [Tooltip("[Shoot Angle]\n(X) Normalized screen delta Y (u) -> \n(Y) Angular Acceleration on Y axis (m/s2)")]
        private CurveData m_AngularNearY2Y = CurveData.Default;

        [SerializeField]
        [Tooltip("[Shoot Power]\n(X) Normalized screen delta Y (u) -> \n(Y) Angular Acceleration on Z axis (m/s2)")]
        private CurveData m_AngularNearY2Z = CurveData.Default;

        [Header("Far")]

        [SerializeField]
        [Tooltip("(X) Normalized screen delta X (u) -> \n(Y) Angular Acceleration on X axis (m/s2)")]
        private CurveData m_AngularFarX2X = CurveData.Default;

        [SerializeField]
        [Tooltip("(X) [Shoot Side Effect]\nNormalized screen delta X (u) -> (Y) Angular Acceleration on Y axis (m/s2)")]
        private CurveData m_AngularFarX2Y = CurveData.Default;

        [SerializeField]
        [Tooltip("(X) Normalized screen delta X (u) -> \n(Y) Angular Acceleration on Z axis (m/s2)")]
        private CurveData m_AngularFarX2Z = CurveData.Default;

        [SerializeField]
        [Tooltip("(X) Normalized screen delta Y (u) -> \n(Y) Angular Acceleration on X axis (m/s2)")]
        private CurveData m_AngularFarY2X = CurveData.Default;

        [SerializeField]
        [Tooltip("[Shoot Angle]\n(X) Normalized screen delta Y (u) -> \n(Y) Angular Acceleration on Y axis (m/s2)")]
        private CurveData m_AngularFarY2Y = CurveData.Default;

        [SerializeField]
        [Tooltip("[Shoot Power]\n(X) Normalized screen delta Y (u) -> \n(Y) Angular Acceleration on Z axis (m/s2)")]
        private CurveData m_AngularFarY2Z = CurveData.Default;

        [Header("Interpolation")]

        [SerializeField]
        [Tooltip("[Continuous interpolation]\n(X) Distance (ball-goal) (m) -> \n(Y) Interpolate factor (0=near, 1=far)")]
        private CurveData m_AngularContinuousDistanceInterpolation = CurveData.Default;

        [SerializeField]
        [Tooltip("[Effect Weight Over Time]\n(X) Time since shoot (s) -> \n(Y) Effect multiplier (u)")]
        private CurveData m_AngularTimeFalloffX2X = CurveData.Default;

        [SerializeField]
        [Tooltip("[Effect Weight Over Time]\n(X) Time since shoot (s) -> \n(Y) Effect multiplier (u)")]
        private CurveData m_AngularTimeFalloffX2Y = CurveData.Default;

        [SerializeField]
        [Tooltip("[Effect Weight Over Time]\n(X) Time since shoot (s) -> \n(Y) Effect multiplier (u)")]
        private CurveData m_AngularTimeFalloffX2Z = CurveData.Default;

        [SerializeField]
        [Tooltip("[Effect Weight Over Time]\n(X) Time since shoot (s) -> \n(Y) Effect multiplier (u)")]
        private CurveData m_AngularTimeFalloffY2X = CurveData.Default;

        [SerializeField]
        [Tooltip("[Effect Weight Over Time]\n(X) Time since shoot (s) -> \n(Y) Effect multiplier (u)")]
        private CurveData m_AngularTimeFalloffY2Y = CurveData.Default;

        [SerializeField]
        [Tooltip("[Effect Weight Over Time]\n(X) Time since shoot (s) -> \n(Y) Effect multiplier (u)")]
        private CurveData m_AngularTimeFalloffY2Z = CurveData.Default;

        /// <summary>
        /// In edit mode Update rebuilds this rect from the RectTransform every frame; in play mode
        /// the rect drives the RectTransform.
        /// </summary>
        [Header("Gesture Detection")]

        [SerializeField]
        [NotEditable]
        private Rect m_StartRect = new Rect(0, 0, 10, 10);

        /// <summary>
        /// Compared against sqrMagnitude, so the default 1000 requires a delta longer than about
        /// 31.6 units.
        /// </summary>
        [SerializeField]
        private float m_MinimumMagnitudeToShoot = 1000f;
        
        /// <summary>
        /// Read only when a shot fires, to pick the next handler; changing it mid-shot does not
        /// affect the handler already chosen.
        /// </summary>
        [SerializeField]
        private bool m_UseContinuous = true;

        [SerializeField]
        [NotEditable]
        private DragDetector m_DragDetector;

        /// <summary>
        /// goalCenter and target are dereferenced on every shot and every continuous step, so both
        /// must be set before StartListening leads to a shot.
        /// </summary>
        [Header("Dynamic Variables")]

        [SerializeField]
        [NotEditable]
        private Rigidbody m_Target;

        [SerializeField]
        [NotEditable]
        private Transform m_GoalCenter;

        [Header("Debug")]

        [SerializeField]
        bool m_DebugShow;

        [SerializeField]
        int m_DebugReferenceLineLength = 1;

        [SerializeField]
        int m_DebugReferenceLineDuration = 1000;

        /// <summary>
        /// GetWorldCorners fills exactly four entries; this buffer is reused on every editor
        /// Update.
        /// </summary>
        private Vector3[] m_RectPoints = new Vector3[4];
        
        /// <summary>
        /// Raised after the launch velocity and spin are set and after onImpulsePointProcessed, but
        /// before the launch's own continuous step.
        /// </summary>
        public UnityEvent onShoot;
        public DragDetector.DragDataEvent onContinuousPointProcessed;
        public DragDetector.DragDataEvent onImpulsePointProcessed;

        public float firstImpulseContinuousFactor { get { return m_FirstImpulseContinuousFactor; } set { m_FirstImpulseContinuousFactor = value; } }

        public Vector3 forward { get { return m_Forward; } set { m_Forward = value; } }

        public Vector3 up { get { return m_Up; } set { m_Up = value; } }

        public CurveData distance2AngularVelocity { get { return m_Distance2AngularVelocity; } set { m_Distance2AngularVelocity = value; } }

        public Vector3 localangularVelocityAxis { get { return m_LocalAngularVelocityAxis; } set { m_LocalAngularVelocityAxis = value; } }

        public Rect startRect { get { return m_StartRect; } set { m_StartRect = value; } }

        public Rigidbody target { get { return m_Target; } set { m_Target = value; } }

        public Transform goalCenter { get { return m_GoalCenter; } set { m_GoalCenter = value; } }

        public bool useContinuous { get { return m_UseContinuous; } set { m_UseContinuous = value; } }

        /// <summary>
        /// Current state of the gesture machine; HandleonDrag always calls whatever this holds.
        /// </summary>
        private Action<DragData> m_DragHandler = DummyDragHandler;
        /// <summary>
        /// Replaced at each shot by the swipe direction and its perpendicular to the right; later
        /// drags are projected onto these two axes.
        /// </summary>
        private Vector2 m_ScreenUpReference = Vector2.up;
        private Vector2 m_ScreenRightReference = Vector2.right;

        #region Continuous shoot variables
        /// <summary>
        /// Accumulated time since the shot, fed to every falloff curve; reset to 0 at each shot.
        /// </summary>
        private float m_ContinuousTimeDuration;
        private float m_ContinuousLastDragHandlerDate;
        #endregion

        /// <summary>
        /// Arms the component for one shot; after that shot the handler moves on and StartListening
        /// must be called again for another.
        /// </summary>
        public void StartListening()
        {
            m_DragHandler = ImpulseDragHandler;
        }

        /// <summary>
        /// Maps a screen delta already expressed in swipe-aligned axes to velocity and angular
        /// velocity changes in a local frame, where x is right, y is up and z is forward.
        /// PerformContinuousUpdate turns that frame into world axes.
        /// </summary>
        internal void GetVelocityForContinuousData(Vector2 screenDelta, float duration, float distance, out Vector3 velocity, out Vector3 angularVelocity)
        {
            // Divides by screen size so curves see fractions of the screen: for example, 54 px on
            // a 1080 px tall screen gives 0.05.
            var normalizedScreenDelta = Vector2.Scale(screenDelta, new Vector2(1f / Screen.width, 1f / Screen.height));

            var timeX2X = m_TimeFalloffX2X.Evaluate(duration);
            var timeX2Y = m_TimeFalloffX2Y.Evaluate(duration);
            var timeX2Z = m_TimeFalloffX2Z.Evaluate(duration);

            var timeY2X = m_TimeFalloffY2X.Evaluate(duration);
            var timeY2Y = m_TimeFalloffY2Y.Evaluate(duration);
            var timeY2Z = m_TimeFalloffY2Z.Evaluate(duration);

            // Example for the x component: NearX2X(nx)·timeX2X + NearY2X(ny)·timeY2X. Each screen
            // axis can push every world axis, each with its own weight over time.
            var closestAcceleration = new Vector3(
                                                    m_NearX2X.Evaluate(normalizedScreenDelta.x) * timeX2X +
                                                    m_NearY2X.Evaluate(normalizedScreenDelta.y) * timeY2X,
                                                    m_NearX2Y.Evaluate(normalizedScreenDelta.x) * timeX2Y +
                                                    m_NearY2Y.Evaluate(normalizedScreenDelta.y) * timeY2Y,
                                                    m_NearX2Z.Evaluate(normalizedScreenDelta.x) * timeX2Z +
                                                    m_NearY2Z.Evaluate(normalizedScreenDelta.y) * timeY2Z
                                                );

            var farthestAcceleration = new Vector3(
                m_FarX2X.Evaluate(normalizedScreenDelta.x) * timeX2X +
                m_FarY2X.Evaluate(normalizedScreenDelta.y) * timeY2X,
                m_FarX2Y.Evaluate(normalizedScreenDelta.x) * timeX2Y +
                m_FarY2Y.Evaluate(normalizedScreenDelta.y) * timeY2Y,
                m_FarX2Z.Evaluate(normalizedScreenDelta.x) * timeX2Z +
                m_FarY2Z.Evaluate(normalizedScreenDelta.y) * timeY2Z
            );

            var interpolationValue = ContinuousDistanceInterpolation.Evaluate(distance);

            // Multiplying by Clock.deltaTime turns the curve values, given as accelerations, into
            // a velocity change for one step.
            velocity = Vector3.Lerp(closestAcceleration, farthestAcceleration, interpolationValue) * Clock.deltaTime * m_ContinuousVelocityScale;

            // The angular part repeats the linear computation using its own curves and its own
            // distance blend.
            var angularTimeX2X = m_AngularTimeFalloffX2X.Evaluate(duration);
            var angularTimeX2Y = m_AngularTimeFalloffX2Y.Evaluate(duration);
            var angularTimeX2Z = m_AngularTimeFalloffX2Z.Evaluate(duration);

            var angularTimeY2X = m_AngularTimeFalloffY2X.Evaluate(duration);
            var angularTimeY2Y = m_AngularTimeFalloffY2Y.Evaluate(duration);
            var angularTimeY2Z = m_AngularTimeFalloffY2Z.Evaluate(duration);

            var closestAngularAcceleration = new Vector3(
                m_AngularNearX2X.Evaluate(normalizedScreenDelta.x) * angularTimeX2X + m_AngularNearY2X.Evaluate(normalizedScreenDelta.y) * angularTimeY2X,
                m_AngularNearX2Y.Evaluate(normalizedScreenDelta.x) * angularTimeX2Y + m_AngularNearY2Y.Evaluate(normalizedScreenDelta.y) * angularTimeY2Y,
                m_AngularNearX2Z.Evaluate(normalizedScreenDelta.x) * angularTimeX2Z + m_AngularNearY2Z.Evaluate(normalizedScreenDelta.y) * angularTimeY2Z
            );

            var farthestAngularAcceleration = new Vector3(
                m_AngularFarX2X.Evaluate(normalizedScreenDelta.x) * angularTimeX2X + m_AngularFarY2X.Evaluate(normalizedScreenDelta.y) * angularTimeY2X,
                m_AngularFarX2Y.Evaluate(normalizedScreenDelta.x) * angularTimeX2Y + m_AngularFarY2Y.Evaluate(normalizedScreenDelta.y) * angularTimeY2Y,
                m_AngularFarX2Z.Evaluate(normalizedScreenDelta.x) * angularTimeX2Z + m_AngularFarY2Z.Evaluate(normalizedScreenDelta.y) * angularTimeY2Z
            );

            var angularInterpolationValue = m_AngularContinuousDistanceInterpolation.Evaluate(distance);

            angularVelocity = Vector3.Lerp(closestAngularAcceleration, farthestAngularAcceleration, angularInterpolationValue) * Clock.deltaTime * m_ContinuousAngularVelocityScale;
        }

        /// <summary>
        /// Only drags whose segment from the previous to the current pointer position meets the
        /// start rect can start a shot.
        /// </summary>
        private void ImpulseDragHandler(DragData data)
        {
            if (IsDragCrossingStartRect(data))
                ShotImpulseDragHandler(data);
        }

        private void ShotImpulseDragHandler(DragData data)
        {
            // Comparing squared lengths avoids a square root; a slower swipe leaves the handler
            // armed for the next drag.
            if (data.deltaPosition.sqrMagnitude > m_MinimumMagnitudeToShoot)
            {
                // Must be set before StartShootDetected, because its final continuous step
                // projects the swipe with these axes. For a delta (30,40), up becomes (0.6,0.8)
                // and right becomes (0.8,-0.6), so the swipe projects to (0,50).
                m_ScreenUpReference = data.deltaPosition.normalized;
                // Cross(forward, (x,y,0)) is (-y,x,0); negating it gives (y,-x), so up (0,1)
                // yields right (1,0).
                m_ScreenRightReference = -Vector3.Cross(Vector3.forward, m_ScreenUpReference);
                m_ContinuousTimeDuration = 0;
                StartShootDetected(data);
                // Taken after the shot so the first continuous drag measures its elapsed time from
                // the launch.
                m_ContinuousLastDragHandlerDate = Time.time;
                m_DragHandler = m_UseContinuous ? (Action<DragData>) ContinuousDragHandler : DummyDragHandler;
            }
        }

        /// <summary>
        /// Each call adds the Time.time elapsed since the last handled drag. Several drags in one
        /// frame add 0, so they all still apply.
        /// </summary>
        private void ContinuousDragHandler(DragData data)
        {
            var deltaTime = Time.time - m_ContinuousLastDragHandlerDate;

            m_ContinuousTimeDuration += deltaTime;

            // With m_Duration at 0.03, drags at +0.016 s and +0.033 s give totals of 0.016, which
            // is applied, and 0.033, which stops steering. The drag that crosses the limit is not
            // applied.
            if (m_ContinuousTimeDuration >= m_Duration)
            {
                m_DragHandler = DummyDragHandler;
            }
            else
            {
                m_ContinuousLastDragHandlerDate = Time.time;
                PerformContinuousUpdate(data, 1);
                onContinuousPointProcessed.Invoke(data);
            }
        }

        /// <summary>
        /// Computes the launch velocity and spin, assigns them to the target and raises the events;
        /// ShotImpulseDragHandler runs it once per shot.
        /// </summary>
        private void StartShootDetected(DragData eventData)
        {
            var deltaPosition = eventData.deltaPosition;
            var orientation = deltaPosition.normalized;
            var goalPosition = goalCenter.position;
            // Zeroing y on both positions makes distance purely horizontal, so height does not
            // affect the curves.
            goalPosition.y = 0.0f;
            var targetPosition = target.transform.position;
            targetPosition.y = 0.0f;

            var distance = (goalPosition - targetPosition).magnitude;

            // Cross((0,1,0), (x,y,0)) is (0,0,-x), so angle = Rad2Deg·asin(x): (0.707,0.707) gives
            // 45. Upward and downward swipes with the same x give the same angle.
            var angleWithUp = Vector3.Cross(new Vector3(0.0f, 1.0f, 0.0f), orientation);
            var angle = -Mathf.Rad2Deg * Mathf.Asin(angleWithUp.z);

            var rotationToTarget = Quaternion.AngleAxis(m_Angle2Azimuth.Evaluate(angle), Vector3.up) * m_Forward.normalized;

            var inclinationAngle = m_Distance2Inclination.Evaluate(distance);

            // With the default forward (0,0,1) and up (0,1,0), the axis is (-1,0,0); rotating
            // forward about it by a positive angle tilts the shot upward.
            var axis = Vector3.Cross(rotationToTarget, m_Up);
            var shoot = Quaternion.AngleAxis(inclinationAngle, axis) * rotationToTarget * m_Distance2Velocity.Evaluate(distance);

            // Assigned rather than added, so any motion from before the shot is discarded.
            m_Target.velocity = shoot;

            m_Target.angularVelocity = m_Target.transform.TransformDirection(m_LocalAngularVelocityAxis).normalized * distance2AngularVelocity.Evaluate(distance);

            onImpulsePointProcessed.Invoke(eventData);
            onShoot.Invoke();
            // The launching swipe also feeds one continuous step, scaled by
            // m_FirstImpulseContinuousFactor, with the time since shoot already reset to zero
            // by the caller before this call.
            PerformContinuousUpdate(eventData, m_FirstImpulseContinuousFactor);
        }

        /// <summary>
        /// Adds one steering step to the target. Callers are StartShootDetected at launch and
        /// ContinuousDragHandler afterwards.
        /// </summary>
        private void PerformContinuousUpdate(DragData data, float factor)
        {
            var deltaPosition = data.deltaPosition;
            #region variant
            // Re-expresses the delta in the launch swipe's axes: x is sideways drift from the
            // original swipe direction, y is movement along it.
            deltaPosition = new Vector2(Vector2.Dot(deltaPosition, m_ScreenRightReference), Vector2.Dot(deltaPosition, m_ScreenUpReference));
            #endregion

            var goalPosition = goalCenter.position;
            goalPosition.y = 0.0f;
            var targetPosition = target.transform.position;
            targetPosition.y = 0.0f;
            // Recomputed on every step, so the near/far blend follows the ball as it travels.
            var distance = (goalPosition - targetPosition).magnitude;

            Vector3 shootShapeVelocity;
            Vector3 shootShapeAngularVelocity;
            GetVelocityForContinuousData(deltaPosition, m_ContinuousTimeDuration, distance, out shootShapeVelocity, out shootShapeAngularVelocity);

            // OrthoNormalize keeps up as (0,1,0) and removes the vertical part of the velocity
            // from forward. The Cross then fixes right's sign. Velocity (3,4,10) gives forward
            // (0.287,0,0.958) and right (0.958,0,-0.287).
            var rightReference = Vector3.right;
            var up = Vector3.up;
            var forward = m_Target.velocity;
            Vector3.OrthoNormalize(ref up, ref forward, ref rightReference);
            rightReference = Vector3.Cross(up, forward);

            // Local z pushes along the ball's horizontal heading, x to its right, y straight up;
            // the same frame is used for spin.
            var localVelocity = shootShapeVelocity.x * rightReference + shootShapeVelocity.y * up + shootShapeVelocity.z * forward;
            var localAngularVelocity = shootShapeAngularVelocity.x * rightReference + shootShapeAngularVelocity.y * up + shootShapeAngularVelocity.z * forward;

            // Added to the current motion, unlike the launch, which replaces it.
            m_Target.velocity += localVelocity;
            m_Target.angularVelocity += localAngularVelocity;
        }

        /// <summary>
        /// Single subscriber to the detector; switching m_DragHandler changes behaviour without
        /// re-subscribing.
        /// </summary>
        private void HandleonDrag(DragData eventData)
        {
            m_DragHandler(eventData);
        }

        /// <summary>
        /// Keeps a serialized detector if one is assigned, otherwise takes the first DragDetector
        /// found in the scene; OnEnable and OnDisable need one of them.
        /// </summary>
        private void Awake()
        {
            m_DragDetector = m_DragDetector != null ? m_DragDetector : FindObjectOfType<DragDetector>();
        }

        /// <summary>
        /// Subscribing here and unsubscribing in OnDisable keeps exactly one listener while the
        /// component is enabled.
        /// </summary>
        private void OnEnable()
        {
            m_DragDetector.onDrag.AddListener(HandleonDrag);
        }

        private void OnDisable()
        {
            m_DragDetector.onDrag.RemoveListener(HandleonDrag);
        }

        /// <summary>
        /// Both branches need a RectTransform on this object. In edit mode the rect is read from
        /// it; in play mode the rect is written back to it.
        /// </summary>
        private void Update()
        {
            if (Application.isPlaying == false)
            {
                GetComponent<RectTransform>().GetWorldCorners(m_RectPoints);
                // x and y must be set before xMax and yMax: setting x moves the rect and keeps its
                // width, while setting xMax changes the width. This order yields width = max -
                // min.
                m_StartRect.x = m_RectPoints.Min(v => v.x);
                m_StartRect.y = m_RectPoints.Min(v => v.y);
                m_StartRect.xMax = m_RectPoints.Max(v => v.x);
                m_StartRect.yMax = m_RectPoints.Max(v => v.y);
            }
            else
            {
                var gestureSpace = GetComponent<RectTransform>();
                // When the anchors span a parent the size of the screen, this places the rect at
                // startRect. On a 1920×1080 screen, a center of (960,200) with size 400×300 gives
                // anchoredPosition (0,-340) and sizeDelta (-1520,-780).
                gestureSpace.anchoredPosition = startRect.center + new Vector2(-Screen.width*.5f, -Screen.height*.5f);
                gestureSpace.sizeDelta = new Vector2(startRect.width - Screen.width, startRect.height - Screen.height);
            }
        }

        /// <summary>
        /// Active before StartListening, and after a shot once continuous steering is off or its
        /// window has run out.
        /// </summary>
        private static void DummyDragHandler(DragData data)
        {
            // used to kill any handler, do nothing
        }

        /// <summary>
        /// Passes the segment from the current pointer position back to the previous one (position
        /// minus delta), so fast swipes that jump over the rect between events are still tested.
        /// </summary>
        private bool IsDragCrossingStartRect(DragData dragData)
        {
            return m_StartRect.OverlappedByLine(dragData.position, dragData.position - dragData.deltaPosition);
        }
    }
}
