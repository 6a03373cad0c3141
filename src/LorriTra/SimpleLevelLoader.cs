/*
 * Loads a scene by name with the default single mode, which replaces the scenes currently loaded.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace LorriTra
{
	public class SimpleLevelLoader : MonoBehaviour
	{
	  public void LoadLevel( string levelName )
	  {
	    SceneManager.LoadScene(levelName);
	  }
	}
}
