/*
 * Inspector-configured description of how to handle objects for one tag: how the object is
 * obtained, an array of setup operations for it and how it is cleaned up. The types only hold
 * serialized fields behind read-only properties, so values come from the inspector or
 * serialization. Headers group the fields under the enum member each group relates to.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LorriTra
{
	[System.Serializable]
	public class TagOperationDescription
	{
		[Header("Tag")]
		[SerializeField]
		string m_Tag;

		[Header("Operations")]
		[SerializeField]
		GetObjectOperationDescription m_GetObjectOperation;

		[SerializeField]
		SetUpObjectOperationDescription[] m_SetUpObjectOperations;

		[SerializeField]
		CleanUpObjectOperationDescription m_CleanUpObjectOperation;

		public string Tag { get { return m_Tag; } }
		/// <summary>
		/// Returns the serialized array itself, so changes made through it affect this description.
		/// </summary>
		public GetObjectOperationDescription GetObjectOperation { get { return m_GetObjectOperation; } }
		public SetUpObjectOperationDescription[] SetUpObjectOperations { get { return m_SetUpObjectOperations; } }
		public CleanUpObjectOperationDescription CleanUpObjectOperation { get { return m_CleanUpObjectOperation; } }

		[System.Serializable]
		public class GetObjectOperationDescription
		{
			/// <summary>
			/// Unity serializes enum fields by their integer value, so inserting or reordering
			/// members changes what existing assets select.
			/// </summary>
			public enum GetObjectOperationMethod
			{
				Injection,
				Spawn
			}

			[SerializeField]
			GetObjectOperationMethod m_OperationMethod;

			/// <summary>
			/// The Injection group offers both a direct component reference and a tag.
			/// </summary>
			[Header("Injection")]
			[SerializeField]
			Component m_ObjectRef;

			[SerializeField]
			[TagField]
			string m_ObjectTag;

			[Header("Spawn")]
			[SerializeField]
			GameObject m_ObjectPrefab;

			public GetObjectOperationMethod OperationMethod { get { return m_OperationMethod; } }
			public Component ObjectRef { get { return m_ObjectRef; } }
			public string ObjectTag { get { return m_ObjectTag; } }
			public GameObject ObjectPrefab { get { return m_ObjectPrefab; } }
		}

		[System.Serializable]
		public class PositionGetterDescription
		{
			/// <summary>
			/// Vector3Param pairs with the fixed position, TransformParam with the fixed transform
			/// and TransformInjection with the tag, as the headers below show.
			/// </summary>
			public enum PositionGetterMethod
			{
				Vector3Param,
				Vector3Dynamic,
				TransformParam,
				TransformDynamic,
				TransformInjection,
			}

			/// <summary>
			/// Defaults to Vector3Param, member 0.
			/// </summary>
			[SerializeField]
			PositionGetterMethod m_GetterMethod;

			[Header("Vector3 Param")]
			[SerializeField]
			Vector3 m_FixedPosition;

			[Header("Transform Param")]
			[SerializeField]
			Transform m_FixedTransform;

			[Header("Transform Injection")]
			[SerializeField]
			[TagField]
			string m_TransformTag;

			public PositionGetterMethod GetterMethod { get { return m_GetterMethod; } }
			public Vector3 FixedPosition { get { return m_FixedPosition; } }
			public Transform FixedTransform { get { return m_FixedTransform; } }
			public string TransformTag { get { return m_TransformTag; } }
		}

		[System.Serializable]
		public class SetUpObjectOperationDescription
		{
			/// <summary>
			/// Each entry of m_SetUpObjectOperations carries one of these methods, so one tag can
			/// combine several setup steps.
			/// </summary>
			public enum SetUpObjectOperationMethod
			{
				SetPosition,
				LookAt,
				SetVelocity,
				SetVelocityApplier,
				SetTee,
			}

			[SerializeField]
			SetUpObjectOperationMethod m_OperationMethod;

			/// <summary>
			/// Each setup operation carries its own nested position source.
			/// </summary>
			[SerializeField]
			PositionGetterDescription m_PositionGetter;

			[SerializeField]
			Vector3 m_RotationOffset;

			[Header("Velocity")]
			[SerializeField]
			Vector3 m_InitialVelocity;

			[SerializeField]
			Vector3 m_InitialAngularVelocity;

			[Header("VelocityApplier")]
			[SerializeField]
			[TagField]
			string m_FromObjectTag;

			[SerializeField]
			[TagField]
			string m_ToObjectTag;

			/// <summary>
			/// TagField on a list applies to each element.
			/// </summary>
			[SerializeField]
			[TagField]
			List<string> m_AppliedObjectTags;

			[Header("Tee")]
			[SerializeField]
			Vector3 m_TeeLocalPositionOffset;

			[SerializeField]
			Vector3 m_TeeLocalRotationOffset;

			public SetUpObjectOperationMethod OperationMethod { get { return m_OperationMethod; } }
			public PositionGetterDescription PositionGetter { get { return m_PositionGetter; } }
			public Vector3 RotationOffset { get { return m_RotationOffset; } }
			public Vector3 InitialVelocity { get { return m_InitialVelocity; } }
			public Vector3 InitialAngularVelocity { get { return m_InitialAngularVelocity; } }
			public string FromObjectTag { get { return m_FromObjectTag; } }
			public string ToObjectTag { get { return m_ToObjectTag; } }
			public List<string> AppliedObjectTags { get { return m_AppliedObjectTags; } }
			public Vector3 TeeLocalPositionOffset { get { return m_TeeLocalPositionOffset; } }
			public Vector3 TeeLocalRotationOffset { get { return m_TeeLocalRotationOffset; } }
		}

		[System.Serializable]
		public class CleanUpObjectOperationDescription
		{
			/// <summary>
			/// None is member 0, so newly created descriptions select it.
			/// </summary>
			public enum CleanUpObjectOperationMethod
			{
				None,
				Destroy
			}

			[SerializeField]
			CleanUpObjectOperationMethod m_OperationMethod;

			public CleanUpObjectOperationMethod OperationMethod { get { return m_OperationMethod; } }
		}
	}
}
