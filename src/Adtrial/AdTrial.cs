/*
 * Wraps a native Android ad SDK, reached through Unity's AndroidJavaClass bridge, as an
 * incentivized video. The first instance becomes a scene-persistent singleton in Awake, and Start
 * initializes the SDK and reports the outcome through OnReady. Show checks for an ad and requests
 * it through the SDK. The result comes back as a code string in OnAdClosed, which raises both the
 * static events and the inherited UnityEvents.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Adtrial
{
	public class AdTrial : LorriTra.IncentivizedVideo
	{
		/// <summary>
		/// Result codes are compared as strings in OnAdClosed, and any other value only logs an
		/// error.
		/// </summary>
		private const string RESULT_CODE_NO_AD = "9";
		private const string RESULT_CODE_AD_NO_REWARD = "11";
		private const string RESULT_CODE_AD_REWARDED = "10";

		public delegate void AdTrialReadyCallbackDelegate(bool success);

		public delegate void AdTrialCallbackDelegate();

		/// <summary>
		/// These static events are raised alongside the instance UnityEvents, and the null checks
		/// keep a raise with no subscribers from throwing.
		/// </summary>
		public static event AdTrialReadyCallbackDelegate OnReady;

		public static event AdTrialCallbackDelegate OnNoAdAvailable;

		public static event AdTrialCallbackDelegate OnAdNoReward;

		public static event AdTrialCallbackDelegate OnAdRewarded;

		/// <summary>
		/// Set by the first Awake; later instances destroy their GameObject and leave it unchanged.
		/// </summary>
		private static AdTrial _instance;

		public static AdTrial Instance
		{
			get { return _instance; }
		}

		public bool Available
		{
			get { return _isEnabled; }
		}

		/// <summary>
		/// Stays false until Init returns true, so Available is false when Init is skipped or
		/// fails.
		/// </summary>
		private bool _isEnabled;
		public Settings settings;
		private bool missingKeyError = false;

		public override UnityEvent onResultComplete { get; } = new UnityEvent();
		public override UnityEvent onResultIncomplete { get; } = new UnityEvent();
		public override UnityEvent onShowFailed { get; } = new UnityEvent();
		public override UnityEvent onDiscarded { get; } = new UnityEvent();

		public override bool IsAvailable()
		{
			// Available is checked first, so the native checkAd call runs only after a successful
			// Init.
			return Available && CheckAd();
		}

		// With no ad to request now the failure is reported at once; otherwise OnAdClosed reports the result.
		public override void Show()
		{
			if (!IsAvailable() || !AdRequest())
			{
				onShowFailed.Invoke();
			}
		}

		public override void Discard()
		{
			onDiscarded.Invoke();
		}

		private void Awake()
		{
			if (_instance != null)
			{
				Debug.LogWarning(
					"You are trying to add two instances of AdTrial. Do not add more AdTrial prefab instance.");
				Destroy(gameObject);
				return;
			}

			_instance = this;
			DontDestroyOnLoad(gameObject);
			// Settings must be assigned before Awake; with an empty APP_ID, Start returns early,
			// so Init never runs and OnReady is never raised.
			missingKeyError = settings.APP_ID == string.Empty;
		}

		private void Start()
		{
			if (missingKeyError)
			{
				return;
			}

			var success = Init();

			if (OnReady != null)
			{
				OnReady(success);
			}
		}

		private bool Init()
		{
			// Each native handle in these using blocks is disposed on exit, but the SDK object
			// from getInstance is not.
			using (var actClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			using (var activity = actClass.GetStatic<AndroidJavaObject>("currentActivity"))
			using (var jc = new AndroidJavaClass("com.adtrial.sdk.AdTrial"))
			using (var ustl = new AndroidJavaObject("com.adtrial.sdk.AdTrialUnityListener"))
			{
				var sdk = jc.CallStatic<AndroidJavaObject>("getInstance");
				var result = sdk.Call<bool>("init", activity, ustl, settings.APP_ID);
				_isEnabled = result;
				return result;
			}
		}

		public bool AdRequest()
		{
			if (!CheckAd())
			{
				return false;
			}

			using (var actClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			using (var activity = actClass.GetStatic<AndroidJavaObject>("currentActivity"))
			using (var jc = new AndroidJavaClass("com.adtrial.sdk.AdTrial"))
			{
				var sdk = jc.CallStatic<AndroidJavaObject>("getInstance");
				// Its boolean result decides whether Show reports onShowFailed at once.
				var result = sdk.Call<bool>("requestAd", null);
				return result;
			}
		}

		public bool CheckAd()
		{
			using (var actClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			using (var activity = actClass.GetStatic<AndroidJavaObject>("currentActivity"))
			using (var jc = new AndroidJavaClass("com.adtrial.sdk.AdTrial"))
			{
				var sdk = jc.CallStatic<AndroidJavaObject>("getInstance");
				var result = sdk.Call<bool>("checkAd");
				return result;
			}
		}

		private void OnAdClosed(string resultCode)
		{
			// Static events fire before the matching UnityEvent, so RESULT_CODE_AD_REWARDED raises
			// OnAdRewarded, then onResultComplete.
			switch (resultCode)
			{
				case RESULT_CODE_NO_AD:
					if (OnNoAdAvailable != null)
					{
						OnNoAdAvailable();
					}
					onShowFailed.Invoke();

					break;

				case RESULT_CODE_AD_NO_REWARD:
					if (OnAdNoReward != null)
					{
						OnAdNoReward();
					}
					onResultIncomplete.Invoke();

					break;

				case RESULT_CODE_AD_REWARDED:
					if (OnAdRewarded != null)
					{
						OnAdRewarded();
					}
					onResultComplete.Invoke();

					break;

				default:
					Debug.LogError("OnAdClosed : Unknown result code");
					break;
			}
		}
	}
}
