/*
 * Marks the object to survive scene loads, then deactivates it during Awake.
 */
using UnityEngine;

namespace LorriTra
{
	public class DisableAndKeepOnLoad : MonoBehaviour
	{
		void Awake ()
		{
			DontDestroyOnLoad ( gameObject );
			gameObject.SetActive ( false );
		}
	}
}
