/*
 * Builds a square screen-space rectangle around a ball as seen by the main camera. Its size comes
 * from the largest half-extent of the ball's renderer, projected along the camera's up axis.
 */
using UnityEngine;

namespace LorriTra
{
	public class ScreenRectForBallProcessor
	{
		float m_BallMeshMaxSize;
		Camera m_Camera;
		Transform m_BallTransform;
		Transform m_CameraTransform;

		public ScreenRectForBallProcessor(Rigidbody ball, global::ShootCamera shootCamera)
		{
			//Compute the ball mesh max size
			var meshBounds = ball.GetComponentInChildren<MeshRenderer>().bounds;

			// Extents are half sizes, so a ball 0.04 wide gives 0.02, which serves as a radius.
			m_BallMeshMaxSize = Mathf.Max(meshBounds.extents.x,meshBounds.extents.y,meshBounds.extents.z);

			//Cache all transforms
			m_Camera = Camera.main;
			m_BallTransform = ball.transform;
			m_CameraTransform = m_Camera.transform;
		}

		public Rect Calc()
		{
			//Nul case
			if(m_BallTransform == null || m_Camera == null || m_CameraTransform == null)
			{
				return Rect.MinMaxRect(0.0f,0.0f,0.0f,0.0f);
			}

			//Conversion toward screen space
			Vector3 ballScreenPos = m_Camera.WorldToScreenPoint ( m_BallTransform.position );
			// Measures one radius in screen pixels: projects the point one radius above the ball
			// along camera up, subtracts the ball's screen point and keeps the y difference.
			float screenRadius = (m_Camera.WorldToScreenPoint ( m_BallTransform.position + m_CameraTransform.up * m_BallMeshMaxSize ) - ballScreenPos).y;

			//Processed area
			return new Rect(ballScreenPos.x - screenRadius, ballScreenPos.y - screenRadius, 2.0f * screenRadius, 2.0f * screenRadius);
		}
	}
}
