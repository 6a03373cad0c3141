/*
 * Reports device, locale and OS details on Android, mostly by calling static Java methods on one
 * native API class through Unity's JNI bridge, while some values are fixed constants or empty
 * strings.
 */
using UnityEngine;
using LorriTra;

namespace LorriTra
{
    public class AndroidOSDriver : IOSDriver
    {
        /// <summary>
        /// Created once when the class is first used and shared by every property below, but each
        /// property read makes a fresh call into Java with nothing cached.
        /// </summary>
        private static AndroidJavaClass NativeAPIClass = new AndroidJavaClass("com.dorrobex.NativeAPI");
       
        public bool IsAdvertistingIDAppRunPersistant { get { return true; } }
        public string AdvertisingId { get { return string.Empty; } }

        public string CurrentLocaleCountryCode { get { return NativeAPIClass.CallStatic<string>("GetLocalCountry");} }
        public string CurrentLocaleLanguageCode { get { return NativeAPIClass.CallStatic<string>("GetLocalLanguage"); } }
        /// <summary>
        /// Joins the two calls above, so language "en" and country "US" give "en_US".
        /// </summary>
        public string CurrentLocale { get { return CurrentLocaleLanguageCode + "_" + CurrentLocaleCountryCode; } }
        public string DeviceGeneration { get { return string.Empty; } }
        //PlayerPrefs can be deleted on App reinstalls so we use an unique id that persist when scrolling apps 
        public string UniqueDeviceId { get { return SystemInfo.deviceUniqueIdentifier; } }
        public string OpenURL { get { return NativeAPIClass.CallStatic<string>("GetOpenURL"); } }
        public string OSType { get { return "ANDROID"; } }
        // Version from device : 4.0.3 / 4.4.0 etc ... 
        public string OSVersion { get { return NativeAPIClass.CallStatic<string>("GetVersionRelease"); } }

    }

}
