// Stand-in for Unity's Instantiate (internal): clones a GameObject hierarchy the way Unity's
// serialization copies it. Serialized fields (public or [SerializeField], not static, readonly or
// [NonSerialized]; every field for the stand-ins' own types) are copied; plain serializable classes,
// structs, arrays and List<T> by value; references to Objects inside the source hierarchy point to
// their clones, others stay. Then OnAfterDeserialize, then Awake/OnEnable if active.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        private const int k_MaxDepth = 10;
        private const BindingFlags k_DeclaredInstance = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private static readonly Assembly s_StubAssembly = typeof(Object).Assembly;
        // Their state (identity, hierarchy, pose, enabled) is copied by hand, not field by field.
        private static readonly HashSet<Type> s_CoreTypes = new HashSet<Type>
        {
            typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(ScriptableObject), typeof(GameObject)
        };
        private static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, bool hasPose, Vector3 position, Quaternion rotation)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject;
            if (source == null && original is Component component)
            {
                source = component.gameObject;
            }
            if (source == null)
            {
                return CloneAsset(original);
            }

            foreach (GameObject g in Engine.Subtree(source))
            {
                foreach (Component c in g.m_Components.ToArray())
                {
                    if (c is ISerializationCallbackReceiver receiver)
                    {
                        Guard(receiver.OnBeforeSerialize, c);
                    }
                }
            }

            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CloneNode(source.m_Transform, null, map, pairs);
            root.name = source.name + "(Clone)";

            foreach (KeyValuePair<Component, Component> pair in pairs)
            {
                CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map, 0);
            }
            foreach (KeyValuePair<Component, Component> pair in pairs)
            {
                if (pair.Value is ISerializationCallbackReceiver receiver)
                {
                    Guard(receiver.OnAfterDeserialize, pair.Value);
                }
            }

            if (parent != null)
            {
                root.m_Transform.Reparent(parent, worldPositionStays);
            }
            if (hasPose)
            {
                root.m_Transform.position = position;
                root.m_Transform.rotation = rotation;
            }
            foreach (KeyValuePair<Component, Component> pair in pairs)
            {
                Engine.OnComponentAdded(pair.Value);
            }
            return map[original];
        }

        private static GameObject CloneNode(Transform src, Transform dstParent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject sg = src.m_GameObject;
            GameObject dg = new GameObject(sg.name);
            dg.m_Tag = sg.m_Tag;
            dg.m_Layer = sg.m_Layer;
            map[sg] = dg;

            Transform dt = dg.m_Transform;
            if (src.GetType() != typeof(Transform))
            {
                dt = Engine.ReplaceTransform(dg, src.GetType(), false);
            }
            dt.m_LocalPosition = src.m_LocalPosition;
            dt.m_LocalRotation = src.m_LocalRotation;
            dt.m_LocalScale = src.m_LocalScale;
            map[src] = dt;
            pairs.Add(new KeyValuePair<Component, Component>(src, dt));
            if (dstParent != null)
            {
                dt.m_Parent = dstParent;
                dstParent.m_Children.Add(dt);
            }
            dg.m_ActiveSelf = sg.m_ActiveSelf;

            foreach (Component c in sg.m_Components)
            {
                if (c is Transform)
                {
                    continue;
                }
                Component d = Engine.CreateComponent(c.GetType());
                Engine.Attach(dg, d);
                if (c is Behaviour sb)
                {
                    ((Behaviour)d).m_Enabled = sb.m_Enabled;
                }
                map[c] = d;
                pairs.Add(new KeyValuePair<Component, Component>(c, d));
            }
            foreach (Transform child in src.m_Children)
            {
                CloneNode(child, dt, map, pairs);
            }
            return dg;
        }

        // Non-GameObject Objects: a ScriptableObject is copied like a component; other assets
        // (materials, textures...) are copied member by member with their own collections.
        private static Object CloneAsset(Object original)
        {
            Type type = original.GetType();
            if (original is ScriptableObject)
            {
                ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
                Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
                map[original] = so;
                CopyFields(original, so, type, map, 0);
                so.name = original.name + "(Clone)";
                if (so is ISerializationCallbackReceiver receiver)
                {
                    Guard(receiver.OnAfterDeserialize, so);
                }
                Engine.SendToObject(so, "Awake");
                Engine.SendToObject(so, "OnEnable");
                return so;
            }
            Object clone = original.CloneIdentity();
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(k_DeclaredInstance))
                {
                    object value = f.GetValue(clone);
                    if (value is Array array)
                    {
                        f.SetValue(clone, array.Clone());
                    }
                    else if (value != null && value.GetType().IsGenericType && value.GetType().Namespace == "System.Collections.Generic")
                    {
                        try
                        {
                            f.SetValue(clone, Activator.CreateInstance(value.GetType(), value));
                        }
                        catch (MissingMethodException)
                        {
                        }
                    }
                }
            }
            clone.name = original.name + "(Clone)";
            return clone;
        }

        private static void Guard(Action action, Object context)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e, context);
            }
        }

        internal static void CopyFields(object src, object dst, Type type, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in SerializedFields(type))
            {
                f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
            }
        }

        // What Unity's serializer gives a new component of the game's: a null serialized string
        // reads "", a null array or List<T> empty, a null serializable class a new instance.
        internal static void FillSerializedDefaults(object target, int depth)
        {
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                if (f.DeclaringType.Assembly == s_StubAssembly)
                {
                    continue;
                }
                Type t = f.FieldType;
                object value = f.GetValue(target);
                if (value == null)
                {
                    if (t == typeof(string))
                    {
                        value = string.Empty;
                    }
                    else if (t.IsArray)
                    {
                        value = Array.CreateInstance(t.GetElementType(), 0);
                    }
                    else if (t.IsClass && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null && depth < k_MaxDepth)
                    {
                        value = Activator.CreateInstance(t);
                        FillSerializedDefaults(value, depth + 1);
                    }
                    f.SetValue(target, value);
                }
                else if (t.IsValueType && !t.IsPrimitive && !t.IsEnum && !IsSystemType(t) && depth < k_MaxDepth)
                {
                    FillSerializedDefaults(value, depth + 1);
                    f.SetValue(target, value);
                }
            }
        }

        private static FieldInfo[] SerializedFields(Type type)
        {
            FieldInfo[] fields;
            if (s_Fields.TryGetValue(type, out fields))
            {
                return fields;
            }
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && !s_CoreTypes.Contains(t); t = t.BaseType)
            {
                bool stub = t.Assembly == s_StubAssembly;
                foreach (FieldInfo f in t.GetFields(k_DeclaredInstance))
                {
                    if (f.IsLiteral || f.IsNotSerialized)
                    {
                        continue;
                    }
                    if (!stub && (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true))))
                    {
                        continue;
                    }
                    if (IsSerializableType(f.FieldType, stub))
                    {
                        list.Add(f);
                    }
                }
            }
            fields = list.ToArray();
            s_Fields[type] = fields;
            return fields;
        }

        private static bool IsSystemType(Type t)
        {
            return t.Namespace != null && (t.Namespace == "System" || t.Namespace.StartsWith("System."));
        }

        private static bool IsSerializableType(Type t, bool stub)
        {
            // A field typed as an interface or as object is never copied, and [SerializeReference]
            // is not looked at. Unity serializes such fields, and abstract-typed ones, when they
            // carry [SerializeReference].
            if (t.IsPointer || t.IsByRef || t == typeof(object) || t.IsInterface)
            {
                return false;
            }
            if (typeof(Delegate).IsAssignableFrom(t))
            {
                return stub;
            }
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                // Only the element type is checked, here and at the List<T> test below, so nested
                // containers such as int[][], List<int[]> or List<List<int>> are counted as
                // serialized and copied. Unity's serializer does not serialize nested containers
                // like these.
                return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), stub);
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializableType(t.GetGenericArguments()[0], stub);
            }
            if (IsSystemType(t))
            {
                // Any value type from a System namespace is copied for the game's fields,
                // DateTime, TimeSpan and Guid included. Unity's serializer skips those types.
                return t.IsValueType;
            }
            if (t.IsAbstract)
            {
                return false;
            }
            return stub || t.Assembly == s_StubAssembly || t.IsSerializable;
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null)
            {
                // A null value stays null in the clone. For the game's fields, Unity's round trip
                // through its serializer gives a null serialized string "", a null array or
                // List<T> an empty one, and a null serializable class a new instance.
                return null;
            }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string || value is decimal)
            {
                return value;
            }
            if (value is Object o)
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            if (value is Delegate d)
            {
                return Rebind(d, map);
            }
            if (value is Array source)
            {
                Type element = t.GetElementType();
                if (element.IsPrimitive || element.IsEnum || element == typeof(string))
                {
                    return source.Clone();
                }
                Array copy = Array.CreateInstance(element, source.Length);
                for (int i = 0; i < source.Length; ++i)
                {
                    copy.SetValue(CopyValue(source.GetValue(i), map, depth), i);
                }
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList sourceList = (IList)value;
                IList copy = (IList)Activator.CreateInstance(t, sourceList.Count);
                foreach (object item in sourceList)
                {
                    copy.Add(CopyValue(item, map, depth));
                }
                return copy;
            }
            if (IsSystemType(t))
            {
                return value;
            }
            if (depth >= k_MaxDepth)
            {
                return t.IsValueType ? value : null;
            }
            if (t.IsValueType)
            {
                // value is a fresh box holding a copy: its fields are replaced by deep copies in place.
                CopyFields(value, value, t, map, depth + 1);
                return value;
            }
            object plain;
            try
            {
                // The copy takes the value's runtime type, so an object of a derived class in a
                // field declared as its base keeps its own type and extra fields. Without
                // [SerializeReference], Unity writes such a field as the declared type and drops
                // the derived part.
                plain = Activator.CreateInstance(t, true);
            }
            catch (MissingMethodException)
            {
                plain = RuntimeHelpers.GetUninitializedObject(t);
            }
            CopyFields(value, plain, t, map, depth + 1);
            return plain;
        }

        // Listeners whose target is inside the cloned hierarchy are bound to the clone's counterpart.
        private static Delegate Rebind(Delegate d, Dictionary<Object, Object> map)
        {
            Delegate result = null;
            foreach (Delegate part in d.GetInvocationList())
            {
                Delegate bound = part;
                Object mapped;
                if (part.Target is Object target && map.TryGetValue(target, out mapped))
                {
                    bound = Delegate.CreateDelegate(part.GetType(), mapped, part.Method);
                }
                result = Delegate.Combine(result, bound);
            }
            return result;
        }
    }
}
