/*
 * On each enable, builds a notification driver from a type name chosen in the inspector and passes
 * it to onDriverReady listeners. When the name does not resolve, nothing happens.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;

namespace LorriTra.Social 
{
	public class LocalNotificationDriverView : MonoBehaviour
	{
		[Header("Properties")]
		[SerializeField]
		[TypeString(typeof(ILocalNotificationDriver), true)]
		private string m_DriverType = null;
		
		[Serializable]
		public class LocalNotificationDriverEvent : UnityEvent<ILocalNotificationDriver> { }
		
		public LocalNotificationDriverEvent onDriverReady = new LocalNotificationDriverEvent();
		
		private void OnEnable()
		{
			Type driverType = Type.GetType( this.m_DriverType );
			
			if ( driverType == null )
			{
				return;
			}
			
			// The type must expose a public parameterless constructor. Each enable creates a new
			// driver instance.
			ConstructorInfo constructorInfo = driverType.GetConstructor( new Type[ 0 ] );
			
			object instance = constructorInfo.Invoke( new object[ 0 ] );
			
			ILocalNotificationDriver driver = (ILocalNotificationDriver) instance;
			
			this.onDriverReady.Invoke( driver );
		}
	}
}
