/*
 * Holds two Obsolete-marked components. LevelLoaderService enforces a single instance and may
 * start an additive preload at Start. LoadLevel then runs a coroutine that raises onStart and
 * waits for the preload, reporting progress 0 to 0.5. It raises onBeforeLoading and loads the
 * target level with activation held back, reporting 0.5 to 1. Once the caller's guard returns true
 * it raises onBeforeActivation, activates, and raises onAfterActivation. LevelLoaderServiceProxy
 * obtains a service through its SourceProxy and re-raises the service's five events as its own.
 */
using UnityEngine;
using UnityEngine.Events;
using System;
using System.Collections;

namespace LorriTra
{

	[Obsolete]
	public class LevelLoaderServiceProxy : MonoBehaviour
	{
		LevelLoaderService m_Proxied;

		[Header( "Source" )]
		[SerializeField]
		SourceProxy m_Source = new SourceProxy();

		[Header( "Events" )]
		public UnityEvent onStart = new UnityEvent();
		public UnityEvent onBeforeLoading = new UnityEvent();
		public TypedUnityEvents.FloatEvent onProgress = new TypedUnityEvents.FloatEvent();
		public UnityEvent onBeforeActivation = new UnityEvent();
		public UnityEvent onAfterActivation = new UnityEvent();

		/// <summary>
		/// m_Proxied is set only in OnLinked, so calls made before the link arrives dereference
		/// null.
		/// </summary>
		public void LoadLevel( String levelName, Func<Boolean> activationGuard )
		{
			m_Proxied.LoadLevel( levelName, activationGuard );
		}

		void OnEnable()
		{
			m_Source.GetLink<LevelLoaderService>( OnLinked );
		}
		void OnDisable()
		{
			// The link may never have arrived, leaving m_Proxied null here.
			if( m_Proxied != null )
			{
				m_Proxied.onAfterActivation.RemoveListener( Proxied_OnAfterActivation );
				m_Proxied.onBeforeActivation.RemoveListener( Proxied_OnBeforeActivation );
				m_Proxied.onBeforeLoading.RemoveListener( Proxied_OnBeforeLoading );
				m_Proxied.onProgress.RemoveListener( Proxied_OnProgress );
				m_Proxied.onStart.RemoveListener( Proxied_OnStart );
			}
		}

		private void Proxied_OnAfterActivation()
		{
			onAfterActivation.Invoke();
		}

		private void Proxied_OnBeforeActivation()
		{
			onBeforeActivation.Invoke();
		}

		private void Proxied_OnBeforeLoading()
		{
			onBeforeLoading.Invoke();
		}

		private void Proxied_OnProgress( Single progress )
		{
			onProgress.Invoke( progress );
		}

		private void Proxied_OnStart()
		{
			onStart.Invoke();
		}

		/// <summary>
		/// Listeners are added on each link. Pairing with OnDisable's removals keeps one
		/// subscription per enable cycle.
		/// </summary>
		private void OnLinked( LevelLoaderService link )
		{
			m_Proxied = link;
			m_Proxied.onAfterActivation.AddListener( Proxied_OnAfterActivation );
			m_Proxied.onBeforeActivation.AddListener( Proxied_OnBeforeActivation );
			m_Proxied.onBeforeLoading.AddListener( Proxied_OnBeforeLoading );
			m_Proxied.onProgress.AddListener( Proxied_OnProgress );
			m_Proxied.onStart.AddListener( Proxied_OnStart );
		}
	}

	[Obsolete]
	public class LevelLoaderService : MonoBehaviour
	{
		AsyncOperation m_PreLoadLevelAsync;

		[Header( "Configuration" )]
		[SerializeField]
		String m_PreLoadedLevel = String.Empty;

		[Header( "Events" )]
		public UnityEvent onStart = new UnityEvent();
		public UnityEvent onBeforeLoading = new UnityEvent();
		public TypedUnityEvents.FloatEvent onProgress = new TypedUnityEvents.FloatEvent();
		public UnityEvent onBeforeActivation = new UnityEvent();
		public UnityEvent onAfterActivation = new UnityEvent();

		public void LoadLevel( String levelName, Func<Boolean> activationGuard )
		{
			StartCoroutine( PerformLoadLevel( levelName, activationGuard ) );
		}

		void Awake()
		{
			if( SingletonUtilities.EnforceSingleInstance( this ) )
			{

			}
		}
		void Start()
		{
			// Start runs after Awake; the preload started here is later counted as the first half
			// of LoadLevel's progress.
			if( !String.IsNullOrEmpty( m_PreLoadedLevel ) )
			{
				m_PreLoadLevelAsync = Application.LoadLevelAdditiveAsync( m_PreLoadedLevel );
			}
		}

		IEnumerator PerformLoadLevel( String levelName, Func<Boolean> activationGuard )
		{
			onStart.Invoke();

			while( m_PreLoadLevelAsync != null && !m_PreLoadLevelAsync.isDone )
			{
				// Preload progress is scaled into the first half: 0.6 reports 0.3.
				onProgress.Invoke( m_PreLoadLevelAsync.progress * 0.5f );
				// Yielding the AsyncOperation resumes only when it is done, so this body usually
				// runs once.
				yield return m_PreLoadLevelAsync;
			}

			onBeforeLoading.Invoke();

			AsyncOperation loadLevelAsync = Application.LoadLevelAsync( levelName );
			// With activation disabled, Unity stops progress at 0.9. Ratio 0.5/0.9 maps 0 to 0.9
			// onto 0.5 to 1.0: progress 0.45 reports 0.75.
			loadLevelAsync.allowSceneActivation = false;
			Single ratio = 0.5f / 0.9f;
			do
			{
				onProgress.Invoke( 0.5f + loadLevelAsync.progress * ratio );
				yield return new WaitForEndOfFrame();
			}
			while( loadLevelAsync.progress < 0.9f );
			onProgress.Invoke( 1.0f );

			// The guard is polled once per frame and must not be null.
			while( !activationGuard.Invoke() )
			{
				yield return new WaitForEndOfFrame();
			}

			onBeforeActivation.Invoke();
			loadLevelAsync.allowSceneActivation = true;

			// Resumes after the scene has activated.
			yield return loadLevelAsync;
			onAfterActivation.Invoke();
		}
	}

}
