/*
 * Loads a scene asynchronously, then publishes the configuration's URL on a fixed string channel
 * of the singleton message bus, so listeners can react once the new level is loaded. The stored
 * coroutine acts as a busy flag. NavigateTo ignores new requests while a load is running, and the
 * coroutine clears the flag after publishing.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using LorriTra.MessageBus;

namespace LorriTra
{
	public class LevelNavigationService : MonoBehaviour
	{
		public const string MessageBusChannel_NavigationLoadedLevel = "LevelNavigationService.NavigationLoadedLevel";
		
		private IEnumerator m_NavigateToLevel_Coroutine = null;
		
		public void NavigateTo(NavigationConfiguration navigationConfig)
		{
			if (this.m_NavigateToLevel_Coroutine == null)
			{
				this.m_NavigateToLevel_Coroutine = this.NavigateToLevel(navigationConfig);
				
				StartCoroutine(this.m_NavigateToLevel_Coroutine);
			}
		}
		
		private IEnumerator NavigateToLevel(NavigationConfiguration navigationConfig)
		{
			
			AsyncOperation asyncOperation = SceneManager.LoadSceneAsync(navigationConfig.LevelName);
			
			yield return asyncOperation;
			
			IMessageBusChannel<string> stringMsgBusChannel = MessageBusServiceView.Instance.Service.GetTypedChannel<string>(MessageBusChannel_NavigationLoadedLevel);
			
			stringMsgBusChannel.Publish(navigationConfig.URL);
			
			this.m_NavigateToLevel_Coroutine = null;
		}
	}
}
