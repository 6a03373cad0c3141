/*
 * Forwards the main camera's post-render callback to the first IDebugService in the "Editor"
 * context. EnsureInstance attaches one shared copy to the main camera, reusing an existing
 * component, and does nothing without a main camera.
 */
using LorriTra.Context;
using UnityEngine;


namespace LorriTra.Diagnostics
{
	public class DebugServiceCameraDrawer : MonoBehaviour
	{
		internal static DebugServiceCameraDrawer s_Instance = null;

		private IDebugService m_ServiceInstance;

		private void OnPostRender()
		{
			ResolveServiceInstanceIfNecessary();
			if (m_ServiceInstance != null)
			{
				m_ServiceInstance.OnPostRender();
			}
		}

		/// <summary>
		/// While the stored component still exists, later calls return at once even if Camera.main
		/// has changed.
		/// </summary>
		public static void EnsureInstance()
		{
			if (s_Instance == null && Camera.main != null)
			{
				s_Instance = Camera.main.GetComponent<DebugServiceCameraDrawer>();
				if (s_Instance == null)
				{
					s_Instance = Camera.main.gameObject.AddComponent<DebugServiceCameraDrawer>();
				}
			}
		}

		private void ResolveServiceInstanceIfNecessary()
		{
			if (m_ServiceInstance == null)
			{
				IContext context = ContextService.GetContext("Editor");
				m_ServiceInstance = context.ResolveFirst<IDebugService>();
			}
		}
	}
}
