/*
 * Keeps a registry of objects keyed first by type and then by string id, and fills properties
 * marked with the inject attributes from that registry through reflection. Objects handed to
 * AutoInject wait in a queue that is drained on the next main-thread update when a scheduler is
 * set. Any object whose dependencies cannot all be resolved goes back into the queue for the
 * following round. After a successful injection a parameterless OnAllPropertiesInjected method is
 * invoked if the object has one. Unregistering invokes OnRemovedFromContext on the removed object
 * before it leaves the registry.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace LorriTra.Context
{
    public class Context : IContext, IDisposable
    {
        private String m_Name;
        public String Name { get { return m_Name; } }

        private bool m_IsDisposed = false;

        /// <summary>
        /// Outer key is the type an object was registered under, inner key its id; one type can
        /// hold many ids, but each id only once per type.
        /// </summary>
        private Dictionary<Type, Dictionary<String, object>> m_Instances = new Dictionary<Type, Dictionary<string, object>>();
        /// <summary>
        /// Objects waiting for the next InjectInstances round; each round this list is swapped with
        /// the buffer below.
        /// </summary>
        private List<object> m_InstancesToInject = new List<object>();

        /// <summary>
        /// Reused list that InjectInstances swaps in, so each round walks a fixed batch while new
        /// requests collect in the other list.
        /// </summary>
        private List<object> m_InjectInstances_TMPBuffer = new List<object>();

        public Context(String name)
        {
            m_Name = name;
        }

        #region Auto injection

        /// <summary>
        /// Without a scheduler, AutoInject only queues the object: InjectInstances is reached only
        /// through the scheduler, so the queue waits until a later AutoInject runs with one set.
        /// </summary>
        public ISchedulerService Scheduler { get; set; }

        public void AutoInject(object instance)
        {
            m_InstancesToInject.Add(instance);
            if(Scheduler != null)
            {
                Scheduler.ScheduleOnceNextUpdateOnMainThread(InjectInstances);
            }
        }

        public bool InjectInstance(object instance)
        {
            return InjectInstance(instance, true);
        }

        /// <summary>
        /// Returns true for null and for an instance whose marked properties were all filled. It
        /// stops at the first property it cannot fill and returns false, and properties set before
        /// that one keep their values. Only properties are scanned, non-public ones included.
        /// </summary>
        public bool InjectInstance(object instance, bool callInjected)
        {
            if(instance == null)
            {
                return true;
            }

            bool success = true;
            Type type = instance.GetType();
            PropertyInfo[] properties = type.GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.FlattenHierarchy);
            foreach(PropertyInfo property in properties) //Inject known instances in the instance's properties
            {
                InjectAttribute[] attrib = (InjectAttribute[])property.GetCustomAttributes(typeof(InjectAttribute), true);
                if(attrib.Length > 0)
                {
                    InjectAttribute attribute = attrib[0];
                    string name = attribute.id;

                    object propertyValue = null;

                    // No id on the attribute means any registration of the property's type will
                    // do; with an id, only that exact entry matches.
                    if(string.IsNullOrEmpty(name))
                    {
                        propertyValue = ResolveFirst(property.PropertyType);
                    }
                    else
                    {
                        propertyValue = Resolve(property.PropertyType, name);
                    }

                    // One unresolved dependency fails the whole instance, which lets
                    // InjectInstances queue it again for a later round.
                    if(propertyValue == null)
                    {
                        success = false;
                        break;
                    }
                    property.SetValue(instance, propertyValue, null);
                    // A property carrying both attributes is handled by Inject alone, because the
                    // loop moves on here.
                    continue;
                }

                // InjectWith takes its id from another member of the same instance: a property
                // with that name is tried first, then a field, and that member's current value is
                // read as the id string.
                InjectWithAttribute[] cwattrib = (InjectWithAttribute[])property.GetCustomAttributes(typeof(InjectWithAttribute), true);
                if(cwattrib.Length > 0)
                {
                    InjectWithAttribute attribute = cwattrib[0];
                    string name = attribute.propertyId;
                    if(string.IsNullOrEmpty(name))
                    {
                        success = false;
                        break;
                    }

                    object propertyValue = null;

                    PropertyInfo nameProperty = type.GetProperty(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.FlattenHierarchy);

                    Type namePropertyType = null;

                    if(nameProperty == null)
                    {
                        FieldInfo nameField = type.GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.FlattenHierarchy);
                        if(nameField != null)
                        {
                            namePropertyType = nameField.FieldType;
                            propertyValue = nameField.GetValue(instance);
                        }
                    }
                    else
                    {
                        namePropertyType = nameProperty.PropertyType;
                        propertyValue = nameProperty.GetValue(instance, null);
                    }

                    // A missing member, a null value and an empty string all end up here and count
                    // as failure.
                    if(string.IsNullOrEmpty((string)propertyValue))
                    {
                        success = false;
                        break;
                    }

                    object value = Resolve(property.PropertyType, (string)propertyValue);
                    property.SetValue(instance, value, null);
                    continue;
                }
            }

            // Passing callInjected as false lets a caller inject a whole batch first and run the
            // callbacks afterwards, as InjectUnityComponents does.
            if(success && callInjected)
            {
                CallInjectedOn(instance);
            }
            return success;
        }

        public void CallInjectedOn(object instance)
        {
            if(instance == null)
            {
                return;
            }

            Type type = instance.GetType();
            // Only an overload with no parameters matches; versions of the method that take
            // arguments are ignored.
            MethodInfo method = type.GetMethod("OnAllPropertiesInjected", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.FlattenHierarchy, null, new Type[] {}, new ParameterModifier[] {}); // Call interfaced OnAllPropertiesInjected if available
            if(method != null)
            {
                method.Invoke(instance, new object[] {});
            }
        }

        #endregion

        #region Resolvers

        public T ResolveFirst<T>() where T : class
        {
            Type type = typeof(T);
            return (T)ResolveFirst(type);
        }

        public T Resolve<T>(string id) where T : class
        {
            Type type = typeof(T);
            return (T)Resolve(type, id);
        }

        #endregion

        #region Registrations

        public void Register<T>(string id, T value) where T : class
        {
            Register(typeof(T), id, value);
        }

        public void Unregister<T>(string id) where T : class
        {
            Unregister(typeof(T), id);
        }

        #region Priv registration API

        /// <summary>
        /// Lookup uses the exact registered type, so an entry is not found through its base types
        /// or interfaces. It returns null when nothing is stored. With several ids under one type,
        /// the entry returned is whichever the inner dictionary enumerates first, which this code
        /// does not fix.
        /// </summary>
        public object ResolveFirst(Type type)
        {
            if(m_Instances.ContainsKey(type))
            {
                Dictionary<string, object> registeredInstances = m_Instances[type];
                if(registeredInstances.Count > 0)
                {
                    object instanceValue = System.Linq.Enumerable.First(registeredInstances.Values); // Return first (Any) registration
                    return instanceValue;
                }
            }

            return null;
        }

        /// <summary>
        /// A null or empty id never matches, even if an entry was stored under an empty id.
        /// </summary>
        public object Resolve(Type type, string id)
        {
            if(!string.IsNullOrEmpty(id) && m_Instances.ContainsKey(type))
            {
                Dictionary<string, object> registeredInstances = m_Instances[type];
                if(registeredInstances.ContainsKey(id))
                {
                    object instanceValue = registeredInstances[id];
                    return instanceValue;
                }
            }

            return null;
        }

        /// <summary>
        /// Registers under the object's runtime type, so the object cannot be found later through
        /// an interface or base type. A null value throws on GetType before anything is stored.
        /// </summary>
        public void Register(string id, object value)
        {
            Register(value.GetType(), id, value);
        }

        public void Register(Type type, string id, object value)
        {
            if(!m_Instances.ContainsKey(type))
            {
                m_Instances.Add(type, new Dictionary<string, object>());
            }
            Dictionary<string, object> registeredInstances = m_Instances[type];
            // Dictionary.Add throws if the id already exists for this type, so registering the
            // same id again needs an Unregister first.
            registeredInstances.Add(id, value);
        }

        public void Unregister(Type type, string id)
        {
            if(m_Instances.ContainsKey(type) && m_Instances[type].ContainsKey(id))
            {
                object instance = m_Instances[type][id];
                // The callback runs while the entry is still registered, so the object can still
                // be resolved from inside it.
                OnInstanceUnregistered(instance);
                m_Instances[type].Remove(id);
            }
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Drops every registration at once; unlike Unregister, it runs no OnRemovedFromContext
        /// callbacks.
        /// </summary>
        public void Dispose()
        {
            m_Instances.Clear();
            m_IsDisposed = true;
        }

        #endregion

        #endregion

        #region Priv Methods

        void InjectInstances()
        {
            // Clearing empties the batch processed last round, before that list becomes the new
            // pending list.
            m_InjectInstances_TMPBuffer.Clear();
            List<object> swappingList = m_InjectInstances_TMPBuffer;
            m_InjectInstances_TMPBuffer = m_InstancesToInject; // At the beginning of the function execution the result of Resolve ... are put in a temporary buffer list and swapped with the old ones. That way if there are new calls to AutoInject, InjectTo after the injection has started; that calls are put in a new list and are processed in the next round. This could for instance happen if an instance that awaits injection of a dependency in exactly that frame directly calls something like audioService.Play; or in any other context invokes something context related.
            m_InstancesToInject = swappingList;

            // Retries go through AutoInject into m_InstancesToInject, not into the list being
            // iterated, so the loop never modifies the collection it enumerates.
            foreach(object entry in m_InjectInstances_TMPBuffer)
            {
                bool injectionSuccess = InjectInstance(entry);
                if(!injectionSuccess) //Not all of the dependencies have been resolved successfully, retry in the next round.
                {
                    AutoInject(entry);
                }
            }
        }

        #endregion

        #region Callbacks

        void OnInstanceUnregistered(object instance)
        {
            Type type = instance.GetType();
            // Uses the same lookup rule as CallInjectedOn: a parameterless method found by name,
            // public or not.
            MethodInfo method = type.GetMethod("OnRemovedFromContext", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.FlattenHierarchy, null, new Type[0], new ParameterModifier[0]);
            if (method != null)
            {
                method.Invoke(instance, new object[] { });
            }
        }

        #endregion
    }
}
