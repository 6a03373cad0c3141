/*
 * Runs a scene change as a chain of operations behind a loading screen. SceneLoadingService builds
 * one operation per Configuration held by a SceneConfigurationWrapper and starts them in list
 * order. It folds each operation's progress into one value and moves to the next operation when
 * the current one raises onAfterActivation. After the last one it waits until the user is marked
 * ready, then removes the loading screen and raises AfterActivation. SceneLoadingServiceView
 * re-raises the service's C# events as UnityEvents, SceneLoadingView is the screen prefab that
 * receives progress and arguments, and SceneLoadingFlow separately asks a LevelLoaderService to
 * load one level and relays its events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace LorriTra
{
	/// <summary>
	/// Holds the serialized, ordered list of Configurations that SceneLoadingService turns into
	/// operations; the list order is the run order.
	/// </summary>
	public class SceneConfigurationWrapper : MonoBehaviour
	{
		public List<Configuration> Configurations { get { return m_Configurations; } }
		[SerializeField]
		List<Configuration> m_Configurations = new List<Configuration>();

		public void AddConfiguration( Configuration config )
		{
			m_Configurations.Add(config);
		}

		/// <summary>
		/// Returns the first Configuration with the given Type; when none matches it returns a
		/// fresh empty one that is not added to the list, so changes to it are not kept.
		/// </summary>
		public Configuration GetConfigurationByType(OperationType Type)
		{
			foreach (var configuration in m_Configurations) {
				if (configuration.Type == Type) return configuration;
			}

			var newConfig = new Configuration { Type = Type, LevelName = string.Empty, Compositions = new List<Composition>() };
			return newConfig;
		}

		public void EraseConfigurations()
		{
			m_Configurations.Clear();
		}
		public enum OperationType
		{
			Loading,
			Composition,
			Injection
		}

		/// <summary>
		/// LevelName is what a Loading operation passes to SceneManager.LoadSceneAsync.
		/// </summary>
		[Serializable]
		public class Configuration
		{
			public OperationType Type;
			public string LevelName = string.Empty;

			public List<Composition> Compositions = new List<Composition>();
		}

		[Serializable]
		public struct Composition
		{
			public string ParentPath;
			public GameObject Prefab;
		}
	}

	/// <summary>
	/// Completes at once: it raises start, full progress and after-activation inside
	/// StartOperation, so the service advances to the next operation before this call returns.
	/// </summary>
	class SceneInjectionOperation : SceneOperationBase
	{
		public override void StartOperation( SceneConfigurationWrapper.Configuration config )
		{
			onStart.Invoke();
			onProgress.Invoke(1);
			onAfterActivation.Invoke();
		}
	}

	/// <summary>
	/// Starts one level load through LevelLoaderService in Start and relays its before-activation
	/// as onComplete and its after-activation as onActivated.
	/// </summary>
	class SceneLoadingFlow : MonoBehaviour
	{
		[Header("Injections")]
		[SerializeField]
		LevelLoaderService m_LevelLoaderService;

		[SerializeField]
		string m_LevelName;
		bool m_IsUserReadyForScene;

		public UnityEvent onStart = new UnityEvent();
		public TypedUnityEvents.FloatEvent onProgress = new TypedUnityEvents.FloatEvent();
		public UnityEvent onComplete = new UnityEvent();
		public UnityEvent onActivated = new UnityEvent();

		public void SetUserReadyForScene()
		{
			this.m_IsUserReadyForScene = true;
		}

		void Start()
		{
			onStart.Invoke();

			m_LevelLoaderService.onAfterActivation.AddListener(LevelLoader_AfterActivation);
			m_LevelLoaderService.onBeforeActivation.AddListener(LevelLoader_BeforeActivation);

			// The lambda reads the field on each call rather than a copy of its current value, so
			// a later SetUserReadyForScene changes what the predicate returns.
			m_LevelLoaderService.LoadLevel(m_LevelName, () => m_IsUserReadyForScene);
		}

		/// <summary>
		/// OnEnable runs before Start, so the loader service is resolved before Start subscribes to
		/// it and calls LoadLevel.
		/// </summary>
		void OnEnable()
		{
			PerformInjections();
		}

		/// <summary>
		/// Resolves the service reference again after each level load.
		/// </summary>
		void OnLevelWasLoaded()
		{
			PerformInjections();
		}

		#region method

		void LevelLoader_AfterActivation()
		{
			onActivated.Invoke();
		}

		void LevelLoader_BeforeActivation()
		{
			onComplete.Invoke();
		}

		void LevelLoader_Progress()
		{
		}

		/// <summary>
		/// Replaces m_LevelLoaderService with what Resolver.GetOrResolveFirstByTag returns for the
		/// current value.
		/// </summary>
		void PerformInjections()
		{
			m_LevelLoaderService = Resolver.GetOrResolveFirstByTag<LevelLoaderService>(m_LevelLoaderService);
		}
		#endregion
	}

	/// <summary>
	/// Loads config.LevelName as a single scene, first waiting for an optional additive preload;
	/// preload progress fills 0 to 0.5 and the main load fills 0.5 to 1.
	/// </summary>
	class SceneLoadingOperation : SceneOperationBase
	{
		AsyncOperation m_PreLoadLevelAsync;

		[Header("Configuration")]
		[SerializeField]
		string m_PreLoadedLevel = string.Empty;

		public override void StartOperation( SceneConfigurationWrapper.Configuration config)
		{
			var go = GameObject.Find("SceneLoading");
			if (go == null)
				go = new GameObject("SceneLoading");

			GameObject.DontDestroyOnLoad(go);

			// The coroutine runs on UnitySchedulerServiceView.Service because this class is not a
			// MonoBehaviour and has no StartCoroutine of its own.
			UnitySchedulerServiceView.Service.StartCoroutine(PerformLoadLevel(config.LevelName));
		}

		void Start()
		{
			// An empty m_PreLoadedLevel means no preload, leaving m_PreLoadLevelAsync null.
			if (! string.IsNullOrEmpty(m_PreLoadedLevel))
			{
				m_PreLoadLevelAsync = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(m_PreLoadedLevel, UnityEngine.SceneManagement.LoadSceneMode.Additive);
			}
		}

		IEnumerator PerformLoadLevel( string levelName )
		{
			onStart.Invoke();
			// Skipped entirely when no preload was started; otherwise reports half of the preload
			// progress, so 0.6 becomes 0.3.
			while( m_PreLoadLevelAsync != null && ! m_PreLoadLevelAsync.isDone )
			{
				onProgress.Invoke(m_PreLoadLevelAsync.progress * 0.5f);
				Debug.Log(m_PreLoadLevelAsync.progress * .5f);
				yield return m_PreLoadLevelAsync;
			}

			onBeforeLoading.Invoke();
			AsyncOperation asyncOperation = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(levelName);
			// With allowSceneActivation false, Unity holds progress at 0.9 and does not activate
			// the scene, which lets onBeforeActivation fire before the switch.
			asyncOperation.allowSceneActivation = false;

			// ratio is 1/1.8, so the held 0.9 maps to 0.9/1.8 = 0.5 and 0.5 + 0.5 reaches 1;
			// midway, progress 0.45 reports 0.75.
			float ratio = 1 / 1.8F;
			do
			{
				onProgress.Invoke(0.5f + asyncOperation.progress * ratio);
				yield return new WaitForEndOfFrame();
			}
			while (asyncOperation.progress < 0.9f);

			// Once loading reaches 0.9, reports 1 and announces activation, then lets Unity
			// activate the scene and waits for the operation before onAfterActivation.
			onProgress.Invoke(1);
			onBeforeActivation.Invoke();
			asyncOperation.allowSceneActivation = true;
			yield return asyncOperation;

			onAfterActivation.Invoke();
		}
	}

	/// <summary>
	/// Forwards the prefab property and both calls to the linked SceneLoadingServiceView.
	/// </summary>
	public class SceneLoadingServiceProxy : ProxyBase<SceneLoadingServiceView>
	{
		public SceneLoadingView sceneLoadingScreenPrefab { get { return Link.sceneLoadingScreenPrefab; } set { Link.sceneLoadingScreenPrefab = value; } }

		public void LoadScene(string levelName)
		{
			Link.LoadScene(levelName);
		}

		public void UserIsReady()
		{
			Link.UserIsReady();
		}
	}

	/// <summary>
	/// Owns the run state of one load: the built operations, the index of the running one, and the
	/// finished and user-ready flags that together release the loading screen. Its public entry
	/// points schedule work on the injected Scheduler's next main-thread update instead of running
	/// it inline.
	/// </summary>
	public class SceneLoadingService
	{
		EventHandler m_Start;
		EventHandler m_BeforeLoading;
		EventHandler<ProgressArgs> m_Progress;
		EventHandler m_BeforeActivation;
		EventHandler m_AfterActivation;
		EventHandler m_Finished;

		/// <summary>
		/// Arguments handed to each new loading screen, matched by index to its onArgEvents.
		/// </summary>
		List<object> m_ViewArgs = new List<object>();
		List<SceneOperationBase> m_ListOperations = new List<SceneOperationBase>();

		/// <summary>
		/// A level queued by LoadSceneNowOrAfterCurrentLoading while a screen is up; only the
		/// latest one is kept.
		/// </summary>
		string m_LevelSceneToLoadAfterCurrent = string.Empty;
		/// <summary>
		/// A level requested before Scheduler was injected, later loaded by
		/// OnAllPropertiesInjected.
		/// </summary>
		string m_LoadSceneOnInject = string.Empty;

		IEnumerator m_WaitingCoroutine;

		int m_OperationIndex;
		float m_TotalProgress;

		bool m_UserIsReady;
		bool m_IsFinished;

		SceneLoadingView m_LoadingScreen;
		UnityEngine.UI.Button m_BackgroundButton;

		public string Message { get; set; }
		public SceneConfigurationWrapper SceneConfigurationWrapper { get; set; }
		public SceneLoadingView SceneLoadingScreenPrefab { get; set; }

		public Canvas LoadingScreenParent { get; set;}

		[Context.Inject]
		ISchedulerService Scheduler { get; set; }

		/// <summary>
		/// Replays a LoadScene that arrived before injection; the name is cleared first so the
		/// replay runs once.
		/// </summary>
		void OnAllPropertiesInjected()
		{
			if (! string.IsNullOrEmpty(m_LoadSceneOnInject))
			{
				var levelName = this.m_LoadSceneOnInject;
				this.m_LoadSceneOnInject = null;

				LoadScene(levelName);
			}
		}

		#region events

		/// <summary>
		/// Each event uses explicit add and remove on a private delegate, and its Trigger method
		/// raises it only when a handler is attached.
		/// </summary>
		public event EventHandler Start
		{
			add { m_Start += value; }
			remove { m_Start -= value; }
		}
		protected void TriggerStart(EventArgs arg)
		{
			if (m_Start != null)
				m_Start(this, arg);
		}

		public event EventHandler BeforeLoading
		{
			add { m_BeforeLoading += value; }
			remove { m_BeforeLoading -= value; }
		}
		protected void TriggerBeforeLoading(EventArgs arg)
		{
			if (m_BeforeLoading != null)
				m_BeforeLoading(this, arg);
		}

		public event EventHandler<ProgressArgs> Progress
		{
			add { m_Progress += value; }
			remove { m_Progress -= value; }
		}
		protected void TriggerProgress(ProgressArgs arg)
		{
			if (m_Progress != null)
				m_Progress(this, arg);
		}

		public event EventHandler BeforeActivation
		{
			add { m_BeforeActivation += value; }
			remove { m_BeforeActivation -= value; }
		}
		protected void TriggerBeforeActivation(EventArgs arg)
		{
			if (m_BeforeActivation != null)
				m_BeforeActivation(this, arg);
		}

		public event EventHandler AfterActivation
		{
			add { m_AfterActivation += value; }
			remove { m_AfterActivation -= value; }
		}
		protected void TriggerAfterActivation(EventArgs arg)
		{
			if (m_AfterActivation != null)
				m_AfterActivation(this, arg);
		}

		public event EventHandler Finished
		{
			add { m_Finished += value; }
			remove { m_Finished -= value; }
		}
		protected void TriggerFinished(EventArgs arg)
		{
			if (m_Finished != null)
				m_Finished(this, arg);
		}

		public class ProgressArgs : EventArgs
		{
			public ProgressArgs(float progress)
			{
				this.Progress = progress;
			}
			public float Progress { get; private set; }
		}
		#endregion

		public void AddArg(object value)
		{
			this.m_ViewArgs.Add(value);
		}

		public void ClearViewArgs()
		{
			this.m_ViewArgs.Clear();
		}

		public void ReplaceArgsWith(object value)
		{
			ClearViewArgs();
			this.m_ViewArgs.Add(value);
		}

		/// <summary>
		/// Ignored while a loading screen exists. m_LoadingScreen is never reset after teardown;
		/// the check relies on Unity's overloaded == reporting a destroyed object as null, so a new
		/// load is accepted once the delayed Destroy in DestroyLoadingScreen has run.
		/// </summary>
		public void LoadScene( string levelName )
		{
			if (m_LoadingScreen != null)
				return;

			// Without a Scheduler the name is stored and replayed after injection; a second early
			// call overwrites the first.
			if (Scheduler == null)
			{
				m_LoadSceneOnInject = levelName;
				return;
			}

			Action actionLoadScene = () =>
			{
				PerformLoadScene(levelName);
			};
			Scheduler.ScheduleOnceNextUpdateOnMainThread(actionLoadScene);
		}

		/// <summary>
		/// While a screen is up, stores the name and polls once per update through
		/// TryToLoadNextLevel. Repeated calls overwrite the name and start extra polling chains;
		/// the first chain to find the screen gone clears the name, so the others return.
		/// </summary>
		public void LoadSceneNowOrAfterCurrentLoading( string levelName )
		{
			if (m_LoadingScreen == null)
			{
				LoadScene(levelName);
			}
			else
			{
				m_LevelSceneToLoadAfterCurrent = levelName;
				Scheduler.ScheduleOnceNextUpdateOnMainThread(TryToLoadNextLevel);
			}
		}

		public void StartLoadingView()
		{
			Scheduler.ScheduleOnceNextUpdateOnMainThread(PerformStartLoadingView);
		}

		/// <summary>
		/// If all operations have already finished and the wait coroutine is running, finishes
		/// right away instead of waiting for the coroutine's next 0.1 second check.
		/// </summary>
		public void UserIsReady()
		{
			this.m_UserIsReady = true;
			if (this.m_IsFinished && this.m_WaitingCoroutine != null)
			{
				OnFinishedAndUserIsReady();
			}
		}

		public void Configuration( SceneConfigurationWrapper.Configuration config )
		{
			this.SceneConfigurationWrapper.AddConfiguration(config);
		}

		/// <summary>
		/// Clears the configurations and resets the operation list, the index and both flags so a
		/// new run starts from the first operation.
		/// </summary>
		public void EraseConfigurations()
		{
			this.SceneConfigurationWrapper.EraseConfigurations();

			m_OperationIndex = 0;
			m_ListOperations.Clear();
			m_IsFinished = false;
			m_UserIsReady = false;
		}

		#region operation
		void lastOperation_BeforeLoading()
		{
			TriggerBeforeLoading(new EventArgs());
		}

		void lastOperation_BeforeActivation()
		{
			TriggerBeforeActivation(new EventArgs());
		}

		void lastOperation_AfterActivation()
		{
		}

		/// <summary>
		/// Total is m_OperationIndex times 1/count plus the running operation's raw progress; with
		/// one Loading operation, index 0 and progress 0.75, the total is 0.75. The value goes to
		/// Progress handlers and to the loading screen's onProgress.
		/// </summary>
		void CalculateProgress(float progress)
		{
			var valuePerOperation = 1f / m_ListOperations.Count;

			m_TotalProgress = (m_OperationIndex * valuePerOperation) + (progress);

			TriggerProgress(new ProgressArgs(m_TotalProgress));

			if (m_LoadingScreen != null)
			{
				m_LoadingScreen.onProgress.Invoke(m_TotalProgress);
			}
		}

		/// <summary>
		/// Called from each operation's onAfterActivation. It detaches this service from the
		/// finished operation, advances the index, and either starts the next operation or, past
		/// the end, raises Finished and starts waiting for the user.
		/// </summary>
		void ActivateOperation()
		{
			if (m_OperationIndex < m_ListOperations.Count)
			{
				m_ListOperations[m_OperationIndex].onProgress.RemoveListener(CalculateProgress);
				m_ListOperations[m_OperationIndex].onAfterActivation.RemoveListener(ActivateOperation);

				m_OperationIndex++;
			}
			
			// Reached with the index equal to the count after the last operation; m_IsFinished is
			// set only after Finished handlers have run.
			if (m_OperationIndex >= m_ListOperations.Count)
			{
				TriggerFinished(new EventArgs());
				m_IsFinished = true;
				
				var service = UnitySchedulerServiceView.Service;

				// The coroutine is stored before it starts so UserIsReady and
				// OnFinishedAndUserIsReady can see and stop it.
				m_WaitingCoroutine = WaitTilUserIsReady();

				service.StartCoroutine(m_WaitingCoroutine);

				return;
			}

			var operation = m_ListOperations[m_OperationIndex];
			StartOperation(operation);
		}

		/// <summary>
		/// Polls the ready flag every 0.1 seconds; because PerformLoadScene marks the user ready up
		/// front, on that path the wait ends at its first check.
		/// </summary>
		IEnumerator WaitTilUserIsReady()
		{
			while (! m_UserIsReady)
			{
				yield return new WaitForSeconds(0.1f);
			}

			OnFinishedAndUserIsReady();
		}

		/// <summary>
		/// Reached from the coroutine or from UserIsReady; clearing m_WaitingCoroutine keeps
		/// UserIsReady from calling this a second time.
		/// </summary>
		void OnFinishedAndUserIsReady()
		{
			DestroyLoadingScreen();
			SendMessageToBus();

			TriggerAfterActivation(new EventArgs());

			if (m_WaitingCoroutine != null)
			{
				Scheduler.StopCoroutine(m_WaitingCoroutine);
				m_WaitingCoroutine = null;
			}
		}

		void OnLoadingScreenBackgroundButton()
		{
			UserIsReady();
		}

		/// <summary>
		/// Reschedules itself each update until the screen is gone, then clears the queued name and
		/// loads it.
		/// </summary>
		void TryToLoadNextLevel()
		{
			if (string.IsNullOrEmpty(m_LevelSceneToLoadAfterCurrent))
				return;

			if (m_LoadingScreen == null)
			{
				var levelToLoad = m_LevelSceneToLoadAfterCurrent;
				m_LevelSceneToLoadAfterCurrent = string.Empty;

				LoadScene(levelToLoad);
			}
			else
			{
				Scheduler.ScheduleOnceNextUpdateOnMainThread(TryToLoadNextLevel);
			}
		}

		/// <summary>
		/// Instantiates the prefab under LoadingScreenParent, keeping its world position, and
		/// raises its onStart before passing the view args.
		/// </summary>
		void InstantiateLoadingScreen()
		{
			m_LoadingScreen = GameObject.Instantiate<SceneLoadingView>(SceneLoadingScreenPrefab);
			m_LoadingScreen.transform.SetParent(LoadingScreenParent.transform, true);

			m_LoadingScreen.onStart.Invoke();

			if (m_ViewArgs != null)
			{
				m_LoadingScreen.SetAndTriggerArgs(m_ViewArgs);
			}

			// Scale is reset to 1 and both offsets to zero so the rect's edges sit on its anchors
			// inside the new parent.
			var rectTransform = m_LoadingScreen.GetComponent<RectTransform>();
			rectTransform = m_LoadingScreen.GetComponent<RectTransform>();
			rectTransform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			rectTransform.offsetMin = Vector2.zero;
			rectTransform.offsetMax = Vector2.zero;

			// The first Button found under the screen marks the user ready when clicked.
			m_BackgroundButton = m_LoadingScreen.GetComponentInChildren<UnityEngine.UI.Button>();
			if (m_BackgroundButton != null)
			{
				m_BackgroundButton.onClick.AddListener(OnLoadingScreenBackgroundButton);
			}
		}

		/// <summary>
		/// Raises the screen's onComplete, destroys it after one second and schedules SetIsNotReady
		/// for the same moment; the button listener is removed right away.
		/// </summary>
		void DestroyLoadingScreen()
		{

			if (m_LoadingScreen != null)
			{
				m_LoadingScreen.onComplete.Invoke();
				GameObject.Destroy(m_LoadingScreen.gameObject, 1);

				Scheduler.ScheduleInSecondsOnMainThread(SetIsNotReady, 1);
			}

			if (m_BackgroundButton != null)
			{
				m_BackgroundButton.onClick.RemoveListener(OnLoadingScreenBackgroundButton);
			}
		}

		/// <summary>
		/// Clears the ready flag one second after teardown so the next run waits for the user again
		/// unless it is marked ready.
		/// </summary>
		void SetIsNotReady()
		{
			if (this == null)
				return;

			m_UserIsReady = false;
		}

		/// <summary>
		/// Subscribes before starting, so an operation that finishes synchronously, such as
		/// SceneInjectionOperation, still advances the chain. The configuration is picked by
		/// m_OperationIndex, which lines up because InstantiateOperations adds one operation per
		/// configuration of the three known types, in the same order.
		/// </summary>
		void StartOperation( SceneOperationBase operation )
		{
			operation.onProgress.AddListener(CalculateProgress);
			operation.onAfterActivation.AddListener(ActivateOperation);

			operation.StartOperation( this.SceneConfigurationWrapper.Configurations[m_OperationIndex]);
		}

		void SendMessageToBus()
		{
			if (this.m_UserIsReady && m_IsFinished)
			{
			}
		}

		/// <summary>
		/// Maps each configuration's Type to a new operation of the matching class, appended in
		/// configuration order.
		/// </summary>
		void InstantiateOperations()
		{
			for ( int i = 0; i < this.SceneConfigurationWrapper.Configurations.Count; i++ )
			{
				var config = this.SceneConfigurationWrapper.Configurations[i];
				switch( config.Type )
				{ 
				case SceneConfigurationWrapper.OperationType.Loading:
					var loadOperation = new SceneLoadingOperation();
					m_ListOperations.Add(loadOperation);
					break;
				case SceneConfigurationWrapper.OperationType.Composition:
					var compositionOperation = new SceneCompositionOperation();
					m_ListOperations.Add(compositionOperation);
					break;
				case SceneConfigurationWrapper.OperationType.Injection:
					var injectionOperation = new SceneInjectionOperation();
					m_ListOperations.Add(injectionOperation);
					break;
				}
			}
		}

		void GenerateConfigurations()
		{
			GameplaySceneDefinition gameplayScene = null;
			gameplayScene = Resolver.GetOrResolveFirstByTag<GameplaySceneDefinition>(gameplayScene);
		}

		/// <summary>
		/// Replaces any configurations with a single Loading one for levelName, shows the screen
		/// and starts the operations, then marks the user ready so the screen goes away as soon as
		/// loading ends.
		/// </summary>
		void PerformLoadScene( string levelName )
		{
			EraseConfigurations();

			var config = new SceneConfigurationWrapper.Configuration { Type = SceneConfigurationWrapper.OperationType.Loading, LevelName = levelName };
			Configuration(config);

			PerformStartLoadingView();

			UserIsReady();
		}

		/// <summary>
		/// Raises Start, builds the operations, shows the screen, then starts the first operation.
		/// </summary>
		void PerformStartLoadingView()
		{
			TriggerStart(new EventArgs());

			InstantiateOperations();

			// The service's BeforeLoading and BeforeActivation follow the last operation only;
			// earlier operations' milestones are not relayed.
			var lastOperation = m_ListOperations[m_ListOperations.Count - 1];
			lastOperation.onBeforeLoading.AddListener(lastOperation_BeforeLoading);
			lastOperation.onBeforeActivation.AddListener(lastOperation_BeforeActivation);
			lastOperation.onAfterActivation.AddListener(lastOperation_AfterActivation);

			InstantiateLoadingScreen();

			if (m_ListOperations.Count > 0)
			{
				var operation = m_ListOperations[0];
				StartOperation(operation);
			}
		}
		#endregion
	}

	/// <summary>
	/// Unity-side wrapper around the injected SceneLoadingService: its methods forward to Instance,
	/// and while injected it re-raises each service event as the matching UnityEvent.
	/// </summary>
	public class SceneLoadingServiceView : Context.ViewBase<SceneLoadingService>
	{
		[Header("View")]
		[SerializeField]
		bool m_SetValues = false;

		[Header("Properties")]
		[SerializeField]
		string m_Message;
		[SerializeField]
		SceneConfigurationWrapper m_SceneConfigurationWrapper;
		[SerializeField]
		SceneLoadingView m_SceneLoadingScreenPrefab;

		[SerializeField]
		Canvas m_LoadingScreenParent;

		public UnityEvent onStart = new UnityEvent();
		public UnityEvent onBeforeLoading = new UnityEvent();
		public TypedUnityEvents.FloatEvent onProgress = new TypedUnityEvents.FloatEvent();
		public UnityEvent onBeforeActivation = new UnityEvent();
		public UnityEvent onAfterActivation = new UnityEvent();
		public UnityEvent onFinished = new UnityEvent();

		/// <summary>
		/// Updates the serialized field and, when a service is attached, the service as well.
		/// </summary>
		public SceneLoadingView sceneLoadingScreenPrefab { get { return m_SceneLoadingScreenPrefab; } set { m_SceneLoadingScreenPrefab = value; if (Instance != null ) Instance.SceneLoadingScreenPrefab = value; } }

		public void AddArg(object value)
		{
			Instance.AddArg(value);
		}
		public void ClearViewArgs()
		{
			Instance.ClearViewArgs();
		}
		public void ReplaceArgsWith(object value)
		{
			Instance.ReplaceArgsWith(value);
		}

		public void LoadScene( string levelName )
		{
			Instance.LoadScene(levelName);
		}

		public void LoadSceneNowOrAfterCurrentLoading( string levelName )
		{
			Instance.LoadSceneNowOrAfterCurrentLoading(levelName);
		}

		public void StartLoadingView()
		{
			Instance.StartLoadingView();
		}

		public void UserIsReady()
		{
			Instance.UserIsReady();
		}

		public void Configuration( SceneConfigurationWrapper.Configuration config )
		{
			Instance.Configuration(config);
		}
		public void EraseConfigurations()
		{
			Instance.EraseConfigurations();
		}

		protected override void OnInjected()
		{
			base.OnInjected();
			Instance.Start += Instance_Start;
			Instance.BeforeLoading += Instance_BeforeLoading;
			Instance.Progress += Instance_Progress;
			Instance.BeforeActivation += Instance_BeforeActivation;
			Instance.AfterActivation += Instance_AfterActivation;
			Instance.Finished += Instance_Finished;

			if (m_SetValues)
			{
				SetValues();
			}
		}

		void SetValues()
		{
			Instance.Message = m_Message;
			Instance.SceneConfigurationWrapper = m_SceneConfigurationWrapper;
			Instance.SceneLoadingScreenPrefab = m_SceneLoadingScreenPrefab;
			Instance.LoadingScreenParent = m_LoadingScreenParent;
		}

		/// <summary>
		/// Removes the same six handlers added in OnInjected.
		/// </summary>
		protected override void OnUninjected()
		{
			base.OnUninjected();
			Instance.Start -= Instance_Start;
			Instance.BeforeLoading -= Instance_BeforeLoading;
			Instance.Progress -= Instance_Progress;
			Instance.BeforeActivation -= Instance_BeforeActivation;
			Instance.AfterActivation -= Instance_AfterActivation;
			Instance.Finished -= Instance_Finished;
		}

		void Instance_Start(object sender, EventArgs e)
		{
			onStart.Invoke();
		}

		void Instance_BeforeLoading(object sender, EventArgs e)
		{
			onBeforeLoading.Invoke();
		}

		void Instance_Progress(object sender, SceneLoadingService.ProgressArgs e)
		{
			onProgress.Invoke(e.Progress);
		}

		void Instance_BeforeActivation(object sender, EventArgs e)
		{
			onBeforeActivation.Invoke();
		}

		void Instance_AfterActivation(object sender, EventArgs e)
		{
			onAfterActivation.Invoke();
		}

		void Instance_Finished(object sender, EventArgs e)
		{
			onFinished.Invoke();
		}
	}

	/// <summary>
	/// The loading screen prefab: the service drives its onStart, onProgress, onComplete and
	/// onArgEvents, and its UserIsReady lets UI on the screen release it.
	/// </summary>
	public class SceneLoadingView : MonoBehaviour
	{
		[SerializeField]
		SceneLoadingServiceView m_SceneLoadingServiceView;

		[Header("Events")]
		public UnityEvent onStart = new UnityEvent();
		public TypedUnityEvents.FloatEvent onProgress = new TypedUnityEvents.FloatEvent();
		public UnityEvent onComplete = new UnityEvent();
		public TypedUnityEvents.ObjectEvent[] onArgEvents = new TypedUnityEvents.ObjectEvent[0];

		public void UserIsReady()
		{
			m_SceneLoadingServiceView.UserIsReady();
		}

		/// <summary>
		/// Pairs args and events by index up to the shorter list; with three args and two events,
		/// events 0 and 1 get args 0 and 1 and the third arg is dropped.
		/// </summary>
		public void SetAndTriggerArgs( List<object> viewArgs )
		{
			for (int i = 0; viewArgs.Count > i && i < onArgEvents.Length; i++)
			{
				onArgEvents[i].Invoke(viewArgs[i]);
			}
		}

		void TrackProgress(float progress)
		{
			onProgress.Invoke(progress);
		}
	}

	/// <summary>
	/// Base for each step of a load. The service reads onProgress for progress and waits for
	/// onAfterActivation to move on, so a subclass that never raises onAfterActivation stops the
	/// chain.
	/// </summary>
	public abstract class SceneOperationBase
	{
		[Header("Events")]
		public UnityEvent onStart = new UnityEvent();
		public UnityEvent onBeforeLoading = new UnityEvent();
		public TypedUnityEvents.FloatEvent onProgress = new TypedUnityEvents.FloatEvent();
		public UnityEvent onBeforeActivation = new UnityEvent();
		public UnityEvent onAfterActivation = new UnityEvent();

		public abstract void StartOperation( SceneConfigurationWrapper.Configuration config);
	}
}
