/*
 * Attribute that holds a parent type, plus a flag for skipping abstract types, so code reading it
 * from a field can use both values.
 */
using System;
using UnityEngine;


namespace LorriTra
{
	public class TypeStringAttribute : PropertyAttribute
	{
		[SerializeField]
		private Type m_ParentType;
		[SerializeField]
		private bool m_IgnoreAbstractTypes;


		public TypeStringAttribute( Type parentType, bool ignoreAbstractTypes = false )
		{
			m_ParentType = parentType;
			m_IgnoreAbstractTypes = ignoreAbstractTypes;
		}


		public Type parentType { get { return m_ParentType; } set { m_ParentType = value; } }
		public bool ignoreAbstractTypes { get { return m_IgnoreAbstractTypes; } set { m_IgnoreAbstractTypes = value; } }
	}
}
