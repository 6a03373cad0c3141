/*
 * Each time the component is enabled, creates a new IShareDriver from the type named in
 * m_DriverType, using that type's public parameterless constructor, and passes it to onDriverReady
 * listeners.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;

namespace LorriTra.Social
{
    public class ShareDriverView : MonoBehaviour
    {
        [Header("Properties")]
        [SerializeField, TypeString(typeof(IShareDriver), true)] private string m_DriverType;



        public IShareDriverEvent onDriverReady = new IShareDriverEvent();


        private void OnEnable()
        {
            var driverType = Type.GetType(m_DriverType);
            // A type name that does not resolve does nothing. A type without a public
            // parameterless constructor, or one that does not implement IShareDriver, throws
            // below.
            if (driverType == null) return;

            var cInfo = driverType.GetConstructor(new Type[]{});
            var driver = cInfo.Invoke(new object[]{});
            var driverInterface = (IShareDriver)driver;
            onDriverReady.Invoke(driverInterface);
        }


        [Serializable] public class IShareDriverEvent : UnityEvent<IShareDriver> {}
    }
}
