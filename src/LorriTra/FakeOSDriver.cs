/*
 * Implements IOSDriver with plain settable properties, so every value it reports is whatever a
 * caller last assigned.
 */
namespace LorriTra
{
	public class FakeOSDriver : IOSDriver
	{
        public bool IsAdvertistingIDAppRunPersistant { get; set; }

		public string AdvertisingId
		{
			get; set;
		}

        public string CurrentLocaleCountryCode
        {
            get; set;
        }

        public string CurrentLocaleLanguageCode
        {
            get; set;
        }

        /// <summary>
        /// Joins language and country with an underscore, e.g. "en" and "US" give "en_US"; a null
        /// part becomes empty, giving "_US".
        /// </summary>
        public string CurrentLocale
        {
            get
            {
                return this.CurrentLocaleLanguageCode + "_" + this.CurrentLocaleCountryCode;
            }
        }

		public string DeviceGeneration
		{
			get; set;
		}

		public string UniqueDeviceId
		{
			get; set;
		}

		public string OpenURL
		{
			get; set;
		}

		public string OSVersion
		{
			get; set;
		}

		public string OSType
		{
			get; set;
		}
	}
}
