/*
 * Base MonoBehaviour that owns one logic object, created together with the component, and drives
 * its lifecycle. Awake optionally injects the context and then calls SetProperties, Start calls
 * Initialize, and OnDestroy calls Dispose.
 */
using UnityEngine;
using UnityEngine.UI;
using LorriTra.Context;

namespace LorriTra
{
	public class LogicViewBase<TLogicType> : LogicViewBaseObject, IContextObjectInjection where TLogicType : ILogic, new()
	{
		[SerializeField]
		private bool m_AutoInject = false;

		private TLogicType m_Logic = new TLogicType();

		#region IContextObjectInjection implementation

		/// <summary>
		/// Hands the logic itself, not this component, to context injection.
		/// </summary>
		public object Instance
		{
			get { return Logic; }
		}

		#endregion

		public TLogicType Logic
		{
			get { return m_Logic; }
		}

		public override object LogicObject
		{
			get { return m_Logic; }
		}

		#region MonoBehaviour override

		private void Awake()
		{
			// Auto inject.
			if (m_AutoInject)
			{
				ContextService.Default.InjectInstance(m_Logic);
			}

			// Set properties.
			SetProperties();
		}

		private void Start()
		{
			m_Logic.Initialize();
		}

		private void OnDestroy()
		{
			m_Logic.Dispose();
		}

		#endregion

		/// <summary>
		/// Subclasses override this to copy serialized fields into Logic. It runs in Awake, after
		/// any injection and before Start calls Initialize.
		/// </summary>
		protected virtual void SetProperties()
		{
		}
	}

	/// <summary>
	/// Non-generic base so callers can reach the logic without knowing its type.
	/// </summary>
	public abstract class LogicViewBaseObject : MonoBehaviour
	{
		public abstract object LogicObject
		{
			get;
		}
	}
}
