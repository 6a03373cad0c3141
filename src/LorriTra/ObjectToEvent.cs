/*
 * Reads named public members of any object through reflection and forwards their values to typed
 * events. There are five lists, one per value type, and Trigger handles them in a fixed order:
 * string, bool, int, float, then object.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;


namespace LorriTra
{
	public class ObjectToEvent : MonoBehaviour
	{
		[Serializable]
		private class StringProperty : TypedProperty<string, TypedUnityEvents.StringEvent> {}

		[Serializable]
		private class BoolProperty : TypedProperty<bool, TypedUnityEvents.BoolEvent> {}

		[Serializable]
		private class IntProperty : TypedProperty<int, TypedUnityEvents.IntEvent> {}

		[Serializable]
		private class FloatProperty : TypedProperty<float, TypedUnityEvents.FloatEvent> {}

		[Serializable]
		private class ObjectProperty : TypedProperty<object, TypedUnityEvents.ObjectEvent> {}

		/// <summary>
		/// Pairs a member name with the event that receives that member's value.
		/// </summary>
		private class TypedProperty<TType, TEventType> where TEventType : UnityEvent<TType>, new()
		{
			public string propertyName;
			public TEventType onTrigger = new TEventType();
		}


		[Header( "Events" )]
		[SerializeField]
		private		StringProperty[] m_StringProperties = new StringProperty[] {};
		[SerializeField]
		private		BoolProperty[] m_BoolProperties = new BoolProperty[] {};
		[SerializeField]
		private		IntProperty[] m_IntProperties = new IntProperty[] {};
		[SerializeField]
		private		FloatProperty[] m_FloatProperties = new FloatProperty[] {};
		[SerializeField]
		private		ObjectProperty[] m_ObjectProperties = new ObjectProperty[] {};

		private		object		m_Value;


		// Interface
		public object value { get { return m_Value; } set { m_Value = value; } }


		// API
		public void SetAndTrigger( object value )
		{
			this.value = value;
			Trigger();
		}

		public void Trigger()
		{
			TriggerType<string, StringProperty, TypedUnityEvents.StringEvent>( m_StringProperties );
			TriggerType<bool, BoolProperty, TypedUnityEvents.BoolEvent>( m_BoolProperties );
			TriggerType<int, IntProperty, TypedUnityEvents.IntEvent>( m_IntProperties );
			TriggerType<float, FloatProperty, TypedUnityEvents.FloatEvent>( m_FloatProperties );
			TriggerType<object, ObjectProperty, TypedUnityEvents.ObjectEvent>( m_ObjectProperties );
		}


		// Helper
		private void TriggerType<TType, TPropertyType, TEventType>( TPropertyType[] properties ) where TPropertyType : TypedProperty<TType, TEventType> where TEventType : UnityEvent<TType>, new()
		{
			// With no object set, every listener in the list receives the type's default: null,
			// false, 0 or 0f.
			if ( m_Value == null )
			{
				// Empty
				for ( int i = 0 ; i < properties.Length ; ++i )
				{
					properties[i].onTrigger.Invoke( default(TType) );
				}
			}
			else
			{
				// Reflect
				Type type = m_Value.GetType();
				for ( int i = 0 ; i < properties.Length ; ++i )
				{
					string propertyName = properties[i].propertyName;

					// Try property first
					PropertyInfo property = type.GetProperty(propertyName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.FlattenHierarchy);
					// If no member matches, the default value is sent, so a misspelled name shows
					// up as a default value and not as an error.
					TType value = default(TType);
					// The type must match exactly, so an int property placed in the float list, or
					// a string member placed in the object list, is not read.
					if ( property != null && property.PropertyType == typeof(TType) )
					{
						// A property is tried before a field with the same name.
						value = (TType)property.GetValue( m_Value, null );
					}
					else
					{
						// Next try with field with same name
						FieldInfo field = type.GetField(propertyName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.FlattenHierarchy);
						if ( field != null && field.FieldType == typeof(TType) )
						{
							value = (TType)field.GetValue( m_Value );
						}
					}

					properties[i].onTrigger.Invoke( value );
				}
			}
		}
	}
}
