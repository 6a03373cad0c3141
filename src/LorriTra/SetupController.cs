/*
 * Builds a shot situation from SituationData. For each configured tag that is present in the data,
 * it obtains one object per value, either by resolving an existing object or by spawning a prefab.
 * It then runs that tag's setup steps on the object, which cover position, aiming, rigidbody
 * velocity, the velocity applier and tee placement. Spawned objects are parented under a shared
 * root, injected into the default context, and recorded per tag, so ProcessCleanup can later apply
 * each tag's cleanup operation to them. The controller exposes itself to the context as a
 * SetupController under m_ObjectName.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using LorriTra;
using LorriTra.Context;

namespace LorriTra
{
	public class SetupController : MonoBehaviour, IContextObjectDefinition, IContextObjectInjection
	{

		#region Public interface

		public string ObjectName { get { return m_ObjectName; } }

		public Type RegisteringType { get { return typeof(SetupController); } }

		public object Instance { get { return this; } }

		/// <summary>
		/// Tags are processed in the order of the mapping list, not the order of the data, and any
		/// tag missing from the data is skipped.
		/// </summary>
		public void ProcessSetup(SituationData situationData)
		{

			foreach (var operation in m_TagOperationMapping)
			{
				var tag = operation.Tag;

				if (situationData.HasTag(tag))
				{
					var vals = situationData.GetValues(tag);
					var metadatas = situationData.GetMetadatas(tag);
					ProcessSetupByTag(vals, metadatas, operation, situationData);
				}
			}
		}

		/// <summary>
		/// Runs over every mapping, but only tags whose objects were spawned have anything recorded
		/// to clean up.
		/// </summary>
		public void ProcessCleanup()
		{

			foreach (var operation in m_TagOperationMapping)
			{
				ProcessCleanupByTag(operation);
			}
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Returns null if the method matches neither case. Whatever object is obtained, every
		/// component in its hierarchy that implements ISetupControllerGetHandler then receives the
		/// tag and the metadata for this value.
		/// </summary>
		private GameObject ProcessGetObjectOperation(string tag, Dictionary<string, string> metadatas, TagOperationDescription.GetObjectOperationDescription operationDescription, SituationData situationData)
		{

			GameObject objectInstance = null;

			var operationType = operationDescription.OperationMethod;

			switch (operationType)
			{
				case TagOperationDescription.GetObjectOperationDescription.GetObjectOperationMethod.Injection:
					{

						// Injected objects are never added to m_SpawnedInstances, so cleanup never
						// destroys them.
						objectInstance = Resolver.GetOrResolveFirstByTag<Component>(operationDescription.ObjectRef, operationDescription.ObjectTag).gameObject;
					}
					break;

				case TagOperationDescription.GetObjectOperationDescription.GetObjectOperationMethod.Spawn:
					{
						objectInstance = Instantiate(operationDescription.ObjectPrefab);

						// The leading slash limits Find to root-level objects. The root is created
						// on the first spawn and reused after that.
						var spawnRoot = GameObject.Find("/SetupControllerSpawns");

						if (spawnRoot == null)
						{
							spawnRoot = new GameObject("SetupControllerSpawns");
						}

						objectInstance.transform.SetParent(spawnRoot.transform);

						var childComponents = objectInstance.GetComponentsInChildren<Component>();
						var objectDefinitions = new List<object>();
						var contextHandlers = new List<IContextHandler>();

						// Collects the instance each injection component exposes, rather than the
						// component itself, and also notes which of those instances handle context
						// completion.
						foreach (var childComponent in childComponents)
						{
							if (childComponent is IContextObjectInjection)
							{
								var childInstance = childComponent as IContextObjectInjection;
								objectDefinitions.Add(childInstance.Instance);

								if (childInstance.Instance is IContextHandler)
								{
									contextHandlers.Add((IContextHandler)childInstance.Instance);
								}
							}
						}

						// The three passes run in a fixed order over the whole set: every instance
						// is injected first, then each one gets CallInjectedOn, and only then do
						// handlers receive OnContextComplete.
						var context = (LorriTra.Context.Context)ContextService.Default;

						foreach (var objectDefinition in objectDefinitions)
						{
							context.InjectInstance(objectDefinition, false);
						}

						foreach (var objectDefinition in objectDefinitions)
						{
							context.CallInjectedOn(objectDefinition);
						}

						foreach (var contextHandler in contextHandlers)
						{
							contextHandler.OnContextComplete();
						}

						// Appends to the tag's existing list, so several values under one tag, or
						// repeated setups, accumulate objects for the same cleanup.
						var instances = m_SpawnedInstances.ContainsKey(tag) ? m_SpawnedInstances[tag] : new List<GameObject>();
						instances.Add(objectInstance);

						m_SpawnedInstances[tag] = instances;
					}

					break;

			}

			if (objectInstance != null)
			{

				var childComponents = objectInstance.GetComponentsInChildren<Component>();

				foreach (var childComponent in childComponents)
				{
					if (childComponent is ISetupControllerGetHandler)
					{
						((ISetupControllerGetHandler)childComponent).OnSetupControllerGet(tag, metadatas);
					}
				}
			}

			return objectInstance;
		}

		/// <summary>
		/// Works out the point a setup step uses. Fixed methods ignore values. Dynamic methods read
		/// values only when it has the expected type, and otherwise return Vector3.zero. Only
		/// TransformDynamic advances valueIndex.
		/// </summary>
		private Vector3 RetrieveFromPositionGetter(object values, ref int valueIndex, TagOperationDescription.PositionGetterDescription positionGetter)
		{
			Vector3 pos = Vector3.zero;
			switch (positionGetter.GetterMethod)
			{
				case TagOperationDescription.PositionGetterDescription.PositionGetterMethod.Vector3Param:
					pos = positionGetter.FixedPosition;
					break;
				case TagOperationDescription.PositionGetterDescription.PositionGetterMethod.Vector3Dynamic:
					if (values is Vector3)
					{
						pos = (Vector3)values;
					}

					break;
				case TagOperationDescription.PositionGetterDescription.PositionGetterMethod.TransformParam:
					pos = positionGetter.FixedTransform.position;
					break;
				case TagOperationDescription.PositionGetterDescription.PositionGetterMethod.TransformDynamic:

					if (values is Transform)
					{
						pos = ((Transform)values).position;
						valueIndex++;
					}

					break;
				case TagOperationDescription.PositionGetterDescription.PositionGetterMethod.TransformInjection:
					pos = Resolver.ResolveFirstByTag<Transform>(positionGetter.TransformTag).position;
					break;
			}
			return pos;
		}

		/// <summary>
		/// Steps run in array order on the same object, so a later step can overwrite the position
		/// or rotation set by an earlier one. The position is computed for every step, including
		/// steps that do not use it.
		/// </summary>
		private void ProcessSetUpObjectOperation(GameObject objectInstance, object values, TagOperationDescription.SetUpObjectOperationDescription[] operationDescriptions)
		{
			var valueIndex = 0;

			foreach (var operationDescription in operationDescriptions)
			{

				var pos = RetrieveFromPositionGetter(values, ref valueIndex, operationDescription.PositionGetter);

				var operationType = operationDescription.OperationMethod;

				switch (operationType)
				{
					case TagOperationDescription.SetUpObjectOperationDescription.SetUpObjectOperationMethod.SetPosition:
						{
							objectInstance.transform.position = pos;
						}
						break;
					case TagOperationDescription.SetUpObjectOperationDescription.SetUpObjectOperationMethod.LookAt:
						{
							objectInstance.transform.LookAt(pos);
							// Multiplying on the right applies the offset in the object's local
							// frame after it has been aimed at the point.
							objectInstance.transform.rotation *= Quaternion.Euler(operationDescription.RotationOffset);
						}
						break;
					case TagOperationDescription.SetUpObjectOperationDescription.SetUpObjectOperationMethod.SetVelocity:
						{
							var rb = objectInstance.GetComponent<Rigidbody>();

							if (!rb)
							{
								break;
							}

							rb.Sleep();
							rb.velocity = operationDescription.InitialVelocity;
							rb.angularVelocity = operationDescription.InitialAngularVelocity;
						}
						break;
					case TagOperationDescription.SetUpObjectOperationDescription.SetUpObjectOperationMethod.SetVelocityApplier:
						{
							var va = objectInstance.GetComponent<VelocityApplier>();

							if (!va)
							{
								break;
							}

							// A two-element value is read as an angle in degrees followed by an
							// intensity, and each element can be anything Convert.ToSingle
							// accepts. Example: from (0,0,0) to (0,1,10) gives a flat direction of
							// (0,0,10). An angle of 90 turns it to (1,0,0), and an intensity of 5
							// makes the velocity (5,0,0).
							if (values is IEnumerable<object> && (values as IEnumerable<object>).Count() == 2)
							{
								var directionAngle = Convert.ToSingle((values as IEnumerable<object>).ElementAt(0));
								var directionIntensity = Convert.ToSingle((values as IEnumerable<object>).ElementAt(1));

								valueIndex += 2;

								var fromTransform = Resolver.ResolveFirstByTag<Transform>(operationDescription.FromObjectTag);
								var toTransform = Resolver.ResolveFirstByTag<Transform>(operationDescription.ToObjectTag);

								var direction = toTransform.position - fromTransform.position;
								// Zeroing y keeps the rotation about the up axis, and the
								// resulting velocity, in the horizontal plane.
								direction.y = 0;

								va.velocity = (Quaternion.AngleAxis(directionAngle, Vector3.up) * direction).normalized * directionIntensity;

							}
							else if (values is Vector3)
							{
								// A Vector3 value is used as the velocity exactly as given,
								// without normalising it.
								var dir = (Vector3)values;
								valueIndex++;
								va.velocity = dir;
							}

							// The applier is left disabled after setup. Targets are added
							// whichever value form matched, and the Contains check stops repeated
							// setups from adding the same Rigidbody twice.
							va.enabled = false;

							foreach (var tag in operationDescription.AppliedObjectTags)
							{
								var candidate = Resolver.ResolveFirstByTag<Rigidbody>(tag);
								if (!va.targets.Contains(candidate))
								{
									va.targets.Add(candidate);
								}
							}
						}
						break;
					case TagOperationDescription.SetUpObjectOperationDescription.SetUpObjectOperationMethod.SetTee:
						{
							// Uses the fixed tags "Ball" and "Goal Center" rather than configured
							// tags. The tee offset is expressed in a frame that faces from the
							// ball to the goal, so an offset of (0,0,-0.1) places the tee 0.1
							// units behind the ball along that direction.
							var tmpBall = Resolver.ResolveFirstByTag<Transform>("Ball");
							var tmpBallGoalRotation = Quaternion.LookRotation(Resolver.ResolveFirstByTag<Transform>("Goal Center").position - tmpBall.position);
							objectInstance.transform.position = tmpBall.position + tmpBallGoalRotation * operationDescription.TeeLocalPositionOffset;
							objectInstance.transform.rotation = tmpBallGoalRotation * Quaternion.Euler(operationDescription.TeeLocalRotationOffset);

							//Disable the tee, as we assume instance will always be the liteVersion from Resources
							objectInstance.GetComponent<Rigidbody>().isKinematic = true;
							objectInstance.GetComponent<Collider>().enabled = false; //do not trigger initial collision

							break;
						}
				}
			}
		}

		/// <summary>
		/// None leaves the spawned objects in the scene. Destroy takes effect at the end of the
		/// frame.
		/// </summary>
		private void ProcessCleanUpObjectOperation(List<GameObject> objectInstances, TagOperationDescription.CleanUpObjectOperationDescription operationDescription)
		{
			var operationType = operationDescription.OperationMethod;

			switch (operationType)
			{
				case TagOperationDescription.CleanUpObjectOperationDescription.CleanUpObjectOperationMethod.None:
					break;
				case TagOperationDescription.CleanUpObjectOperationDescription.CleanUpObjectOperationMethod.Destroy:
					foreach (var objectInstance in objectInstances)
					{
						Destroy(objectInstance);
					}

					break;
			}
		}

		/// <summary>
		/// One object is obtained and set up per value. Metadata is paired with values by index, so
		/// with 3 values and 2 metadata entries, the third value gets an empty dictionary.
		/// </summary>
		private void ProcessSetupByTag(List<object> values, List<Dictionary<string, string>> metadatas, TagOperationDescription tagOperation, SituationData situationData)
		{
			for (int index = 0; index < values.Count; index++)
			{
				var value = values[index];
				//Dictionnary.empty if index >= count. Inline statement since convert can't manage implicit dictionary to dictionary
				var metadata = (metadatas != null && index < metadatas.Count) ? metadatas[index] : new Dictionary<string, string>();

				var objectInstance = ProcessGetObjectOperation(tagOperation.Tag, metadata, tagOperation.GetObjectOperation, situationData);
				ProcessSetUpObjectOperation(objectInstance, value, tagOperation.SetUpObjectOperations);
			}
		}

		private void ProcessCleanupByTag(TagOperationDescription tagOperation)
		{
			if (m_SpawnedInstances.ContainsKey(tagOperation.Tag))
			{
				var objectInstances = m_SpawnedInstances[tagOperation.Tag];

				ProcessCleanUpObjectOperation(objectInstances, tagOperation.CleanUpObjectOperation);

			}
		}

		#endregion

		#region Private fields

		[SerializeField]
		private List<TagOperationDescription> m_TagOperationMapping = new List<TagOperationDescription>();

		[SerializeField]
		private string m_ObjectName = "Default";

		/// <summary>
		/// Tag to every object spawned for that tag. Only the Spawn method adds entries here.
		/// </summary>
		private Dictionary<string, List<GameObject>> m_SpawnedInstances = new Dictionary<string, List<GameObject>>();
		#endregion


	}
}
