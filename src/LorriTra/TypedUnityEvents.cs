/*
 * Collects concrete, serializable UnityEvent subclasses, one per argument type, so components can
 * declare typed event fields such as StringEventRelay.onTrigger. Warning 0067, which is disabled
 * around the class, is the compiler's warning for an event that is never used.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace LorriTra
{
#pragma warning disable 0067

	/// <summary>
	/// Each nested class only closes UnityEvent&lt;T&gt; over one type and adds no members, so
	/// listeners receive exactly the argument passed to Invoke.
	/// </summary>
	public static class TypedUnityEvents
	{
		[Serializable] public class IntEvent : UnityEvent<int> {}
		/// <summary>
		/// Array events pass the array reference itself, so listeners see any later changes to its
		/// elements.
		/// </summary>
		[Serializable] public class IntArrayEvent : UnityEvent<int[]> {}
		[Serializable] public class BoolEvent : UnityEvent<bool> {}
		[Serializable] public class FloatEvent : UnityEvent<float> {}
		[Serializable] public class StringEvent : UnityEvent<string> {}
		[Serializable] public class ColorEvent : UnityEvent<Color> {}
		[Serializable] public class StringArrayEvent : UnityEvent<string[]> {}
		/// <summary>
		/// Carries any value as object; value types such as int arrive boxed.
		/// </summary>
		[Serializable] public class ObjectEvent : UnityEvent<object> {}
		[Serializable] public class DateTimeEvent : UnityEvent<DateTime> {} 
		[Serializable] public class ColliderEvent : UnityEvent<Collider> {} 
		[Serializable] public class CollisionEvent : UnityEvent<Collision> {} 
		[Serializable] public class Vector2Event : UnityEvent<Vector2> {} 
		[Serializable] public class Vector3Event : UnityEvent<Vector3> {} 
        [Serializable] public class Vector4Event : UnityEvent<Vector4> {} 
        [Serializable] public class QuaternionEvent : UnityEvent<Quaternion> {} 
        [Serializable] public class TransformEvent : UnityEvent<Transform> {} 
        [Serializable] public class UnityObjectEvent : UnityEvent<UnityEngine.Object> {} 
        [Serializable] public class GameObjectEvent : UnityEvent<GameObject> {} 
        [Serializable] public class OSDriverEvent : UnityEvent<IOSDriver> {} 
        [Serializable] public class SpriteEvent : UnityEvent<Sprite> {} 
        [Serializable] public class LongEvent : UnityEvent<long> {} 
        [Serializable] public class ByteArrayEvent : UnityEvent<byte[]> {} 
        [Serializable] public class Texture2DEvent : UnityEvent<Texture2D> {}
    }

#pragma warning restore 0067
}
