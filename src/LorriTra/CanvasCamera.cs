/*
 * Each time the component is enabled, resolves a camera by the tag chosen in the inspector and
 * assigns it as the world camera of the configured Canvas.
 */
namespace LorriTra
{
	using UnityEngine;

	public class CanvasCamera : MonoBehaviour
	{
        #region Inject Fields

        [SerializeField]
        private Canvas m_Canvas = null;
        
        #endregion

        #region Injections

        [Header("Injections")]
		[SerializeField]
		[TagField]
		private string m_CanvasCameraTag = string.Empty;

		#endregion
		
		#region Private fields

		[SerializeField]
		private Camera m_CanvasCamera;

		#endregion

		#region Properties

		public Camera canvasCamera { get { return m_CanvasCamera; } set { m_CanvasCamera = null; } }

		#endregion

		#region Private methods

		private void OnEnable()
		{           
            // The result replaces the serialized field and is pushed to the canvas on every
            // enable.
            m_CanvasCamera = Resolver.GetOrResolveFirstByTag<Camera>(m_CanvasCamera, m_CanvasCameraTag);
			m_Canvas.worldCamera = m_CanvasCamera;
		}

		#endregion
	}
}
