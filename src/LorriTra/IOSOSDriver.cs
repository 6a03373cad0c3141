/*
 * Reports device facts on iOS: the advertising identifier, the locale, the device generation, the
 * OS version and a launch URL. Some values come from UnityEngine.iOS.Device and the rest from
 * native functions imported through "__Internal". No property caches, so each read goes back to
 * Unity or to native code.
 */
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.iOS;

namespace LorriTra
{
	public class IOSOSDriver : IOSDriver
	{
		public bool IsAdvertistingIDAppRunPersistant
		{
			get
			{
                return _IsAdvertistingIDAppRunPersistant();
			}
		}

		public string AdvertisingId
		{
			get
			{
				return Device.advertisingIdentifier;
			}
		}

		public string CurrentLocaleCountryCode
		{
			get
			{
                return _GetCurrentLocaleCountryCode();
			}
		}

		public string CurrentLocaleLanguageCode
		{
			get
			{
                return _GetCurrentLocaleLanguageCode();
			}
		}

		public string CurrentLocale
		{
			get
			{
                // Joins the two native results, e.g. language "en" and country "US" give "en_US";
                // both native functions run again on every read.
                return CurrentLocaleLanguageCode + "_" + CurrentLocaleCountryCode;
			}
		}

		public string DeviceGeneration
		{
			get
			{
                return Device.generation.ToString();
			}
		}

		public string UniqueDeviceId
		{
			get
			{
                // Returns the advertising identifier, so this value matches AdvertisingId.
                return AdvertisingId;
			}
		}

		public string OpenURL
		{
			get
			{
				return _GetOpenURL();
			}
		}

		public string OSType
		{
			get
			{
				return "IOS";
			}
		}

		public string OSVersion
		{
			get
			{
                return Device.systemVersion;
			}
		}

		#region External calls
		/// <summary>
		/// "__Internal" binds to symbols linked into the iOS player binary, so these calls resolve
		/// only in an iOS build.
		/// </summary>
		[DllImport("__Internal")]
		static private extern bool _IsAdvertistingIDAppRunPersistant();

		[DllImport("__Internal")]
		static private extern string _GetCurrentLocaleCountryCode();

		[DllImport("__Internal")]
		static private extern string _GetCurrentLocaleLanguageCode();

		[DllImport("__Internal")]
		static private extern string _GetOpenURL();
        #endregion
	}
}
