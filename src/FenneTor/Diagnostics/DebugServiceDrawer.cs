/*
 * Relays Unity's GUI, gizmo and update callbacks, in edit mode as well as play mode, to the first
 * IDebugService resolved from the "Editor" context.
 */
using LorriTra.Diagnostics;
using LorriTra.Context;
using UnityEngine;


namespace FenneTor.Diagnostics
{
	[ExecuteInEditMode]
	public class DebugServiceDrawer : MonoBehaviour
	{
		private IDebugService m_Instance;

		private void OnGUI()
		{
			ResolveInstanceIfNecessary();
			if (m_Instance != null)
			{
				m_Instance.OnGUI();
			}
		}

		private void OnDrawGizmos()
		{
			ResolveInstanceIfNecessary();
			if (m_Instance != null)
			{
				m_Instance.OnDrawGizmos();
			}
		}

		private void Update()
		{
			ResolveInstanceIfNecessary();

			// Put this on last, so 3D scene stuff like 'CSG' can not interfere
			transform.SetParent(null);
			transform.SetAsLastSibling();

			if (m_Instance != null)
			{
				m_Instance.Update();
			}
		}

		/// <summary>
		/// Retries the lookup on every callback while nothing is cached, so a service registered
		/// later is still picked up.
		/// </summary>
		private void ResolveInstanceIfNecessary()
		{
			if (m_Instance == null)
			{
				IContext context = ContextService.GetContext("Editor");
				m_Instance = context.ResolveFirst<IDebugService>();
			}
		}
	}
}
