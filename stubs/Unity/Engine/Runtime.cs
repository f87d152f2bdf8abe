// The stand-in engine's host side (what Unity's player loop does): the scene's root objects,
// Awake/OnEnable/Start/Update/LateUpdate/OnDisable/OnDestroy by reflection, coroutines, Invoke,
// deferred Destroy, Instantiate as a deep copy with references remapped, simulated frame time,
// exceptions logged per call, and a world that can be torn down and started again.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using System.Threading;

namespace UnityEngine
{
    public static class Runtime
    {
        /// <summary>
        /// Every frame advances the simulated clock by exactly this step, unlike Unity, where the
        /// time between frames follows real time; for example, ten frames are always a third of a
        /// second.
        /// </summary>
        public const float FrameTime = 1f / 30f;

        static readonly List<GameObject> s_Roots = new List<GameObject>();
        static readonly List<MonoBehaviour> s_PendingStart = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, double>> s_Destroys = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();
        static Assembly[] s_GameAssemblies = new Assembly[0];

        [ThreadStatic] internal static GameObject ConstructingFor;
        internal static bool CreatingAsset;
        static bool s_SuppressRoot;

        internal static double s_Time;
        internal static int s_FrameCount;

        /// <summary>Every log line (Debug and what the stand-ins are asked) goes here; stderr by default.</summary>
        public static Action<string> LogHandler = line => Console.Error.WriteLine(line);

        public static void Log(string line) { LogHandler?.Invoke(line); }

        class InvokeEntry
        {
            public MonoBehaviour owner;
            public string method;
            public double due;
            public float repeat;
        }

        #region world
        /// <summary>Starts the world: settings from the environment, PlayerPrefs from the data folder.</summary>
        public static void Start(params Assembly[] gameAssemblies)
        {
            s_GameAssemblies = gameAssemblies;
            s_Time = 0;
            s_FrameCount = 0;
            Application.ReadSettings();
            Screen.ReadSettings();
            PlayerPrefs.Load();
        }

        /// <summary>Tears the world down: every object destroyed (OnDisable/OnDestroy run), caches cleared, statics reset.</summary>
        public static void Shutdown()
        {
            foreach (GameObject root in s_Roots.ToList()) DestroyNow(root);
            s_Roots.Clear();
            s_PendingStart.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_Destroys.Clear();
            Resources.ClearCache();
            AssetBundle.UnloadAll();
            Input.Reset();
            DG.Tweening.DOTween.ResetAll();
            Networking.UnityWebRequest.AbortAll();
            ResetStatics();
        }

        static void ResetStatics()
        {
            var types = new List<Type>();
            foreach (Assembly a in s_GameAssemblies)
            {
                foreach (Type t in a.GetTypes())
                {
                    if (t.IsGenericTypeDefinition) continue;
                    types.Add(t);
                    for (Type b = t.BaseType; b != null; b = b.BaseType)
                    {
                        if (b.IsConstructedGenericType && b.Assembly == a && !types.Contains(b)) types.Add(b);
                    }
                }
            }
            foreach (Type t in types)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsLiteral || f.IsInitOnly) continue;
                    f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
                }
                try { if (t.TypeInitializer != null) RunTypeInitializer(t.TypeInitializer); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        /// <summary>Runs a type initializer again (reflection's Invoke does not run one that has already run).</summary>
        static void RunTypeInitializer(ConstructorInfo init)
        {
            var method = new DynamicMethod("cctor", null, Type.EmptyTypes, init.DeclaringType.Module, true);
            ILGenerator il = method.GetILGenerator();
            il.Emit(OpCodes.Call, init);
            il.Emit(OpCodes.Ret);
            ((Action)method.CreateDelegate(typeof(Action)))();
        }

        /// <summary>The scene's root objects, in order.</summary>
        public static IReadOnlyList<GameObject> RootObjects { get { return s_Roots.Where(r => !r.m_Destroyed).ToList(); } }

        internal static void AddRoot(GameObject go)
        {
            if (!s_SuppressRoot && !s_Roots.Contains(go)) s_Roots.Add(go);
        }

        internal static void RemoveRoot(GameObject go) { s_Roots.Remove(go); }

        /// <summary>Loads a view as the scene: its root's children become the scene's root objects.</summary>
        public static void LoadScene(string viewPath)
        {
            GameObject asset = Resources.Load<GameObject>(viewPath);
            if (asset == null) throw new FileNotFoundException("no view " + viewPath);
            var order = new List<GameObject>();
            s_SuppressRoot = true;
            GameObject container;
            try { container = CloneTree(asset, null, out _); }
            finally { s_SuppressRoot = false; }
            foreach (Transform child in container.transform.m_Children.ToList())
            {
                child.m_Parent = null;
                s_Roots.Add(child.gameObject);
                order.Add(child.gameObject);
            }
            container.transform.m_Children.Clear();
            container.m_Destroyed = true;
            foreach (GameObject root in order) ActivateTree(root);
        }

        static IEnumerable<GameObject> AllObjects()
        {
            var stack = new Stack<Transform>();
            foreach (GameObject root in s_Roots.ToList().AsEnumerable().Reverse()) stack.Push(root.transform);
            while (stack.Count > 0)
            {
                Transform t = stack.Pop();
                if (t.m_Destroyed) continue;
                yield return t.gameObject;
                for (int i = t.m_Children.Count - 1; i >= 0; i--) stack.Push(t.m_Children[i]);
            }
        }

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            return AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.m_Components.ToList())
                .Where(c => !c.m_Destroyed && type.IsInstanceOfType(c)).Cast<Object>().ToList();
        }
        #endregion

        #region components and lifecycle
        internal static Component CreateComponent(GameObject go, Type type)
        {
            GameObject previous = ConstructingFor;
            ConstructingFor = go;
            try
            {
                Component c = (Component)Activator.CreateInstance(type, true);
                c.m_GameObject = go;
                return c;
            }
            finally { ConstructingFor = previous; }
        }

        internal static void OnComponentAdded(Component c)
        {
            if (!c.m_GameObject.activeInHierarchy) return;
            Awake(c);
            if (!(c is Behaviour b) || b.m_Enabled) Enable(c);
        }

        internal static void OnHierarchyActiveChanged(GameObject go, bool before)
        {
            bool after = go.activeInHierarchy;
            if (before == after) return;
            if (after) ActivateTree(go);
            else DeactivateTree(go);
        }

        internal static void OnEnabledChanged(Behaviour b)
        {
            if (!b.m_GameObject.activeInHierarchy || !b.m_Awoken) return;
            if (b.m_Enabled) Enable(b);
            else Disable(b);
        }

        static void ActivateTree(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            go.m_WasActive = true;
            foreach (Component c in go.m_Components.ToList())
            {
                if (c.m_Destroyed || !go.activeInHierarchy) continue;
                Awake(c);
                if ((!(c is Behaviour b) || b.m_Enabled) && go.activeInHierarchy) Enable(c);
            }
            foreach (Transform child in go.transform.m_Children.ToList())
            {
                if (child.gameObject.m_ActiveSelf) ActivateTree(child.gameObject);
            }
        }

        static void DeactivateTree(GameObject go)
        {
            foreach (Component c in go.m_Components.ToList())
            {
                if (c.m_Destroyed || !c.m_Awoken) continue;
                if (!(c is Behaviour b) || b.m_Enabled) Disable(c);
                if (c is MonoBehaviour mb) StopCoroutines(mb, x => true);
            }
            foreach (Transform child in go.transform.m_Children.ToList())
            {
                if (child.gameObject.m_ActiveSelf) DeactivateTree(child.gameObject);
            }
        }

        static void Awake(Component c)
        {
            if (c.m_Awoken) return;
            c.m_Awoken = true;
            Guard(c.EngineAwake);
            if (c is MonoBehaviour) Call(c, "Awake");
        }

        static void Enable(Component c)
        {
            Guard(c.EngineEnable);
            if (c is MonoBehaviour mb)
            {
                Call(c, "OnEnable");
                if (!mb.m_Started && !s_PendingStart.Contains(mb)) s_PendingStart.Add(mb);
            }
        }

        static void Disable(Component c)
        {
            Guard(c.EngineDisable);
            if (c is MonoBehaviour) Call(c, "OnDisable");
        }

        static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            var key = (type, name, args);
            lock (s_Methods)
            {
                if (s_Methods.TryGetValue(key, out MethodInfo cached)) return cached;
            }
            MethodInfo found = null;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                var candidates = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && !m.IsGenericMethodDefinition).ToList();
                found = args < 0
                    ? candidates.FirstOrDefault(m => m.GetParameters().Length == 0) ?? candidates.FirstOrDefault(m => m.GetParameters().Length == 1)
                    : candidates.FirstOrDefault(m => m.GetParameters().Length == args);
            }
            lock (s_Methods) { s_Methods[key] = found; }
            return found;
        }

        /// <summary>Calls a message method if the component has it; an exception is logged and ends only that call.</summary>
        internal static object Call(Component c, string name, params object[] args)
        {
            MethodInfo m = FindMethod(c.GetType(), name, args.Length);
            if (m == null) return null;
            try
            {
                object result = m.Invoke(c, args.Length == 0 ? null : args);
                if (result is IEnumerator routine && c is MonoBehaviour mb) StartCoroutine(mb, routine, null);
                return result;
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        /// <summary>Sends a message (OnApplicationPause, OnApplicationFocus, OnApplicationQuit) to every active behaviour.</summary>
        public static void Broadcast(string message, params object[] args)
        {
            foreach (GameObject go in AllObjects().ToList())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.m_Components.ToList())
                {
                    if (c is MonoBehaviour mb && mb.isActiveAndEnabled) Call(c, message, args);
                }
            }
        }
        #endregion

        #region frames
        /// <summary>Runs one frame: Start, Update, coroutines, Invoke, tweens, LateUpdate, end of frame, Destroy.</summary>
        public static void Step()
        {
            s_FrameCount++;
            s_Time += FrameTime;
            ProcessStarts();
            var objects = AllObjects().Where(g => g.activeInHierarchy).ToList();
            foreach (GameObject go in objects)
            {
                foreach (Component c in go.m_Components.ToList())
                {
                    if (c.m_Destroyed || !go.activeInHierarchy) continue;
                    if (c is Behaviour b && !b.m_Enabled) continue;
                    if (c is MonoBehaviour mb && !mb.m_Started) continue;
                    if (c is MonoBehaviour) Call(c, "Update");
                    if (c.m_Awoken) Guard(c.EngineUpdate);
                }
            }
            WaitForNetwork();
            RunCoroutines(false);
            RunInvokes();
            DG.Tweening.DOTween.Update(FrameTime);
            foreach (GameObject go in objects)
            {
                foreach (Component c in go.m_Components.ToList())
                {
                    if (c is MonoBehaviour mb && mb.m_Started && mb.isActiveAndEnabled) Call(c, "LateUpdate");
                }
            }
            RunCoroutines(true);
            ProcessDestroys();
            Input.EndFrame();
        }

        /// <summary>Runs frames for that much game time.</summary>
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i < frames; i++) Step();
        }

        static void ProcessStarts()
        {
            for (int round = 0; round < 10 && s_PendingStart.Count > 0; round++)
            {
                foreach (MonoBehaviour mb in s_PendingStart.ToList())
                {
                    if (mb.m_Destroyed) { s_PendingStart.Remove(mb); continue; }
                    if (!mb.isActiveAndEnabled) continue;
                    s_PendingStart.Remove(mb);
                    mb.m_Started = true;
                    Call(mb, "Start");
                }
                if (s_PendingStart.All(m => !m.isActiveAndEnabled && !m.m_Destroyed)) break;
            }
        }
        #endregion

        #region coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { m_Owner = owner, m_Routine = routine, m_MethodName = methodName };
            s_Coroutines.Add(co);
            StepCoroutine(co);
            return co;
        }

        static void StepCoroutine(Coroutine co)
        {
            co.m_LastFrame = s_FrameCount;
            bool more;
            try { more = co.m_Routine.MoveNext(); }
            catch (Exception e)
            {
                Debug.LogException(e);
                Finish(co);
                return;
            }
            if (!more) { Finish(co); return; }
            object current = co.m_Routine.Current;
            if (current is IEnumerator nested && !(current is CustomYieldInstruction))
            {
                current = StartCoroutine(co.m_Owner, nested, null);
            }
            if (current is WaitForSeconds w) co.m_ResumeAt = s_Time + w.m_Seconds - 1e-6;
            co.m_Wait = current;
        }

        static void Finish(Coroutine co)
        {
            co.m_Done = true;
            s_Coroutines.Remove(co);
        }

        static bool IsReady(Coroutine co, bool endOfFrame)
        {
            object wait = co.m_Wait;
            if (wait is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || co.m_LastFrame >= s_FrameCount) return false;
            switch (wait)
            {
                case null: return true;
                case WaitForSeconds _: return s_Time >= co.m_ResumeAt;
                case Coroutine c: return c.m_Done;
                case CustomYieldInstruction y: return !y.keepWaiting;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in s_Coroutines.ToList())
            {
                if (co.m_Done || !s_Coroutines.Contains(co)) continue;
                bool ready;
                try { ready = IsReady(co, endOfFrame); }
                catch (Exception e) { Debug.LogException(e); Finish(co); continue; }
                if (ready) StepCoroutine(co);
            }
        }

        /// <summary>A frame in which a coroutine waits on a web request waits a little real time for it.</summary>
        static void WaitForNetwork()
        {
            var pending = s_Coroutines.Select(c => c.m_Wait).OfType<INetworkWait>().Where(n => !n.IsComplete).ToList();
            if (pending.Count == 0) return;
            // In this stub a frame blocks for up to 50 ms of real time while a coroutine waits on
            // an unfinished request, unlike Unity, whose frames never wait for the network.
            DateTime until = DateTime.UtcNow.AddMilliseconds(50);
            while (DateTime.UtcNow < until && pending.Any(n => !n.IsComplete)) Thread.Sleep(2);
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (Coroutine co in s_Coroutines.Where(c => c.m_Owner == (object)owner && match(c)).ToList())
            {
                Finish(co);
            }
        }
        #endregion

        #region invoke
        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            s_Invokes.Add(new InvokeEntry { owner = owner, method = method, due = s_Time + time - 1e-6, repeat = repeat });
        }

        internal static void CancelInvokes(MonoBehaviour owner, string method)
        {
            s_Invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return s_Invokes.Any(i => i.owner == (object)owner && (method == null || i.method == method));
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry entry in s_Invokes.OrderBy(i => i.due).ToList())
            {
                if (!s_Invokes.Contains(entry) || entry.due > s_Time) continue;
                if (entry.owner.m_Destroyed) { s_Invokes.Remove(entry); continue; }
                if (entry.repeat > 0) entry.due += entry.repeat;
                else s_Invokes.Remove(entry);
                Call(entry.owner, entry.method);
            }
        }
        #endregion

        #region destroy
        internal static void ScheduleDestroy(Object obj, float t)
        {
            s_Destroys.Add(new KeyValuePair<Object, double>(obj, s_Time + t - 1e-6));
        }

        static void ProcessDestroys()
        {
            foreach (var pair in s_Destroys.ToList())
            {
                if (pair.Value > s_Time) continue;
                s_Destroys.Remove(pair);
                if (!Object.IsNull(pair.Key)) DestroyNow(pair.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) DeactivateTree(go);
                DestroyTree(go);
                Transform p = go.transform.m_Parent;
                if (p != null) p.m_Children.Remove(go.transform);
                else s_Roots.Remove(go);
            }
            else if (obj is Component c)
            {
                if (c is Transform)
                {
                    Debug.LogError("Destroying the transform component is not permitted.");
                    return;
                }
                if (c.m_GameObject.activeInHierarchy && c.m_Awoken && (!(c is Behaviour b) || b.m_Enabled)) Disable(c);
                DestroyComponent(c);
                c.m_GameObject.m_Components.Remove(c);
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.m_Children.ToList()) DestroyTree(child.gameObject);
            foreach (Component c in go.m_Components.ToList()) DestroyComponent(c);
            go.m_Destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.m_Destroyed) return;
            if (c.m_Awoken)
            {
                Guard(c.EngineDestroy);
                if (c is MonoBehaviour) Call(c, "OnDestroy");
            }
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb, x => true);
                CancelInvokes(mb, null);
                s_PendingStart.Remove(mb);
            }
            c.m_Destroyed = true;
        }
        #endregion

        #region instantiate
        internal static Object Clone(Object original, Transform parent)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject go)
            {
                return CloneTree(go, parent, out _);
            }
            if (original is Component comp)
            {
                CloneTree(comp.gameObject, parent, out Dictionary<Object, Object> map);
                return map[comp];
            }
            // Any other Object is copied field by field in this stub, so lists and nested objects
            // are shared with the original, unlike Unity, which copies their serialized data.
            var copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
            copy.m_Name = original.name + "(Clone)";
            return copy;
        }

        static GameObject CloneTree(GameObject source, Transform parent, out Dictionary<Object, Object> map)
        {
            map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            bool suppress = s_SuppressRoot;
            s_SuppressRoot = true;
            GameObject root;
            try { root = CreateCopies(source, map); }
            finally { s_SuppressRoot = suppress; }
            foreach (var pair in map.ToList())
            {
                if (pair.Key is Component src) CopySerialized(src, pair.Value, src.GetType(), map);
            }
            root.m_Name = source.name + "(Clone)";
            if (parent != null)
            {
                root.transform.m_Parent = parent;
                parent.m_Children.Add(root.transform);
            }
            else AddRoot(root);
            // A scene's copy is activated by LoadScene, root by root, once.
            if (!suppress) ActivateTree(root);
            return root;
        }

        static GameObject CreateCopies(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name);
            copy.m_IsAsset = false;
            copy.m_ActiveSelf = source.m_ActiveSelf;
            map[source] = copy;
            foreach (Component c in source.m_Components)
            {
                if (c.m_Destroyed) continue;
                if (c is Transform) { map[c] = copy.transform; continue; }
                Component cc = CreateComponent(copy, c.GetType());
                if (c is Behaviour b) ((Behaviour)cc).m_Enabled = b.m_Enabled;
                copy.m_Components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.m_Children)
            {
                GameObject childCopy = CreateCopies(child.gameObject, map);
                childCopy.transform.m_Parent = copy.transform;
                copy.transform.m_Children.Add(childCopy.transform);
            }
            return copy;
        }

        static bool IsStub(Type t) { return t.Assembly == typeof(Runtime).Assembly; }

        /// <summary>Unity's rule: public or [SerializeField] fields of serializable types; the stand-in's own components keep all their fields.</summary>
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || f.IsDefined(typeof(CompilerGeneratedAttribute), false) && !IsStub(t)) continue;
                    if (!IsStub(t) && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    if (!IsSerializableType(f.FieldType)) continue;
                    yield return f;
                }
            }
        }

        internal static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && IsSerializableType(t.GetElementType());
            if (t.IsGenericType)
            {
                return t.GetGenericTypeDefinition() == typeof(List<>) && IsSerializableType(t.GetGenericArguments()[0]);
            }
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract) return false;
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
            return t.IsSerializable;
        }

        static void CopySerialized(object src, object dst, Type type, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(type))
            {
                f.SetValue(dst, CloneValue(f.GetValue(src), map));
            }
        }

        static object CloneValue(object value, Dictionary<Object, Object> map)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string) return value;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CloneValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && t.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (object item in list) copy.Add(CloneValue(item, map));
                return copy;
            }
            if (!IsSerializableType(t)) return null;
            // As Unity's serializer: the default constructor where there is one, else no constructor.
            object result = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            CopySerialized(value, result, t, map);
            return result;
        }
        #endregion
    }
}
