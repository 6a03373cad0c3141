/*
 * Keeps one object per identifier across scene loads: in Awake, an object whose identifier is
 * already present elsewhere destroys itself, otherwise it and its root survive scene changes.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace LorriTra
{
	public class SingleObject : MonoBehaviour
	{
		[Header("Properties")]
		[SerializeField]
		string m_Identifier = string.Empty;

		void Awake()
		{
			SingleObject[] objs = FindObjectsOfType<SingleObject>();

			// The count includes this object, so more than one means another with the same
			// identifier exists.
			var countOfObjects = objs.Count(o => o.m_Identifier == m_Identifier);
			if ( countOfObjects > 1)
			{
				Destroy(gameObject);
			}
			else
			{
				DontDestroyOnLoad(gameObject);
				DontDestroyOnLoad(transform.root.gameObject);
			}
		}
	}
}
