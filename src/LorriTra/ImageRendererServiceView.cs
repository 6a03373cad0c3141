/*
 * Scene-side wrapper around ImageRendererService that forwards render requests to its Instance and
 * re-raises the service's C# event and typed events as UnityEvents that can be bound in the
 * inspector.
 */
namespace LorriTra
{
	using LorriTra.Context;
	using UnityEngine;
	using UnityEngine.Events;

	internal class ImageRendererServiceView : ViewBase<ImageRendererService>
	{
		#region Public serializable classes

		/// <summary>
		/// A concrete subclass is needed for a generic UnityEvent to serialize in the inspector.
		/// </summary>
		[System.Serializable]
		public class RenderURLCompleteEvent : UnityEvent<ImageRendererService.RenderURLCompleteArgs> { }

		#endregion

		#region Public events

		[Header("Events")]
		public RenderURLCompleteEvent onRenderURLComplete = new RenderURLCompleteEvent();

		#endregion

		#region Serialized field

		[SerializeField]
		private URLHandler[] m_URLHandlers = { };

		#endregion

		#region Events

		public TypedUnityEvents.ByteArrayEvent onImage = new TypedUnityEvents.ByteArrayEvent();
		public TypedUnityEvents.Texture2DEvent onTexture = new TypedUnityEvents.Texture2DEvent();

		#endregion

		#region Public methods

		public void RenderURLAsync(string url, int width, int height, float timeout)
		{
			Instance.RenderURLAsync(url, width, height, timeout);
		}

		#endregion

		#region ViewBase

		protected override void OnInjected()
		{
			base.OnInjected();

			// Each subscription made here has a matching removal in OnUninjected.
			Instance.RenderURLComplete += Instance_RenderURLAsyncComplete;

			Instance.onImage.AddListener(Instance_OnImage);
			Instance.onTexture.AddListener(Instance_OnTexture);

			// The service uses whatever handler array it was last given; OnUninjected leaves that
			// array in place.
			Instance.URLHandler = m_URLHandlers;
		}		 

		protected override void OnUninjected()
		{
			base.OnUninjected();

			Instance.RenderURLComplete -= Instance_RenderURLAsyncComplete;

			Instance.onImage.RemoveListener(Instance_OnImage);
			Instance.onTexture.RemoveListener(Instance_OnTexture);
		}

		#endregion

		#region Events handlers

		private void Instance_RenderURLAsyncComplete(object sender, ImageRendererService.RenderURLCompleteArgs e)
		{
			onRenderURLComplete.Invoke(e);
		}

		private void Instance_OnImage(byte[] image)
		{
			onImage.Invoke(image);
		}

		private void Instance_OnTexture(Texture2D texture)
		{
			onTexture.Invoke(texture);
		}

		#endregion
    }
}
