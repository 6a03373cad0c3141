/*
 * Loads two scenes additively, one after the other, and reports progress through onProgress. One
 * coroutine writes the real progress into m_AsyncProgress, and a second coroutine reads it each
 * frame to produce a smoothed m_VisualProgress. The first load fills the range 0..m_PreLoadRatio
 * and the second fills the rest.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using LorriTra;


namespace LorriTra
{
	public class AsyncLoader : MonoBehaviour
	{
		[Header("Configuration")]
		[SerializeField]
		private string m_PreLoadLevel = string.Empty;
		[SerializeField]
		private string m_AsyncLoadLevel = string.Empty;

		[Header("Async Progress")]
		[Range(0.0f, 1.0f)]
		[SerializeField]
		private float m_PreLoadRatio = 0.6f;

		[Header("Visual Progress")]
		[SerializeField]
		private Vector2 m_SynchronizedDelta = Vector2.zero;
		[Range(0.0f, 1.0f)]
		[SerializeField]
		private float m_ChasingRatio = 0.5f;
		[SerializeField]
		private float m_ExceedingSpeed = 0.001f;


		[SerializeField]
		private GameObject[] m_ToDestroyOnComplete = new GameObject[] {};

		[Header("Events")]
		public TypedUnityEvents.FloatEvent onProgress = new TypedUnityEvents.FloatEvent();

		private float m_VisualProgress = 0.0f;
		private float m_AsyncProgress = 0.0f;


		private void Start()
		{
			StartCoroutine( VisualDisplayBar() );
			StartCoroutine( AsyncLoadLevel() );
		}

		private IEnumerator VisualDisplayBar()
		{
			onProgress.Invoke(0.0f);
			yield return new WaitForEndOfFrame();

			do
			{
				// When visual progress is below real progress plus delta.x, it closes the gap by
				// m_ChasingRatio; for example, 0.2 toward 0.6 with a ratio of 0.5 gives 0.4. When
				// it is at least real progress plus delta.y, it creeps up by m_ExceedingSpeed.
				// Otherwise it snaps to the real value.
				m_VisualProgress = m_VisualProgress < m_AsyncProgress + m_SynchronizedDelta.x
					?	Mathf.Min(1.0f, Mathf.Lerp(m_VisualProgress, m_AsyncProgress, m_ChasingRatio))
					:	m_VisualProgress >= m_AsyncProgress + m_SynchronizedDelta.y
						?	Mathf.Min(1.0f, m_VisualProgress + m_ExceedingSpeed)
						:	Mathf.Min(1.0f, m_AsyncProgress);

				onProgress.Invoke(m_VisualProgress);
				yield return new WaitForEndOfFrame();
			}
			while ( m_AsyncProgress < 1.0f );


			onProgress.Invoke(1.0f);
			yield return new WaitForEndOfFrame();
		}

		private IEnumerator AsyncLoadLevel()
		{
			yield return new WaitForEndOfFrame();

			AsyncOperation preLoad = SceneManager.LoadSceneAsync(m_PreLoadLevel, LoadSceneMode.Additive);
			do
			{
				m_AsyncProgress = m_PreLoadRatio*preLoad.progress;
				yield return new WaitForEndOfFrame();
			}
			while( preLoad.progress < 1.0f );


			{
				AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(m_AsyncLoadLevel, LoadSceneMode.Additive);
				asyncLoad.allowSceneActivation = true;
				do
				{
					// With a ratio of 0.6 and the second load halfway done, this gives 0.6 + 0.4 *
					// 0.5 = 0.8.
					m_AsyncProgress = m_PreLoadRatio + (1.0f-m_PreLoadRatio)*asyncLoad.progress;
					yield return new WaitForEndOfFrame();
				}
				while( asyncLoad.progress < 1.0f );
				m_AsyncProgress = 1.0f;
			}


			yield return new WaitForEndOfFrame();

			// These objects are destroyed one frame after both loads complete, and the array is
			// then cleared.
			foreach ( GameObject obj in m_ToDestroyOnComplete )
			{
				Destroy( obj );
			}
			m_ToDestroyOnComplete = new GameObject[] {};
		}
	}
}
