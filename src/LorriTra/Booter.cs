/*
 * Creates each configured prefab at most once per unique id, counted across every Booter in the
 * running game. The created object is parented under this object at zero local position and
 * rotation. Awake handles the single entry from the Obsolete-marked fields first, then each entry
 * of m_Bootables in array order, all through InstantiateBootable. The static id list is what ties
 * separate Booters and scene loads together.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace LorriTra
{

	public class Booter : MonoBehaviour
	{
		[Serializable]
		struct Bootable
		{
			public GameObject prefab;
			public String uniqueId;
			public String name;
		}

		[Obsolete] [Header( "Properties" )]
		[SerializeField]
		GameObject m_Prefab;
		[Obsolete] [SerializeField]
		String m_InstanceName = String.Empty;
		[Obsolete] [SerializeField]
		String m_Id = String.Empty;
		[SerializeField]
		Bootable[] m_Bootables = new Bootable[0];

		/// <summary>
		/// Static, so it is shared by all Booters and outlives scene loads. A Booter in a reloaded
		/// scene whose ids were booted earlier creates nothing.
		/// </summary>
		static List<String> s_BootedIds = new List<String>();

		void Awake()
		{
			// The Obsolete-marked entry runs only when both an id and a prefab are set.
			if( !String.IsNullOrEmpty( m_Id ) && m_Prefab != null )
			{
				InstantiateBootable( m_Id, m_Prefab, m_InstanceName );
			}

			for( Int32 i = 0; i < m_Bootables.Length; i++ )
			{
				Bootable bootable = m_Bootables[i];
				String uniqueId = bootable.uniqueId;
				GameObject prefab = bootable.prefab;
				String name = bootable.name;

				InstantiateBootable( uniqueId, prefab, name );
			}
		}

		void InstantiateBootable( String uniqueId, GameObject prefab, String name )
		{
			// The id is recorded before instantiation, so the same id appearing twice in one array
			// produces a single instance.
			if( !s_BootedIds.Contains( uniqueId ) )
			{
				s_BootedIds.Add( uniqueId );

				GameObject instance = Instantiate( prefab );
				instance.transform.SetParent( transform, false );
				instance.transform.localPosition = Vector3.zero;
				instance.transform.localRotation = Quaternion.identity;
				// An empty name falls back to the prefab's name, so the clone shows no "(Clone)"
				// suffix.
				instance.name = String.IsNullOrEmpty( name ) ? prefab.name : name;

				// Reached only when something was created. A Booter whose ids were all booted
				// earlier stays bound to its scene.
				DontDestroyOnLoad( gameObject );
			}
		}
	}

}
