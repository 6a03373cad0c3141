/*
 * Renders a camera into an offscreen texture sized to a target RectTransform and publishes the
 * result as JPG bytes, a Texture2D and a Sprite. CaptureImage takes the size and starts a
 * coroutine that renders at the end of the frame. Callers poll Complete, which is cleared on entry
 * and set only after every event has fired.
 */
namespace LorriTra
{
	using System.Collections;
	using UnityEngine;

	internal class CameraSnapshot : MonoBehaviour
	{
		#region Private fields

		[SerializeField]
		private Camera m_Camera = null;
		[SerializeField]
		private int m_Width = 0;
		[SerializeField]
		private int m_Height = 0;
		[SerializeField]
		private Texture2D m_Texture = null;
		[SerializeField]
		private GameObject m_Target;
		
		private byte[] m_Image = new byte[] { };
		private bool m_Complete = false;

		#endregion

		#region Public properties

		public TypedUnityEvents.ByteArrayEvent onImage = new TypedUnityEvents.ByteArrayEvent();
		public TypedUnityEvents.Texture2DEvent onTexture = new TypedUnityEvents.Texture2DEvent();
		public TypedUnityEvents.SpriteEvent onSprite = new TypedUnityEvents.SpriteEvent();

		public int Width
		{
			get { return m_Width; }
			set { m_Width = value; }
		}
		public int Height
		{
			get { return m_Height; }
			set { m_Height = value; }
		}
		public byte[] Image
		{
			get { return m_Image; }
		}
		public Texture2D Texture
		{
			get { return m_Texture; }
		}
		public bool Complete
		{
			get { return m_Complete; }
		}

		#endregion

		#region Public methods

		public void CaptureImage()
		{
			// With no camera the call counts as done at once, and Image and Texture keep their
			// earlier values.
			m_Complete = false;

			if (m_Camera == null)
			{
				m_Complete = true;
				return;
			}

			var rect = m_Target.GetComponent<RectTransform>().rect;

			// Rect sizes are truncated, so a target 512.7 wide gives 512; these values replace any
			// Width or Height set beforehand.
			m_Width = (int)rect.width;
			m_Height = (int)rect.height;

			StartCoroutine(CaptureImage_Coroutine());
		}
		
		#endregion

		#region Private methods

		private IEnumerator CaptureImage_Coroutine()
		{
			// Waiting for the end of the frame lets rendering finish before ReadPixels runs.
			yield return new WaitForEndOfFrame();

			// A zero size ends the coroutine without setting Complete, so pollers keep waiting
			// until their own timeout.
			if(m_Width == 0 || m_Height == 0)
			{
				yield break;
			}

			m_Texture = new Texture2D(m_Width, m_Height);

			Texture2D snapshot = new Texture2D(m_Width, m_Height);
			
			RenderTexture cameraRenderTexture = new RenderTexture(m_Width, m_Height, 0);

			var targetRect = m_Target.GetComponent<RectTransform>().rect;

			float previousOrthographicSize = m_Camera.orthographicSize;
			m_Camera.aspect = targetRect.width / targetRect.height;
			// Orthographic size is half the view height in world units; here it is the mean of the
			// rect sides, so 800 by 600 gives 700.
			m_Camera.orthographicSize = (targetRect.width + targetRect.height) / 2f;

			m_Camera.targetTexture = cameraRenderTexture;

			m_Camera.Render();

			RenderTexture.active = m_Camera.targetTexture;

			Rect picRect = new Rect(0f, 0f, m_Width, m_Height);

			// ReadPixels copies from the active render texture, which is why the camera's target
			// was made active first.
			snapshot.ReadPixels(picRect, 0, 0);
			snapshot.Apply();
			
			RenderTexture.active = null; // Added to avoid errors
			m_Camera.targetTexture = null;
			m_Camera.ResetAspect();
			m_Camera.orthographicSize = previousOrthographicSize;

			Object.Destroy(cameraRenderTexture);

			m_Image = snapshot.EncodeToJPG();
			m_Texture = snapshot;

			onImage.Invoke(m_Image);
			onTexture.Invoke(snapshot);
			onSprite.Invoke(Sprite.Create(snapshot, new Rect(0.0f, 0.0f, snapshot.width, snapshot.height), new Vector2(0.5f, 0.5f)));

			m_Complete = true;

			yield break;
		}

		#endregion
	}
}
