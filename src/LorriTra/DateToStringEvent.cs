/*
 * Formats a stored date as text in the device's locale and sends the text through onTrigger.
 * OnEnable resolves the OS service view that supplies the language and country codes. Trigger
 * builds a culture name from those codes and formats m_Date with m_Format, and SetAndTrigger
 * stores a date and formats it at once.
 */
#pragma warning disable 0649
using System;
using System.Globalization;
using UnityEngine;

namespace LorriTra
{
    public class DateToStringEvent : MonoBehaviour
    {
        [Header("Injections")]
        [SerializeField] private OSServiceView m_OSServiceView;

        [Header("Properties")]
        [SerializeField] private string m_Format = string.Empty;
        
        [Header("Events")]
        public TypedUnityEvents.StringEvent onTrigger = new TypedUnityEvents.StringEvent();

        [Header("API")]
        [SerializeField] private DateTime m_Date = DateTime.MinValue;

        public DateTime date { get { return m_Date; } set { m_Date = value; } }

        public void SetAndTrigger(DateTime date)
        {
            this.date = date;
            Trigger();
        }

        public void Trigger()
        {
            // Locale codes are cut to at most two characters; a culture that cannot be created
            // from them uses the fallback below.
            string languageCode = m_OSServiceView.Service.CurrentLocaleLanguageCode;
            languageCode = languageCode.Substring(0, Mathf.Min(2, languageCode.Length)).ToLower();
            string countryCode = m_OSServiceView.Service.CurrentLocaleCountryCode;
            countryCode = countryCode.Substring(0, Mathf.Min(2, countryCode.Length)).ToUpper();
            // For example, language "ENG" and country "us" become "en-US".
            var cultureName = languageCode + "-" + countryCode;

            try
            {
                var culture = CultureInfo.CreateSpecificCulture(cultureName);
                string value = m_Date.ToString(m_Format, culture);
                onTrigger.Invoke(value);
            }
            catch(Exception ex)
            {
                Logger.LogErrorFormat(this, "ER000", "Could not create culture " + ex.Message);
                // Only French keeps its language in the fallback: "fr" gives fr-FR and any other
                // code gives en-GB. The date is then formatted and sent the same way as in the try
                // block.
                cultureName = languageCode == "fr" ? "fr-FR" : "en-GB";
                var culture = CultureInfo.CreateSpecificCulture(cultureName);
                string value = m_Date.ToString(m_Format, culture);
                onTrigger.Invoke(value);
            }
        }

        // Monobehaviour
        void OnEnable()
        {
            // Each enable passes the current reference and an empty tag to Resolver and keeps the
            // result. Trigger reads the service through this field, so it expects the component to
            // have been enabled first.
            m_OSServiceView = Resolver.GetOrResolveFirstByTag<OSServiceView>(m_OSServiceView, string.Empty);
        }
    }
}
