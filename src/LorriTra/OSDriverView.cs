/*
 * On each enable, resolves the serialized type name, builds an instance through its parameterless
 * constructor, and lets SetupDriver configure it. onDriverReady is raised with the driver only
 * when SetupDriver returns true.
 */
namespace LorriTra
{
	using System;
	using System.Reflection;
	using UnityEngine;

	public class OSDriverView : MonoBehaviour
	{
		#region Fields and Properties
		[Header("Driver")]
		[SerializeField]
		[TypeString(typeof(IOSDriver), true)]
		private string m_DriverType;
		#endregion

		#region View Events

		[Header("Events")]
		public TypedUnityEvents.OSDriverEvent onDriverReady = new TypedUnityEvents.OSDriverEvent();
		#endregion

		private void OnEnable()
		{
			// Case-insensitive lookup that returns null instead of throwing, so an unknown name
			// skips setup silently.
			Type driverType = Type.GetType(m_DriverType, false, true);
			if (driverType == null)
			{
				return;
			}

			ConstructorInfo construct = driverType.GetConstructor(new Type[0]);
			object instance = construct.Invoke(new object[0]);

			IOSDriver driver = (IOSDriver)instance;
			bool ready = SetupDriver(ref driver);

			if (ready)
			{
				this.onDriverReady.Invoke(driver);
			}
		}

		protected virtual bool SetupDriver(ref IOSDriver driver)
		{
			return true;
		}
	}
}
