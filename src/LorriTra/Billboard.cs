/*
 * Points this object at a Transform that a SourceProxy delivers through a callback, and re-aims it
 * every frame.
 */
using UnityEngine;


namespace LorriTra
{
	/**
	 * Orientates an object to face another object
	 * 
	 * Source:
	 * https://docs.unity3d.com/ScriptReference/Transform.LookAt.html
	 */
	public class Billboard : MonoBehaviour
	{
		[Header( "Injections" )]
		[SerializeField]
		private SourceProxy m_FaceTargetSource = new SourceProxy();

	  private Transform m_Transform;
	  
		private	Transform		m_Link;


	  // Mono
	  private void Awake()
	  {
	    m_Transform = transform;

	    // m_Link stays unset until this callback delivers the transform.
	    m_FaceTargetSource.GetLink<Transform>( link => 
      {
        m_Link = link;
      } );
	  }

	  private void Update()
	  {
	    m_Transform.LookAt(m_Link);
	  }
	}
}
