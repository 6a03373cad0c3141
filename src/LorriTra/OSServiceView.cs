/*
 * Unity-side view of an OSService that forwards the service's C# events to inspector-assignable
 * UnityEvents and reports device model and operating system from SystemInfo. Forwarding is
 * attached in OnInjected and removed in OnUninjected, so these UnityEvents fire only while
 * injected. RegisterDriver hands a driver to the service, and resuming from pause re-checks the
 * opened URL.
 */
namespace LorriTra
{
	using LorriTra.Context;
	using System;
	using UnityEngine;

	public class OSServiceView : ViewBase<OSService>
	{
		/// <summary>
		/// Concrete serializable subclasses let Unity show these generic UnityEvents in the
		/// inspector.
		/// </summary>
		[Serializable]
		public class LocaleCountryCodeEvent : UnityEngine.Events.UnityEvent<OSService.StringEventArgs> { };

		[Serializable]
		public class LocaleLanguageCodeEvent : UnityEngine.Events.UnityEvent<OSService.StringEventArgs> { };

		[Serializable]
		public class LocaleEvent : UnityEngine.Events.UnityEvent<OSService.StringEventArgs> { };

		[Serializable]
		public class OpenedURLEvent : UnityEngine.Events.UnityEvent<OSService.StringEventArgs> { };

		#region View Events
		public LocaleCountryCodeEvent onLocaleCountryCode = new LocaleCountryCodeEvent();
		public LocaleLanguageCodeEvent onLocaleLanguageCode = new LocaleLanguageCodeEvent();
		public LocaleEvent onLocale = new LocaleEvent();
		public OpenedURLEvent onOpenedURL = new OpenedURLEvent();
		public TypedUnityEvents.StringEvent onDeviceModel = new TypedUnityEvents.StringEvent();
		public TypedUnityEvents.StringEvent onOperationSystem = new TypedUnityEvents.StringEvent();
		#endregion

		public OSService Service
		{
			get
			{
				return this.Instance;
			}
		}

		/// <summary>
		/// The service is registered first, so locale and URL events raised during registration
		/// reach the forwarding handlers when they are attached; device model and OS are then
		/// reported again.
		/// </summary>
		public void RegisterDriver(IOSDriver driver)
		{
			this.Instance.RegisterDriver(driver);

			this.onDeviceModel.Invoke(SystemInfo.deviceModel);
			this.onOperationSystem.Invoke(SystemInfo.operatingSystem);
		}

		#region OSService Event Handlers
		private void Instance_LocaleCountryCode(object sender, OSService.StringEventArgs e)
		{
			this.onLocaleCountryCode.Invoke(e);
		}

		private void Instance_LocaleLanguageCode(object sender, OSService.StringEventArgs e)
		{
			this.onLocaleLanguageCode.Invoke(e);
		}

		private void Instance_Locale(object sender, OSService.StringEventArgs e)
		{
			this.onLocale.Invoke(e);
		}

		private void Instance_OpenedURL(object sender, OSService.StringEventArgs e)
		{
			this.onOpenedURL.Invoke(e);
		}

		#endregion

		#region ViewBase Interface
		protected override void OnInjected()
		{
			base.OnInjected();

			this.Instance.Locale += this.Instance_Locale;
			this.Instance.LocaleCountryCode += this.Instance_LocaleCountryCode;
			this.Instance.LocaleLanguageCode += this.Instance_LocaleLanguageCode;
			this.Instance.OpenedURL += this.Instance_OpenedURL;

			// Also reported here, so listeners receive them on injection even before any driver is
			// registered.
			this.onOperationSystem.Invoke(SystemInfo.operatingSystem);
			this.onDeviceModel.Invoke(SystemInfo.deviceModel);
		}

		protected override void OnUninjected()
		{
			base.OnUninjected();

			this.Instance.Locale -= this.Instance_Locale;
			this.Instance.LocaleCountryCode -= this.Instance_LocaleCountryCode;
			this.Instance.LocaleLanguageCode -= this.Instance_LocaleLanguageCode;
			this.Instance.OpenedURL -= this.Instance_OpenedURL;
		}
		#endregion

		/// <summary>
		/// Acts only on resume (pause false) and once a driver exists, since OSService reads
		/// OpenURL from the driver.
		/// </summary>
		private void OnApplicationPause(bool pause)
		{
			if (!pause && this.Instance.IsReady)
			{
				this.Instance.CheckOpenURLAndTriggerIfValid();
			}
		}

	}
}
