/*
 * Inspector-configured subclass of OSDriverView that fills the driver constructed by OSDriverView
 * with serialized values each time the component is enabled. It casts that driver to FakeOSDriver,
 * so the serialized driver type must name FakeOSDriver or a subclass, or the cast throws
 * InvalidCastException.
 */
namespace LorriTra
{
	using UnityEngine;
	using LorriTra.Context;

	public class FakeOSDriverView : OSDriverView
	{
        [Header("Properties")]
        [SerializeField]
        private bool m_IsAdvertistingIDAppRunPersistant = false;

        [SerializeField]
        private string m_LanguageCode;

		[SerializeField]
		private string m_CountryCode;

		[SerializeField]
		private string m_DeviceGeneration;

		[SerializeField]
		private string m_OpenURL;

		[SerializeField]
		private string m_AdvertisingId = string.Empty;

		/// <summary>
		/// When true, UniqueDeviceId comes from Unity's SystemInfo.deviceUniqueIdentifier and
		/// m_UniqueDeviceId is ignored.
		/// </summary>
		[SerializeField]
		private bool m_UseUnityUniqueDeviceId = true;

		[SerializeField]
		private string m_UniqueDeviceId;

		[SerializeField]
		private string m_OSType;

		[SerializeField]
		private string m_OSVersion;

		/// <summary>
		/// Returns true once all values are copied, so OSDriverView raises onDriverReady after each
		/// enable.
		/// </summary>
		protected override bool SetupDriver(ref IOSDriver driver)
		{
			// prepare a 'local' mock driver instead of the default
			FakeOSDriver mock = (FakeOSDriver)driver;
            mock.IsAdvertistingIDAppRunPersistant = m_IsAdvertistingIDAppRunPersistant;
			mock.AdvertisingId = m_AdvertisingId;
			mock.CurrentLocaleCountryCode = m_CountryCode;
			mock.CurrentLocaleLanguageCode = m_LanguageCode;
			mock.DeviceGeneration = m_DeviceGeneration;
            mock.OpenURL = m_OpenURL;
			mock.UniqueDeviceId = this.m_UseUnityUniqueDeviceId ? UnityEngine.SystemInfo.deviceUniqueIdentifier : this.m_UniqueDeviceId;
			mock.OSType = this.m_OSType;
			mock.OSVersion = this.m_OSVersion;

			return true;
		}
	}
}
