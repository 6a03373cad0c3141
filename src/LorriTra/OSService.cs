/*
 * Wraps one registered IOSDriver, exposing its values as read-only properties and broadcasting the
 * locale values and opened URL on named message-bus channels and as C# events. Broadcasting runs
 * in RegisterDriver when MessageBus is already set; otherwise OnAllPropertiesInjected schedules it
 * for the next main-thread update. Until a driver is registered, IsReady is false and the
 * driver-backed properties throw NullReferenceException.
 */
namespace LorriTra
{
	using System;
	using LorriTra.Context;
	using LorriTra.MessageBus;

	public class OSService
	{
		/// <summary>
		/// Event payload holding one string, fixed at construction.
		/// </summary>
		public class StringEventArgs : EventArgs
		{
			public StringEventArgs(string value)
			{
				this.Value = value;
			}

			public string Value { get; private set; }
		}

		private EventHandler<StringEventArgs> m_LocaleCountryCode;
		public event EventHandler<StringEventArgs> LocaleCountryCode
		{
			add
			{
				this.m_LocaleCountryCode += value;
			}
			remove
			{
				this.m_LocaleCountryCode -= value;
			}
		}

		/// <summary>
		/// Invokes handlers only when any are attached; the other Trigger methods use the same null
		/// check.
		/// </summary>
		protected void TriggerLocaleCountryCode(StringEventArgs arg)
		{
			if (this.m_LocaleCountryCode != null)
			{
				this.m_LocaleCountryCode(this, arg);
			}
		}

		private EventHandler<StringEventArgs> m_LocaleLanguageCode;
		public event EventHandler<StringEventArgs> LocaleLanguageCode
		{
			add
			{
				this.m_LocaleLanguageCode += value;
			}
			remove
			{
				this.m_LocaleLanguageCode -= value;
			}
		}

		protected void TriggerLocaleLanguageCode(StringEventArgs arg)
		{
			if (this.m_LocaleLanguageCode != null)
			{
				this.m_LocaleLanguageCode(this, arg);
			}
		}

		private EventHandler<StringEventArgs> m_Locale;
		public event EventHandler<StringEventArgs> Locale
		{
			add
			{
				this.m_Locale += value;
			}
			remove
			{
				this.m_Locale -= value;
			}
		}

		protected void TriggerLocale(StringEventArgs arg)
		{
			if (this.m_Locale != null)
			{
				this.m_Locale(this, arg);
			}
		}

		private EventHandler<StringEventArgs> m_OpenedURL;
		public event EventHandler<StringEventArgs> OpenedURL
		{
			add
			{
				this.m_OpenedURL += value;
			}
			remove
			{
				this.m_OpenedURL -= value;
			}
		}

		protected void TriggerOpenedURL(StringEventArgs arg)
		{
			if (this.m_OpenedURL != null)
			{
				this.m_OpenedURL(this, arg);
			}
		}

		#region IMessageBusService
		[Inject]
		public IMessageBusService MessageBus
		{
			get; set;
		}
		#endregion

		#region IOSDriver
		public bool IsAdvertistingIDAppRunPersistant
		{
			get
			{
				return this.m_Driver.IsAdvertistingIDAppRunPersistant;
			}
		}

        public string CurrentLocaleCountryCode
		{
			get
			{
				return this.m_Driver.CurrentLocaleCountryCode;
			}
		}

		public string CurrentLocaleLanguageCode
		{
			get
			{
                return this.m_Driver.CurrentLocaleLanguageCode;
			}
		}

        /// <summary>
        /// Joined here rather than read from the driver's CurrentLocale; e.g. "de" and "AT" give
        /// "de_AT".
        /// </summary>
        public string CurrentLocale
        {
            get
            {
                return this.CurrentLocaleLanguageCode + "_" + this.CurrentLocaleCountryCode;
            }
        }

		public string OSType
		{
			get
			{
				return this.m_Driver.OSType;
			}
		}

		public string OSVersion
		{
			get
			{
				return this.m_Driver.OSVersion;
			}
		}

		public string DeviceGeneration
		{
			get
			{
				return this.m_Driver.DeviceGeneration;
			}
		}

		public string OpenURL
		{
			get
			{
				return this.m_Driver.OpenURL;
			}
		}

		public string AdvertisingId
		{
			get
			{
				return this.m_Driver.AdvertisingId;
			}
		}

		public string UniqueDeviceId
		{
			get
			{
				return this.m_Driver.UniqueDeviceId;
			}
		}

		/// <summary>
		/// Channel names used with GetTypedChannel&lt;string&gt;; each carries the matching string
		/// value.
		/// </summary>
		public const string Channel_LocalCountryCode = "OSService.LocalCountryCode";
		public const string Channel_LocalLanguageCode = "OSService.LocalLanguageCode";
		public const string Channel_Locale = "OSService.Locale";
		public const string Channel_OpenURL = "OSService.OpenURL";

		/// <summary>
		/// Null until RegisterDriver runs; every driver-backed property reads through it.
		/// </summary>
		private IOSDriver m_Driver;

		[Inject]
		private ISchedulerService Scheduler
		{
			get; set;
		}

		/// <summary>
		/// If a driver arrived before injection finished, its values are published on the next
		/// main-thread update rather than immediately; with no driver, RegisterDriver publishes
		/// later.
		/// </summary>
		private void OnAllPropertiesInjected()
		{
			if (m_Driver != null)
			{
				Scheduler.ScheduleOnceNextUpdateOnMainThread(this.TriggerDriverProperties);
			}
		}

		public bool IsReady
		{
			get
			{
				return (this.m_Driver != null);
			}
		}

		/// <summary>
		/// Replaces any previous driver; publishes at once only when MessageBus is already
		/// injected, since publishing needs the bus.
		/// </summary>
		public void RegisterDriver(IOSDriver driver)
		{
			m_Driver = driver;

			if (MessageBus != null)
			{
				this.TriggerDriverProperties();
			}
		}

		/// <summary>
		/// Skips null or empty URLs, unlike TriggerDriverProperties, which publishes OpenURL
		/// regardless. MessageBus must be set.
		/// </summary>
		public void CheckOpenURLAndTriggerIfValid()
		{
			if (!String.IsNullOrEmpty(this.OpenURL))
			{
				this.MessageBus.GetTypedChannel<string>(Channel_OpenURL).Publish(this.OpenURL);
				this.TriggerOpenedURL(new StringEventArgs(OpenURL));
			}
		}

		/// <summary>
		/// Fixed order: country, language, locale, then URL, each sent to its bus channel before
		/// its event. Country and language are read once so channel and event get the same value.
		/// </summary>
		private void TriggerDriverProperties()
		{
            var countryCode = m_Driver.CurrentLocaleCountryCode;
            var languageCode = m_Driver.CurrentLocaleLanguageCode;
            var currentLocale = this.CurrentLocale;

			this.MessageBus.GetTypedChannel<string>(Channel_LocalCountryCode).Publish(countryCode);
            this.TriggerLocaleCountryCode(new StringEventArgs(countryCode));

			this.MessageBus.GetTypedChannel<string>(Channel_LocalLanguageCode).Publish(languageCode);
            this.TriggerLocaleLanguageCode(new StringEventArgs(languageCode));

			this.MessageBus.GetTypedChannel<string>(Channel_Locale).Publish(currentLocale);
            this.TriggerLocale(new StringEventArgs(currentLocale));

			this.MessageBus.GetTypedChannel<string>(Channel_OpenURL).Publish(OpenURL);
            this.TriggerOpenedURL(new StringEventArgs(OpenURL));
		}
		#endregion
	}
}
