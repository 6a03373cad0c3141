/*
 * Inspector-driven trigger for one URL render through ImageRendererServiceView, with an option to
 * save the resulting bytes to a file. Trigger attaches its handlers and then requests the render.
 * Each handler relays its result and then detaches itself after its first call.
 */
namespace LorriTra
{
	using System.IO;
	using UnityEngine;

	internal class RenderURLAsyncOperation : MonoBehaviour
	{
        #region Private Fields

        [SerializeField]
        private ImageRendererServiceView m_ImageRendererServiceView = null;

        [SerializeField]
		private int m_Width;
		[SerializeField]
		private int m_Height;
		[SerializeField]
		private string m_Url  = string.Empty;
		[SerializeField]
		private float m_Timeout = 1.0f;
		[SerializeField]
		private string m_FileName = string.Empty;

		#endregion

		#region Public properties

		public TypedUnityEvents.ByteArrayEvent onImage = new TypedUnityEvents.ByteArrayEvent();
        public TypedUnityEvents.StringEvent onPath = new TypedUnityEvents.StringEvent();
        public TypedUnityEvents.Texture2DEvent onTexture= new TypedUnityEvents.Texture2DEvent();

		#endregion

		#region Properties

		public string Url { get { return m_Url; } set { m_Url = value; } }
		public int Width { get { return m_Width; } set { m_Width = value; } }
		public int Height { get { return m_Height; } set { m_Height = value; } }
		public float Timeout { get { return m_Timeout; } set { m_Timeout = value; } }
		public string FileName { get { return this.m_FileName; } set { this.m_FileName = value; } }

		#endregion

		#region Public methods

		public void Trigger()
		{
            m_ImageRendererServiceView.onImage.AddListener(Service_OnImage);
            m_ImageRendererServiceView.onTexture.AddListener(Service_OnTexture);

            // A width or height of 0 leaves the snapshot's own size, and m_Timeout, 1 second by
            // default, bounds the whole request.
            m_ImageRendererServiceView.RenderURLAsync(m_Url, m_Width, m_Height, m_Timeout);
        }

		#endregion

		#region Events handlers

		private void Service_OnImage(byte[] image)
		{
			// Save the file first
			if (!string.IsNullOrEmpty(m_FileName))
			{
				// Any existing file of this name under persistentDataPath is deleted, while the
				// new bytes are written under temporaryCachePath, replacing any earlier file
				// there.
				string filePath = Path.Combine(UnityEngine.Application.persistentDataPath, m_FileName);

				if (File.Exists(filePath))
				{
					File.Delete(filePath);
				}

				string tempCachePath = Path.Combine(Application.temporaryCachePath, m_FileName);

				File.WriteAllBytes(tempCachePath, image);

                tempCachePath = "file://" + tempCachePath;

                onPath.Invoke(tempCachePath);
            }

			onImage.Invoke(image);

            m_ImageRendererServiceView.onImage.RemoveListener(Service_OnImage);
        }

		private void Service_OnTexture(Texture2D texture)
		{
			onTexture.Invoke(texture);

            m_ImageRendererServiceView.onTexture.RemoveListener(Service_OnTexture);
        }

		#endregion

		#region Monobehavior

		private void OnEnable()
		{
            // Passes the serialized reference to the resolver with no tag and keeps whatever it
            // returns.
            m_ImageRendererServiceView = Resolver.GetOrResolveFirstByTag<ImageRendererServiceView>(m_ImageRendererServiceView);
        }

		#endregion
    }
}
