// Stand-in for Unity's player loop and object registry (internal): keeps every live GameObject and
// component, sends the lifecycle messages by reflection (any visibility), runs coroutines and
// Invokes, defers Destroy to the end of the frame, and steps one frame at a time for the Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal const int DontDestroySceneHandle = -1;
        internal const int PrefabSceneHandle = -2;
        private const double k_TimeEpsilon = 1e-6;
        private const BindingFlags k_DeclaredInstance = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        private enum Phase
        {
            FixedUpdate,
            Update,
            EndOfFrame
        }

        private sealed class InvokeEntry
        {
            public MonoBehaviour Owner;
            public string Method;
            public double Due;
        }

        private static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        private static readonly List<Component> s_Components = new List<Component>();
        private static readonly List<Component> s_PendingAwake = new List<Component>();
        private static int s_DeferDepth;
        private static readonly List<Object> s_DestroyQueue = new List<Object>();
        private static readonly List<KeyValuePair<Object, double>> s_DelayedDestroys = new List<KeyValuePair<Object, double>>();
        private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        private static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        private static int s_PassStamp;
        internal static bool s_InFrame;

        private static readonly Dictionary<(Type, string), MethodInfo> s_LifecycleMethods = new Dictionary<(Type, string), MethodInfo>();
        private static readonly Dictionary<(Type, string, Type, bool), MethodInfo> s_MessageMethods = new Dictionary<(Type, string, Type, bool), MethodInfo>();

        // ---- registry ----

        internal static void RegisterGameObject(GameObject go)
        {
            s_GameObjects.Add(go);
        }

        internal static void Attach(GameObject go, Component c)
        {
            c.m_GameObject = go;
            go.m_Components.Add(c);
            s_Components.Add(c);
        }

        internal static List<GameObject> LiveGameObjects()
        {
            List<GameObject> result = new List<GameObject>(s_GameObjects.Count);
            foreach (GameObject go in s_GameObjects)
            {
                if (!go.m_Destroyed)
                {
                    result.Add(go);
                }
            }
            return result;
        }

        // The GameObject and all its descendants, parents before children.
        internal static List<GameObject> Subtree(GameObject go)
        {
            List<GameObject> result = new List<GameObject>();
            AddSubtree(go.m_Transform, result);
            return result;
        }

        private static void AddSubtree(Transform t, List<GameObject> result)
        {
            result.Add(t.m_GameObject);
            foreach (Transform child in t.m_Children)
            {
                AddSubtree(child, result);
            }
        }

        internal static List<Object> FindObjects(Type type, bool firstOnly)
        {
            List<Object> result = new List<Object>();
            if (type == typeof(GameObject))
            {
                foreach (GameObject go in s_GameObjects)
                {
                    if (go.activeInHierarchy)
                    {
                        result.Add(go);
                        if (firstOnly)
                        {
                            break;
                        }
                    }
                }
                return result;
            }
            foreach (Component c in s_Components)
            {
                if (!c.m_Destroyed && type.IsInstanceOfType(c) && c.m_GameObject.activeInHierarchy)
                {
                    result.Add(c);
                    if (firstOnly)
                    {
                        break;
                    }
                }
            }
            return result;
        }

        // ---- components and lifecycle ----

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (go.m_Destroyed)
            {
                Debug.LogError("AddComponent on a destroyed GameObject " + go.name);
                return null;
            }
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("AddComponent asking for invalid type " + type);
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return go.m_Transform.GetType() == type ? go.m_Transform : ReplaceTransform(go, type);
            }
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type required in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                {
                    if (required != null && !required.IsAbstract && go.GetComponent(required) == null)
                    {
                        AddComponent(go, required);
                    }
                }
            }
            Component c = CreateComponent(type);
            Cloner.FillSerializedDefaults(c, 0);
            Attach(go, c);
            OnComponentAdded(c);
            return c;
        }

        internal static Component CreateComponent(Type type)
        {
            try
            {
                return (Component)Activator.CreateInstance(type, true);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException ?? e;
            }
        }

        // A Transform subclass (RectTransform) takes the place of the Transform: pose, parent and
        // children are kept; the old Transform counts as destroyed.
        internal static Transform ReplaceTransform(GameObject go, Type type, bool notify = true)
        {
            Transform old = go.m_Transform;
            Transform t = (Transform)CreateComponent(type);
            t.m_GameObject = go;
            t.m_LocalPosition = old.m_LocalPosition;
            t.m_LocalRotation = old.m_LocalRotation;
            t.m_LocalScale = old.m_LocalScale;
            t.m_Parent = old.m_Parent;
            if (t.m_Parent != null)
            {
                t.m_Parent.m_Children[t.m_Parent.m_Children.IndexOf(old)] = t;
            }
            t.m_Children = old.m_Children;
            foreach (Transform child in t.m_Children)
            {
                child.m_Parent = t;
            }
            old.m_Children = new List<Transform>();
            old.m_Parent = null;
            old.m_Destroyed = true;
            go.m_Components[go.m_Components.IndexOf(old)] = t;
            go.m_Transform = t;
            s_Components.Add(t);
            if (notify)
            {
                OnComponentAdded(t);
            }
            return t;
        }

        internal static bool IsEnabled(Component c)
        {
            Behaviour b = c as Behaviour;
            return b == null || b.m_Enabled;
        }

        internal static void OnComponentAdded(Component c)
        {
            if (s_DeferDepth > 0)
            {
                s_PendingAwake.Add(c);
                return;
            }
            if (c.m_GameObject.activeInHierarchy)
            {
                AwakeAndEnable(c);
            }
        }

        private static void AwakeAndEnable(Component c)
        {
            if (c.m_Destroyed)
            {
                return;
            }
            if (!c.m_Awoken)
            {
                c.m_Awoken = true;
                SendToObject(c, "Awake");
            }
            if (c.m_Destroyed || !c.m_GameObject.activeInHierarchy)
            {
                return;
            }
            if (!c.m_EnableCalled && IsEnabled(c))
            {
                c.m_EnableCalled = true;
                SendToObject(c, "OnEnable");
            }
        }

        private static void DisableIfEnabled(Component c)
        {
            if (c.m_EnableCalled)
            {
                c.m_EnableCalled = false;
                SendToObject(c, "OnDisable");
            }
        }

        internal static void OnEnabledChanged(Behaviour b)
        {
            if (b.m_Destroyed || b.m_GameObject == null)
            {
                return;
            }
            if (!b.m_Enabled)
            {
                DisableIfEnabled(b);
            }
            else if (b.m_Awoken && !b.m_EnableCalled && b.m_GameObject.activeInHierarchy)
            {
                b.m_EnableCalled = true;
                SendToObject(b, "OnEnable");
            }
        }

        // Called after anything that may change go's activeInHierarchy (SetActive, SetParent).
        internal static void OnHierarchyActiveChanged(GameObject go, bool wasActive)
        {
            bool isActive = go.activeInHierarchy;
            if (isActive == wasActive)
            {
                return;
            }
            List<Component> components = new List<Component>();
            foreach (GameObject g in Subtree(go))
            {
                components.AddRange(g.m_Components);
            }
            if (isActive)
            {
                if (s_DeferDepth > 0)
                {
                    s_PendingAwake.AddRange(components);
                    return;
                }
                foreach (Component c in components)
                {
                    if (!c.m_Destroyed && c.m_GameObject.activeInHierarchy)
                    {
                        AwakeAndEnable(c);
                    }
                }
            }
            else
            {
                foreach (Component c in components)
                {
                    DisableIfEnabled(c);
                }
                foreach (Component c in components)
                {
                    if (c is MonoBehaviour mb)
                    {
                        StopAllCoroutines(mb);
                    }
                }
            }
        }

        // Inside BeginDefer/EndDefer (scene building), Awake/OnEnable wait until EndDefer, so the
        // builder can set fields first, as a scene load does.
        internal static void BeginDefer()
        {
            s_DeferDepth++;
        }

        internal static void EndDefer()
        {
            if (--s_DeferDepth > 0)
            {
                return;
            }
            while (s_PendingAwake.Count > 0)
            {
                Component[] pending = s_PendingAwake.ToArray();
                s_PendingAwake.Clear();
                foreach (Component c in pending)
                {
                    if (!c.m_Destroyed && c.m_GameObject.activeInHierarchy)
                    {
                        AwakeAndEnable(c);
                    }
                }
            }
        }

        // ---- messages ----

        private static MethodInfo LifecycleMethod(Type type, string name)
        {
            MethodInfo found;
            if (s_LifecycleMethods.TryGetValue((type, name), out found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object) && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(k_DeclaredInstance))
                {
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == 0)
                    {
                        found = m;
                        break;
                    }
                }
            }
            s_LifecycleMethods[(type, name)] = found;
            return found;
        }

        // A method taking the argument (or nothing); the most derived declaration wins.
        private static MethodInfo MessageMethod(Type type, string name, object arg, bool hasArg)
        {
            Type argType = arg != null ? arg.GetType() : null;
            MethodInfo found;
            if (s_MessageMethods.TryGetValue((type, name, argType, hasArg), out found))
            {
                return found;
            }
            MethodInfo noParam = null;
            MethodInfo oneParam = null;
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(k_DeclaredInstance))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition)
                    {
                        continue;
                    }
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0 && noParam == null)
                    {
                        noParam = m;
                    }
                    else if (ps.Length == 1 && oneParam == null && (arg == null || ps[0].ParameterType.IsInstanceOfType(arg)))
                    {
                        oneParam = m;
                    }
                }
            }
            // When no argument is sent and there is only a one-parameter method, that method is
            // still chosen, and Call passes it null or the parameter type's default. Unity logs
            // that the function requires a parameter instead of calling it.
            found = hasArg ? (oneParam ?? noParam) : (noParam ?? oneParam);
            s_MessageMethods[(type, name, argType, hasArg)] = found;
            return found;
        }

        private static object Call(object target, MethodInfo m, object arg)
        {
            object[] args = null;
            ParameterInfo[] ps = m.GetParameters();
            if (ps.Length == 1)
            {
                object a = arg;
                if (a == null && ps[0].ParameterType.IsValueType)
                {
                    a = Activator.CreateInstance(ps[0].ParameterType);
                }
                args = new object[] { a };
            }
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e, target as Object);
            }
            catch (Exception e)
            {
                Debug.LogException(e, target as Object);
            }
            return null;
        }

        // Sends a no-argument message to one object; returns what the method returned.
        internal static object SendToObject(object target, string name)
        {
            MethodInfo m = LifecycleMethod(target.GetType(), name);
            return m != null ? Call(target, m, null) : null;
        }

        // SendMessage: every component of an active GameObject (enabled or not, as in Unity).
        internal static bool SendMessage(GameObject go, string name, object value, bool hasArg, SendMessageOptions options)
        {
            bool received = false;
            if (!go.m_Destroyed && go.activeInHierarchy)
            {
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (c.m_Destroyed)
                    {
                        continue;
                    }
                    MethodInfo m = MessageMethod(c.GetType(), name, value, hasArg);
                    if (m != null)
                    {
                        received = true;
                        Call(c, m, value);
                    }
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + name + " has no receiver!");
            }
            return received;
        }

        // A message to every awake component of every active GameObject (OnApplicationQuit...).
        internal static void BroadcastAll(string name, object arg, bool hasArg)
        {
            foreach (Component c in s_Components.ToArray())
            {
                if (c.m_Destroyed || !c.m_Awoken || !c.m_GameObject.activeInHierarchy)
                {
                    continue;
                }
                MethodInfo m = MessageMethod(c.GetType(), name, arg, hasArg);
                if (m != null)
                {
                    Call(c, m, arg);
                }
            }
        }

        // Update/FixedUpdate/LateUpdate: started components that are active and enabled.
        private static void Dispatch(string name)
        {
            // Components are called in the order they entered the registry.
            // [DefaultExecutionOrder] and the script execution order are not consulted here,
            // although Unity orders these calls by them.
            foreach (Component c in s_Components.ToArray())
            {
                if (c.m_Destroyed || !c.m_Started || !c.m_EnableCalled)
                {
                    continue;
                }
                MethodInfo m = LifecycleMethod(c.GetType(), name);
                if (m != null)
                {
                    Call(c, m, null);
                }
            }
        }

        // Start, once, before the first Update of each component that is active and enabled.
        private static void RunStarts()
        {
            foreach (Component c in s_Components.ToArray())
            {
                if (c.m_Destroyed || c.m_Started || !c.m_EnableCalled || !c.m_GameObject.activeInHierarchy)
                {
                    continue;
                }
                c.m_Started = true;
                object result = SendToObject(c, "Start");
                if (result is IEnumerator routine && c is MonoBehaviour mb && !mb.m_Destroyed && mb.gameObject.activeInHierarchy)
                {
                    Begin(mb, routine);
                }
            }
        }

        // ---- destruction ----

        internal static void Destroy(Object obj, float t)
        {
            if (obj == null)
            {
                return;
            }
            if (t > 0f)
            {
                s_DelayedDestroys.Add(new KeyValuePair<Object, double>(obj, Time.s_Time + t));
                return;
            }
            if (!obj.m_DestroyQueued)
            {
                obj.m_DestroyQueued = true;
                s_DestroyQueue.Add(obj);
            }
        }

        private static void ProcessDestroys()
        {
            for (int i = s_DelayedDestroys.Count - 1; i >= 0; --i)
            {
                if (Time.s_Time + k_TimeEpsilon >= s_DelayedDestroys[i].Value)
                {
                    Object obj = s_DelayedDestroys[i].Key;
                    s_DelayedDestroys.RemoveAt(i);
                    Destroy(obj, 0f);
                }
            }
            while (s_DestroyQueue.Count > 0)
            {
                Object[] queue = s_DestroyQueue.ToArray();
                s_DestroyQueue.Clear();
                foreach (Object obj in queue)
                {
                    DestroyNow(obj);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.m_Destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                DestroyGameObject(go);
            }
            else if (obj is Transform t && t.m_GameObject != null && !t.m_GameObject.m_Destroyed)
            {
                obj.m_DestroyQueued = false;
                Debug.LogError("Can't destroy Transform component of '" + t.name + "'. Destroy the GameObject instead.");
            }
            else if (obj is Component c)
            {
                DestroyComponent(c);
            }
            else
            {
                if (obj is ScriptableObject)
                {
                    SendToObject(obj, "OnDisable");
                    SendToObject(obj, "OnDestroy");
                }
                obj.m_Destroyed = true;
            }
        }

        private static void DestroyGameObject(GameObject go)
        {
            List<GameObject> all = Subtree(go);
            List<Component> components = new List<Component>();
            foreach (GameObject g in all)
            {
                components.AddRange(g.m_Components);
            }
            foreach (Component c in components)
            {
                DisableIfEnabled(c);
            }
            foreach (Component c in components)
            {
                if (c.m_Awoken && !c.m_Destroyed)
                {
                    SendToObject(c, "OnDestroy");
                }
            }
            foreach (Component c in components)
            {
                if (c is MonoBehaviour mb)
                {
                    StopAllCoroutines(mb);
                    CancelInvokes(mb);
                }
                c.m_Destroyed = true;
            }
            Transform parent = go.m_Transform.m_Parent;
            if (parent != null)
            {
                parent.m_Children.Remove(go.m_Transform);
                go.m_Transform.m_Parent = null;
            }
            foreach (GameObject g in all)
            {
                g.m_Destroyed = true;
            }
        }

        private static void DestroyComponent(Component c)
        {
            DisableIfEnabled(c);
            if (c.m_Awoken)
            {
                SendToObject(c, "OnDestroy");
            }
            if (c is MonoBehaviour mb)
            {
                StopAllCoroutines(mb);
                CancelInvokes(mb);
            }
            c.m_Destroyed = true;
            c.m_GameObject.m_Components.Remove(c);
        }

        // Scene unloading: every root in one of the given scenes is destroyed at once.
        internal static void DestroyRootsInScenes(ICollection<int> sceneHandles)
        {
            foreach (GameObject go in s_GameObjects.ToArray())
            {
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null && sceneHandles.Contains(go.m_SceneHandle))
                {
                    DestroyGameObject(go);
                }
            }
        }

        // ---- coroutines and Invoke ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                Debug.LogError("StartCoroutine: the routine is null");
                return null;
            }
            if (owner.m_Destroyed || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            return Begin(owner, routine);
        }

        private static Coroutine Begin(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine(owner, routine);
            s_Coroutines.Add(co);
            Advance(co);
            return co;
        }

        // Runs the coroutine to its next yield and records what it waits for.
        private static void Advance(Coroutine co)
        {
            while (!co.m_Done)
            {
                bool more;
                try
                {
                    more = co.m_Routine.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e, co.m_Owner);
                    Finish(co);
                    return;
                }
                if (co.m_Done)
                {
                    return;
                }
                if (!more)
                {
                    Finish(co);
                    return;
                }
                object yielded = co.m_Routine.Current;
                Coroutine inner = yielded as Coroutine;
                if (inner == null && yielded is IEnumerator nested)
                {
                    inner = Begin(co.m_Owner, nested);
                    inner.m_Implicit = true;
                }
                if (inner != null)
                {
                    if (inner.m_Done)
                    {
                        continue;
                    }
                    Wait(co, Coroutine.WaitKind.Coroutine, inner);
                    inner.m_Waiters.Add(co);
                    return;
                }
                if (yielded is WaitForSeconds seconds)
                {
                    Wait(co, Coroutine.WaitKind.Seconds, null);
                    co.m_Until = Time.s_Time + seconds.m_Seconds;
                }
                else if (yielded is WaitForFixedUpdate)
                {
                    Wait(co, Coroutine.WaitKind.FixedUpdate, null);
                }
                else if (yielded is WaitForEndOfFrame)
                {
                    Wait(co, Coroutine.WaitKind.EndOfFrame, null);
                }
                else if (yielded is AsyncOperation operation)
                {
                    Wait(co, Coroutine.WaitKind.AsyncOperation, operation);
                }
                else
                {
                    Wait(co, Coroutine.WaitKind.NextFrame, null);
                }
                return;
            }
        }

        private static void Wait(Coroutine co, Coroutine.WaitKind kind, object target)
        {
            co.m_Kind = kind;
            co.m_Target = target;
            co.m_Frame = Time.frameCount;
            co.m_Stamp = s_PassStamp;
        }

        private static void Finish(Coroutine co)
        {
            co.m_Done = true;
            co.m_Kind = Coroutine.WaitKind.None;
            ReleaseWaiters(co);
        }

        // Coroutines waiting on a finished (or stopped) one resume at once.
        private static void ReleaseWaiters(Coroutine co)
        {
            Coroutine[] waiters = co.m_Waiters.ToArray();
            co.m_Waiters.Clear();
            foreach (Coroutine w in waiters)
            {
                if (!w.m_Done && w.m_Kind == Coroutine.WaitKind.Coroutine && ReferenceEquals(w.m_Target, co) && !w.m_Owner.m_Destroyed)
                {
                    Advance(w);
                }
            }
        }

        private static void Stop(List<Coroutine> list)
        {
            foreach (Coroutine co in list)
            {
                MarkStopped(co);
            }
            foreach (Coroutine co in list)
            {
                ReleaseWaiters(co);
            }
        }

        // A stopped coroutine also stops the nested routine it was running (yield return IEnumerator).
        private static void MarkStopped(Coroutine co)
        {
            if (co.m_Done)
            {
                return;
            }
            co.m_Done = true;
            if (co.m_Kind == Coroutine.WaitKind.Coroutine && co.m_Target is Coroutine inner && inner.m_Implicit)
            {
                MarkStopped(inner);
            }
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            List<Coroutine> list = new List<Coroutine>();
            foreach (Coroutine co in s_Coroutines)
            {
                if (!co.m_Done && ReferenceEquals(co.m_Owner, owner) && ReferenceEquals(co.m_Routine, routine))
                {
                    list.Add(co);
                }
            }
            Stop(list);
        }

        internal static void StopCoroutine(Coroutine co)
        {
            if (co != null && !co.m_Done)
            {
                Stop(new List<Coroutine> { co });
            }
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            List<Coroutine> list = new List<Coroutine>();
            foreach (Coroutine co in s_Coroutines)
            {
                if (!co.m_Done && ReferenceEquals(co.m_Owner, owner))
                {
                    list.Add(co);
                }
            }
            Stop(list);
        }

        private static void RunCoroutines(Phase phase)
        {
            int stamp = ++s_PassStamp;
            int frame = Time.frameCount;
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.m_Done)
                {
                    continue;
                }
                if (co.m_Owner.m_Destroyed)
                {
                    co.m_Done = true;
                    continue;
                }
                bool ready;
                switch (phase)
                {
                    case Phase.FixedUpdate:
                        ready = co.m_Kind == Coroutine.WaitKind.FixedUpdate && co.m_Stamp < stamp;
                        break;
                    case Phase.EndOfFrame:
                        ready = co.m_Kind == Coroutine.WaitKind.EndOfFrame && co.m_Stamp < stamp;
                        break;
                    default:
                        ready = (co.m_Kind == Coroutine.WaitKind.NextFrame && co.m_Frame < frame)
                            || (co.m_Kind == Coroutine.WaitKind.Seconds && co.m_Frame < frame && Time.s_Time + k_TimeEpsilon >= co.m_Until)
                            || (co.m_Kind == Coroutine.WaitKind.AsyncOperation && co.m_Stamp < stamp && ((AsyncOperation)co.m_Target).isDone);
                        break;
                }
                if (ready)
                {
                    Advance(co);
                }
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay)
        {
            s_Invokes.Add(new InvokeEntry { Owner = owner, Method = method, Due = Time.s_Time + delay });
        }

        internal static void CancelInvokes(MonoBehaviour owner)
        {
            s_Invokes.RemoveAll(e => ReferenceEquals(e.Owner, owner));
        }

        private static void RunInvokes()
        {
            foreach (InvokeEntry entry in s_Invokes.ToArray())
            {
                if (entry.Owner.m_Destroyed)
                {
                    s_Invokes.Remove(entry);
                    continue;
                }
                if (Time.s_Time + k_TimeEpsilon < entry.Due)
                {
                    continue;
                }
                s_Invokes.Remove(entry);
                MethodInfo m = LifecycleMethod(entry.Owner.GetType(), entry.Method);
                if (m == null)
                {
                    Debug.LogError("Trying to Invoke method: " + entry.Owner.GetType().Name + "." + entry.Method + " couldn't be called.");
                }
                else
                {
                    Call(entry.Owner, m, null);
                }
            }
        }

        // ---- the frame ----

        internal static void RunFrame(float deltaTime)
        {
            s_InFrame = true;
            try
            {
                Time.BeginFrame(deltaTime);
                Input.BeginFrame();
                RunStarts();
                int steps = 0;
                // A frame runs at most 50 fixed steps, however large the backlog is. Unity bounds
                // this catch-up by Time.maximumDeltaTime rather than by a count of steps.
                while (Time.FixedStepDue() && steps < 50)
                {
                    Time.BeginFixedStep();
                    try
                    {
                        Dispatch("FixedUpdate");
                        try
                        {
                            Physics.Simulate(Time.fixedDeltaTime);
                        }
                        catch (Exception e)
                        {
                            Debug.LogException(e);
                        }
                        RunCoroutines(Phase.FixedUpdate);
                    }
                    finally
                    {
                        Time.EndFixedStep();
                    }
                    steps++;
                }
                Dispatch("Update");
                SceneManagement.SceneManager.UpdateAsyncOperations();
                RunCoroutines(Phase.Update);
                RunInvokes();
                Dispatch("LateUpdate");
                ProcessDestroys();
                RunCoroutines(Phase.EndOfFrame);
                ProcessDestroys();
                SceneManagement.SceneManager.ProcessPendingLoads();
                if (Application.s_QuitRequested)
                {
                    Quit();
                }
                Compact();
                Input.EndFrame();
            }
            finally
            {
                s_InFrame = false;
            }
        }

        // OnApplicationQuit to everything, PlayerPrefs saved; the loop stops stepping afterwards.
        internal static void Quit()
        {
            if (Application.s_HasQuit)
            {
                return;
            }
            Application.s_QuitRequested = true;
            Application.s_HasQuit = true;
            // Quit itself sends only OnApplicationQuit, with no OnDisable or OnDestroy. In Unity,
            // quitting also destroys the scene's objects, which sends both.
            BroadcastAll("OnApplicationQuit", null, false);
            PlayerPrefs.Save();
        }

        private static void Compact()
        {
            s_GameObjects.RemoveAll(go => go.m_Destroyed);
            s_Components.RemoveAll(c => c.m_Destroyed);
            s_Coroutines.RemoveAll(co => co.m_Done);
        }

        // A fresh world: every object destroyed (OnDisable/OnDestroy sent), queues emptied.
        internal static void Reset()
        {
            s_DeferDepth = 0;
            s_PendingAwake.Clear();
            foreach (GameObject go in s_GameObjects.ToArray())
            {
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null)
                {
                    DestroyGameObject(go);
                }
            }
            foreach (GameObject go in s_GameObjects)
            {
                go.m_Destroyed = true;
            }
            foreach (Component c in s_Components)
            {
                c.m_Destroyed = true;
            }
            s_GameObjects.Clear();
            s_Components.Clear();
            s_DestroyQueue.Clear();
            s_DelayedDestroys.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_PassStamp = 0;
            s_InFrame = false;
        }
    }
}
