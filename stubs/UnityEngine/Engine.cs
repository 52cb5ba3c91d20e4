/*
 * Stand-in for the Unity player loop, which these machines lack. It keeps the scene graph, runs the
 * message methods in Unity's order (Awake, OnEnable, Start before the first Update, the trigger
 * events (Triggers.cs), Update, the animators' clips and their events (Animation.cs), LateUpdate,
 * each camera's OnPostRender, OnGUI for each key event, OnDisable, OnDestroy),
 * coroutines, Destroy at the end of the frame, scene loads, and Instantiate with serialized-field
 * copies. The host drives it frame by frame.
 * Physics beyond trigger overlaps, rendering and the editor are left out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Engine
    {
        public const int DontDestroyScene = -1;
        internal static readonly List<Transform> roots = new List<Transform>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> methodCache = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        private static int suspended;
        internal static int activeScene = -1;

        /// <summary>Set while the host builds a prefab or other asset: objects made then belong to no scene.</summary>
        internal static bool BuildingAsset { get; private set; }

        /// <summary>Builds an asset (a prefab): its objects run no message methods and are found by no search.</summary>
        public static T CreateAsset<T>(Func<T> build)
        {
            bool was = BuildingAsset;
            BuildingAsset = true;
            try
            {
                return build();
            }
            finally
            {
                BuildingAsset = was;
            }
        }

        /// <summary>Every GameObject in the loaded scenes, in hierarchy order.</summary>
        public static IEnumerable<GameObject> AllGameObjects()
        {
            foreach (Transform root in roots.ToArray())
            {
                if (root.gameObject.isAsset || root.destroyed) continue;
                foreach (Transform t in root.SelfAndDescendants(true)) yield return t.gameObject;
            }
        }

        /// <summary>Resets the whole player: every object, scene, time and input state.</summary>
        public static void Reset()
        {
            roots.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            pendingStart.Clear();
            suspended = 0;
            activeScene = -1;
            SceneManagement.SceneManager.Reset();
            Time.Reset();
            Input.Reset();
            Resources.Reset();
            Triggers.Reset();
        }

        #region Components and lifecycle

        internal static Component Attach(GameObject go, Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.owner = go;
            go.components.Add(c);
            InitSerializedFields(c, c.GetType(), 0);
            return c;
        }

        internal static void ComponentAdded(Component c)
        {
            if (suspended == 0 && c.gameObject.activeInHierarchy) Awaken(c);
        }

        private static void Awaken(Component c)
        {
            if (c.destroyed) return;
            if (!c.awoken)
            {
                c.awoken = true;
                Call(c, "Awake", null);
            }
            if (c is Behaviour b && b.enabledValue && !c.onEnableCalled && !c.destroyed && c.gameObject.activeInHierarchy)
            {
                c.onEnableCalled = true;
                Call(c, "OnEnable", null);
                if (c is MonoBehaviour mb && !mb.started) pendingStart.Add(mb);
            }
        }

        private static void Disable(Component c)
        {
            if (c.onEnableCalled)
            {
                c.onEnableCalled = false;
                Call(c, "OnDisable", null);
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!b.awoken || !b.gameObject.activeInHierarchy) return;
            if (b.enabledValue) Awaken(b);
            else Disable(b);
        }

        internal static void HierarchyActivated(GameObject go)
        {
            if (suspended > 0) return;
            foreach (Transform t in go.transform.SelfAndDescendants(false))
            {
                foreach (Component c in t.gameObject.components.ToArray())
                {
                    if (t.gameObject.activeInHierarchy) Awaken(c);
                }
            }
        }

        internal static void HierarchyDeactivating(GameObject go)
        {
            foreach (Transform t in go.transform.SelfAndDescendants(false).ToList())
            {
                foreach (Component c in t.gameObject.components.ToArray())
                {
                    Disable(c);
                    if (c is MonoBehaviour mb) StopCoroutines(mb);
                }
            }
        }

        internal static void Destroy(Object obj)
        {
            if (!ReferenceEquals(obj, null)) destroyQueue.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray().Reverse()) DestroyComponent(c);
                Transform t = go.transform;
                if (t.parentValue != null) t.parentValue.children.Remove(t);
                else roots.Remove(t);
                go.destroyed = true;
            }
            else if (obj is Transform tr)
            {
                // Destroying a Transform here destroys its whole GameObject. Unity refuses to
                // destroy a Transform component and logs an error instead.
                DestroyNow(tr.gameObject);
            }
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            Disable(c);
            if (c is MonoBehaviour mb) StopCoroutines(mb);
            if (c.awoken) Call(c, "OnDestroy", null);
            c.destroyed = true;
        }

        #endregion

        #region Messages

        private static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            Dictionary<string, MethodInfo> cache;
            if (!methodCache.TryGetValue(type, out cache)) methodCache[type] = cache = new Dictionary<string, MethodInfo>();
            string key = name + "/" + parameters;
            MethodInfo method;
            if (cache.TryGetValue(key, out method)) return method;
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters && !m.IsGenericMethodDefinition);
                if (method != null) break;
            }
            cache[key] = method;
            return method;
        }

        /// <summary>Calls a message method by name on a component, as Unity does: exceptions are logged, and one that returns IEnumerator runs as a coroutine.</summary>
        internal static void Call(Component c, string name, object[] args)
        {
            MethodInfo method = FindMethod(c.GetType(), name, args == null ? 0 : args.Length);
            if (method == null) return;
            try
            {
                // Here any message method that returns IEnumerator becomes a coroutine, Update and
                // LateUpdate included. Unity runs Start and a few event messages this way, but it
                // does not start a coroutine for an Update that returns IEnumerator.
                if (method.Invoke(c, args) is IEnumerator routine && c is MonoBehaviour mb) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static bool Message(Component c, string name, object value)
        {
            if (FindMethod(c.GetType(), name, 1) != null)
            {
                Call(c, name, new[] { value });
                return true;
            }
            if (FindMethod(c.GetType(), name, 0) != null)
            {
                Call(c, name, null);
                return true;
            }
            return false;
        }

        /// <summary>Sends a message method (OnApplicationPause, OnApplicationFocus, OnApplicationQuit...) to every active behaviour.</summary>
        public static void Broadcast(string name, params object[] args)
        {
            foreach (Component c in ActiveBehaviours())
            {
                if (FindMethod(c.GetType(), name, args.Length) != null) Call(c, name, args.Length == 0 ? null : args);
            }
        }

        private static List<Behaviour> ActiveBehaviours()
        {
            var list = new List<Behaviour>();
            foreach (GameObject go in AllGameObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                {
                    if (c is Behaviour b && b.enabledValue && b.awoken && !b.destroyed) list.Add(b);
                }
            }
            return list;
        }

        #endregion

        #region Frame loop

        /// <summary>Runs one frame: Start, Update, coroutines, LateUpdate, end of frame, destroys, scene loads.</summary>
        public static void Frame()
        {
            Time.Advance();
            Input.BeginFrame();
            RunStarts();
            Triggers.Step();
            // This loop has no FixedUpdate pass. Unity calls FixedUpdate zero or more times per
            // frame from the fixed timestep, but components here never receive it.
            foreach (Behaviour b in ActiveBehaviours())
            {
                if (b is MonoBehaviour mb && mb.started && mb.isActiveAndEnabled) Call(mb, "Update", null);
            }
            RunCoroutines(false);
            List<Behaviour> behaviours = ActiveBehaviours();
            foreach (Behaviour b in behaviours)
            {
                if (b is Animator animator && animator.isActiveAndEnabled) animator.Advance();
            }
            foreach (Behaviour b in behaviours)
            {
                if (b is MonoBehaviour mb && mb.started && mb.isActiveAndEnabled) Call(mb, "LateUpdate", null);
            }
            foreach (Behaviour b in ActiveBehaviours())
            {
                if (!(b is Camera camera) || !camera.isActiveAndEnabled) continue;
                foreach (MonoBehaviour mb in camera.GetComponents<MonoBehaviour>())
                {
                    if (mb.started && mb.isActiveAndEnabled) Call(mb, "OnPostRender", null);
                }
            }
            RunGui();
            RunCoroutines(true);
            // Queued destroys run only after LateUpdate, OnPostRender, OnGUI and the end-of-frame
            // coroutines. An object destroyed during Update therefore still receives OnPostRender
            // and OnGUI in the same frame, whereas Unity completes delayed destruction before
            // rendering.
            ProcessDestroyQueue();
            SceneManagement.SceneManager.ProcessPendingLoad();
            Input.EndFrame();
        }

        /// <summary>OnGUI once for each key event of the frame, with the event as Event.current.</summary>
        private static void RunGui()
        {
            // OnGUI runs once for each key event from Input, and not at all in a frame without
            // one. Unity also sends Layout and Repaint events, so it calls OnGUI at least twice in
            // every frame.
            foreach (Event e in Input.GuiEvents())
            {
                Event.current = e;
                foreach (Behaviour b in ActiveBehaviours())
                {
                    if (b is MonoBehaviour mb && mb.started && mb.isActiveAndEnabled) Call(mb, "OnGUI", null);
                }
            }
            Event.current = null;
        }

        private static void RunStarts()
        {
            while (pendingStart.Count > 0)
            {
                MonoBehaviour[] batch = pendingStart.ToArray();
                pendingStart.Clear();
                foreach (MonoBehaviour mb in batch)
                {
                    if (mb.started || mb.destroyed || !mb.isActiveAndEnabled) continue;
                    mb.started = true;
                    Call(mb, "Start", null);
                }
            }
        }

        private static void ProcessDestroyQueue()
        {
            Object[] due = destroyQueue.ToArray();
            destroyQueue.Clear();
            foreach (Object obj in due) DestroyNow(obj);
        }

        internal static void SuspendLifecycle()
        {
            suspended++;
        }

        internal static void ResumeLifecycle(IEnumerable<GameObject> objects)
        {
            suspended--;
            if (suspended > 0) return;
            foreach (GameObject go in objects.ToList())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray()) Awaken(c);
            }
        }

        #endregion

        #region Coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine(owner, routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        private static void Step(Coroutine co)
        {
            while (true)
            {
                bool more;
                try
                {
                    more = co.routine.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    more = false;
                }
                if (!more || co.stopped)
                {
                    Finish(co);
                    return;
                }
                object current = co.routine.Current;
                co.waitFrame = Time.frameCount;
                if (current is IEnumerator nested)
                {
                    current = StartCoroutine(co.owner, nested);
                }
                co.waitingFor = current;
                if (current is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
                else if (current is WaitForSecondsRealtime wr) co.resumeAt = Time.realtimeSinceStartup + wr.waitTime;
                if (current is Coroutine child && child.finished) continue;
                return;
            }
        }

        private static void Finish(Coroutine co)
        {
            co.finished = true;
            coroutines.Remove(co);
            foreach (Coroutine parent in coroutines.ToArray())
            {
                if (parent.waitingFor == co && !parent.stopped) Step(parent);
            }
        }

        private static bool Ready(Coroutine co, bool endOfFrame)
        {
            object w = co.waitingFor;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (w is Coroutine child) return child.finished;
            if (co.waitFrame >= Time.frameCount) return false;
            if (w is WaitForSeconds) return Time.time >= co.resumeAt;
            if (w is WaitForSecondsRealtime) return Time.realtimeSinceStartup >= co.resumeAt;
            if (w is CustomYieldInstruction custom) return !custom.keepWaiting;
            if (w is AsyncOperation op) return op.isDone;
            return true;
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.finished || co.stopped) continue;
                if (Ready(co, endOfFrame)) Step(co);
            }
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine co, IEnumerator routine)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.owner == owner && (c == co || (routine != null && c.routine == routine)))
                {
                    c.stopped = true;
                    Finish(c);
                }
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (ReferenceEquals(c.owner, owner))
                {
                    c.stopped = true;
                    Finish(c);
                }
            }
        }

        #endregion

        #region Serialized fields and Instantiate

        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
            if (f.DeclaringType.Assembly == typeof(Engine).Assembly) return true;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

        private static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (IsSerialized(f)) yield return f;
                }
            }
        }

        private static bool IsSerializableClass(Type type)
        {
            return type.IsClass && !type.IsAbstract && type.IsSerializable && !typeof(Object).IsAssignableFrom(type)
                && !typeof(Delegate).IsAssignableFrom(type) && type != typeof(string) && !type.IsArray;
        }

        private static object NewInstance(Type type)
        {
            ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(type);
        }

        /// <summary>Gives null serialized fields their empty values, as Unity's serializer does for a new component.</summary>
        private static void InitSerializedFields(object target, Type type, int depth)
        {
            if (depth > 7) return;
            foreach (FieldInfo f in SerializedFields(type))
            {
                if (f.DeclaringType.Assembly == typeof(Engine).Assembly && target is Component) continue;
                if (f.GetValue(target) != null) continue;
                Type ft = f.FieldType;
                object value = null;
                if (ft == typeof(string)) value = "";
                else if (ft.IsArray && ft.GetArrayRank() == 1) value = Array.CreateInstance(ft.GetElementType(), 0);
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) value = Activator.CreateInstance(ft);
                else if (typeof(Events.UnityEventBase).IsAssignableFrom(ft) && !ft.IsAbstract) value = Activator.CreateInstance(ft, true);
                else if (IsSerializableClass(ft))
                {
                    value = NewInstance(ft);
                    InitSerializedFields(value, ft, depth + 1);
                }
                if (value != null) f.SetValue(target, value);
            }
        }

        internal static Object Clone(Object original, Transform parent, bool worldSpace, Tuple<Vector3, Quaternion> placement)
        {
            if (ReferenceEquals(original, null)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject sourceRoot = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceRoot == null)
            {
                // An Object that is neither a GameObject nor a Component gets a shallow
                // MemberwiseClone here. Its arrays, lists and nested serializable instances stay
                // shared with the original, whereas Unity's Instantiate copies them through
                // serialization.
                Object copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var created = new List<GameObject>();
            SuspendLifecycle();
            GameObject root;
            try
            {
                root = CloneObjects(sourceRoot, map, created);
                root.name = sourceRoot.name + "(Clone)";
                foreach (var pair in map.ToArray())
                {
                    if (pair.Key is Component src && !(src is Transform)) CopyFields(src, pair.Value, src.GetType(), map, 0);
                    if (pair.Key is RectTransform rs)
                    {
                        var rd = (RectTransform)pair.Value;
                        rd.anchoredPosition = rs.anchoredPosition;
                        rd.sizeDelta = rs.sizeDelta;
                    }
                }
                Transform t = root.transform;
                if (parent != null) t.SetParent(parent, worldSpace && placement == null);
                if (placement != null)
                {
                    t.position = placement.Item1;
                    t.rotation = placement.Item2;
                }
                else if (parent != null && worldSpace)
                {
                    t.position = sourceRoot.transform.position;
                    t.rotation = sourceRoot.transform.rotation;
                }
            }
            finally
            {
                ResumeLifecycle(created);
            }
            return original is GameObject ? root : map[original];
        }

        private static GameObject CloneObjects(GameObject source, Dictionary<Object, Object> map, List<GameObject> created)
        {
            Type transformType = source.transform.GetType();
            var go = new GameObject(source.name, transformType == typeof(RectTransform) ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            created.Add(go);
            go.activeSelfValue = source.activeSelfValue;
            go.layer = source.layer;
            go.tag = source.tag;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component copy = Attach(go, c.GetType());
                if (c is Behaviour b) ((Behaviour)copy).enabledValue = b.enabledValue;
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CloneObjects(child.gameObject, map, created);
                Engine.roots.Remove(childCopy.transform);
                childCopy.transform.parentValue = go.transform;
                go.transform.children.Add(childCopy.transform);
            }
            return go;
        }

        private static void CopyFields(object source, object target, Type type, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in SerializedFields(type))
            {
                object value = f.GetValue(source);
                if (CanCopy(f.FieldType, value, f.DeclaringType.Assembly == typeof(Engine).Assembly)) f.SetValue(target, Copy(value, map, depth));
            }
        }

        private static bool CanCopy(Type type, object value, bool engineField)
        {
            if (engineField) return true;
            if (value == null || type.IsPrimitive || type.IsEnum || type == typeof(string) || type.IsValueType) return true;
            if (typeof(Object).IsAssignableFrom(type) || typeof(Events.UnityEventBase).IsAssignableFrom(type)) return true;
            if (type.IsArray) return true;
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return true;
            return IsSerializableClass(type);
        }

        private static object Copy(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null) return null;
            Type type = value.GetType();
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (type.IsPrimitive || type.IsEnum || value is string || value is decimal || value is Delegate) return value;
            if (depth > 10) return value;
            if (value is Events.UnityEventBase ev)
            {
                var copy = (Events.UnityEventBase)Activator.CreateInstance(type, true);
                copy.CopyListenersFrom(ev, target => target is Object t && map.TryGetValue(t, out Object m) ? m : target);
                return copy;
            }
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(Copy(array.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value) list.Add(Copy(item, map, depth + 1));
                return list;
            }
            if (type.IsValueType)
            {
                if (type.Assembly == typeof(Engine).Assembly || !type.IsSerializable) return value;
                object boxed = value;
                object copy = RuntimeHelpers.GetUninitializedObject(type);
                CopyFields(boxed, copy, type, map, depth + 1);
                return copy;
            }
            if (IsSerializableClass(type))
            {
                object copy = NewInstance(type);
                CopyFields(value, copy, type, map, depth + 1);
                return copy;
            }
            return value;
        }

        #endregion
    }
}
