/*
 * Closed forms of MessageBusChannelViewBase, twelve in all, each pairing one value type with its
 * matching typed UnityEvent. This lets Unity attach them as ordinary components and show their
 * events in the inspector.
 */
using UnityEngine;

namespace LorriTra.MessageBus {

  
	/// <summary>
	/// A channel name should be used with one value type only, since the bus keys channels by name
	/// and another type's view would get no matching channel.
	/// </summary>
	public class TransformMessageBusChannelView : MessageBusChannelViewBase<Transform, TypedUnityEvents.TransformEvent> { }

	public class GameObjectMessageBusChannelView : MessageBusChannelViewBase<GameObject, TypedUnityEvents.GameObjectEvent> { }

	public class QuaternionMessageBusChannelView : MessageBusChannelViewBase<Quaternion, TypedUnityEvents.QuaternionEvent> { }

	public class Vector4MessageBusChannelView : MessageBusChannelViewBase<Vector4, TypedUnityEvents.Vector4Event> { }

	public class Vector3MessageBusChannelView : MessageBusChannelViewBase<Vector3, TypedUnityEvents.Vector3Event> { }

	public class Vector2MessageBusChannelView : MessageBusChannelViewBase<Vector2, TypedUnityEvents.Vector2Event> { }

	/// <summary>
	/// Object here is UnityEngine.Object, because only UnityEngine is imported. This differs from
	/// the object keyword used by the last view.
	/// </summary>
	public class UnityObjectMessageBusChannelView : MessageBusChannelViewBase<Object, TypedUnityEvents.UnityObjectEvent> { }

	public class StringMessageBusChannelView : MessageBusChannelViewBase<string, TypedUnityEvents.StringEvent> { }

	public class BoolMessageBusChannelView : MessageBusChannelViewBase<bool, TypedUnityEvents.BoolEvent> { }

	public class FloatMessageBusChannelView : MessageBusChannelViewBase<float, TypedUnityEvents.FloatEvent> { }

	public class IntMessageBusChannelView : MessageBusChannelViewBase<int, TypedUnityEvents.IntEvent> { }

	/// <summary>
	/// The object keyword is System.Object, so this view accepts any value, including boxed
	/// numbers.
	/// </summary>
	public class ObjectMessageBusChannelView : MessageBusChannelViewBase<object, TypedUnityEvents.ObjectEvent> { }
}
