/*
 * Renders a URL to an image by asking URLHandlers for a view and photographing it with that view's
 * CameraSnapshot. RenderURLAsync defers the work to the scheduler's next main-thread update.
 * ProcessRenderURL passes the URL to every handler and starts a coroutine that waits for a view,
 * sizes and triggers the capture, then raises onImage, onTexture and RenderURLComplete. One
 * timeout, measured from the coroutine's start, covers both waits.
 */
namespace LorriTra
{
	using LorriTra.Context;
	using LorriTra.Routing.Unity;
	using System;
	using System.Collections;
	using UnityEngine;

	internal class ImageRendererService
	{
		#region Inject Fields

		[Inject]
		private ISchedulerService Scheduler { get; set; }

		#endregion

		#region Public properties

		public TypedUnityEvents.ByteArrayEvent onImage = new TypedUnityEvents.ByteArrayEvent();
		public TypedUnityEvents.Texture2DEvent onTexture = new TypedUnityEvents.Texture2DEvent();

		public URLHandler[] URLHandler
		{
			get { return m_URLHandlers; }
			set { m_URLHandlers = value; }
		}

		#endregion

		#region Events args classes

		public class RenderURLCompleteArgs : EventArgs
		{
			/// <summary>
			/// An empty Error in the completion args means success; this value marks a timeout.
			/// </summary>
			public const string ErrorTimeout = "ERR_TIMEOUT";
			public RenderURLCompleteArgs(string url, int width, int height, float timeout, string error)
			{
				Url = url;
				Width = width;
				Height = height;
				Timeout = timeout;
				Error = error;
			}

			#region Public properties

			public string Url { get; private set; }
			public int Width { get; private set; }
			public int Height { get; private set; }
			public float Timeout { get; private set; }
			public string Error { get; private set; }

			#endregion
		}

		#endregion

		#region Private properties

		private URLHandler[] m_URLHandlers = { };

		private EventHandler<RenderURLCompleteArgs> m_RenderURLComplete;

		#endregion

		#region Events

		public event EventHandler<RenderURLCompleteArgs> RenderURLComplete
		{
			add { this.m_RenderURLComplete += value; }
			remove { this.m_RenderURLComplete -= value; }
		}

		#endregion

		#region Events invokers

		protected void TriggerRenderURLComplete(RenderURLCompleteArgs args)
		{
			// The delegate is null when nobody has subscribed.
			if(this.m_RenderURLComplete != null)
			{
				this.m_RenderURLComplete(this, args);
			}
		}

		#endregion

		#region Public methods

		public void RenderURLAsync(string url, int width, int height, float timeout)
		{
			Action action = () => { ProcessRenderURL(url, width, height, timeout); };

			Scheduler.ScheduleOnceNextUpdateOnMainThread(action);
		}

		#endregion

		#region Private methods

		private void ProcessRenderURL(string url, int width, int height, float timeout)
		{
			foreach (URLHandler handler in this.m_URLHandlers)
			{
				handler.OnURL(url);
			}

			Scheduler.StartCoroutine(ProcessRenderURLCoroutine(url, width, height, timeout));
		}

		private IEnumerator ProcessRenderURLCoroutine(string url, int width, int height, float timeout)
		{
			// Time.time is scaled game time, so the timeout follows Time.timeScale.
			float startTime = Time.time;

			// Wait for at least one frame so the URLHandler can set or not a Html2ViewInstance 
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();

			URL2View html2View = null;

			while (html2View == null)
			{
				// The first handler in array order with a non-null ViewInstance wins.
				foreach (URLHandler handler in this.m_URLHandlers)
				{
					if(handler.ViewInstance != null)
					{
						html2View = handler.ViewInstance;

						break;
					}
				}

				// A timeout of 1 started at Time.time 10 fails on the first frame after 11;
				// subscribers get the error args, but onImage and onTexture don't fire.
				if(Time.time - startTime > timeout)
				{
					TriggerRenderURLComplete(new RenderURLCompleteArgs(url, width, height, timeout, RenderURLCompleteArgs.ErrorTimeout));
					yield break;
				}

				yield return new WaitForEndOfFrame();
			}

			if(html2View == null)
			{
				yield break;
			}

			CameraSnapshot cameraSnapshot = html2View.gameObject.GetComponent<CameraSnapshot>();

			// A zero width or height keeps the snapshot's own value.
			if(width != 0)
				cameraSnapshot.Width = width;

			if(height != 0)
				cameraSnapshot.Height = height;

			// Wait for at least one frame so the views can resize
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();

			cameraSnapshot.CaptureImage();

			// Wait for screen capture
			while (!cameraSnapshot.Complete)
			{
				if (Time.time - startTime > timeout)
				{
					TriggerRenderURLComplete(new RenderURLCompleteArgs(url, width, height, timeout, RenderURLCompleteArgs.ErrorTimeout));
					yield break;
				}

				yield return new WaitForEndOfFrame();
			}

			// The image and texture events fire before RenderURLComplete, so completion listeners
			// run after the results have been delivered.
			onImage.Invoke(cameraSnapshot.Image);
			onTexture.Invoke(cameraSnapshot.Texture);

			TriggerRenderURLComplete(new RenderURLCompleteArgs(url, width, height, timeout, string.Empty));

			yield break;
		}

		#endregion
	}
}
