// Stand-in for the Unity engine's player loop: frames, the MonoBehaviour life cycle, coroutines, Invoke,
// end-of-frame Destroy and Instantiate's deep copy. Engine is the one entry the player and the tests drive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Raised once a frame after every Update, with Time set for the frame.</summary>
        public static event Action Tick;
        /// <summary>Raised by Reset, so that stand-ins drop their static state.</summary>
        public static event Action Resetting;

        public static bool QuitRequested { get; internal set; }

        internal static bool BuildingAsset;

        static readonly List<GameObject> s_roots = new List<GameObject>();
        static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, float>> s_pendingDestroy = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();

        class InvokeEntry
        {
            public MonoBehaviour owner;
            public string method;
            public float due;
            public float repeat;
        }

        public static IList<GameObject> Roots { get { return s_roots.ToList(); } }

        public static IEnumerable<GameObject> AllSceneObjects()
        {
            return s_roots.ToList().SelectMany(r => r.Walk(true)).ToList();
        }

        /// <summary>Runs one frame of dt seconds of unscaled time.</summary>
        public static void Step(float dt)
        {
            // Input typed between frames belongs to the frame before: what it destroyed goes before this frame starts.
            ProcessDestroys();
            Time.BeginFrame(dt);
            RunStarts();
            // FixedUpdate runs exactly once per frame here, whatever Time.fixedDeltaTime is; Unity
            // runs it zero or more times a frame, once for each fixed step that fits.
            ForEachActive(mb => Call(mb, "FixedUpdate"));
            MouseEvents.Send();
            ForEachActive(mb => Call(mb, "Update"));
            RunInvokes();
            RunCoroutines(false);
            Tick?.Invoke();
            ForEachActive(mb => Call(mb, "LateUpdate"));
            RunCoroutines(true);
            ProcessDestroys();
        }

        /// <summary>Runs frames of 1/60 s until the given game time has passed.</summary>
        public static void Advance(float seconds)
        {
            for (float t = 0f; t < seconds - 1e-4f && !QuitRequested; t += 1f / 60f) Step(1f / 60f);
        }

        /// <summary>Destroys the scene and clears every queue, as a fresh start of the player.</summary>
        public static void Reset()
        {
            foreach (var go in s_roots.ToList()) DestroyNow(go);
            s_roots.Clear();
            s_behaviours.Clear();
            s_coroutines.Clear();
            s_invokes.Clear();
            s_pendingDestroy.Clear();
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Reload();
            Resources.ClearCache();
            QuitRequested = false;
            MouseEvents.Reset();
            Resetting?.Invoke();
        }

        public static void SetApplicationPause(bool paused)
        {
            foreach (var mb in s_behaviours.ToList().Where(b => b.isActiveAndEnabled)) CallMessage(mb, "OnApplicationPause", paused);
        }

        public static void SetApplicationFocus(bool focus)
        {
            foreach (var mb in s_behaviours.ToList().Where(b => b.isActiveAndEnabled)) CallMessage(mb, "OnApplicationFocus", focus);
        }

        internal static void Quit()
        {
            if (QuitRequested) return;
            QuitRequested = true;
            foreach (var mb in s_behaviours.ToList()) Call(mb, "OnApplicationQuit");
        }

        internal static void AddRoot(GameObject go)
        {
            if (!s_roots.Contains(go)) s_roots.Add(go);
        }

        internal static void RemoveRoot(GameObject go) { s_roots.Remove(go); }

        internal static void Register(MonoBehaviour mb) { s_behaviours.Add(mb); }

        static void ForEachActive(Action<MonoBehaviour> action)
        {
            foreach (var mb in s_behaviours.ToList())
            {
                if (mb.IsAlive && mb.m_started && mb.isActiveAndEnabled) action(mb);
            }
        }

        static void RunStarts()
        {
            foreach (var mb in s_behaviours.ToList())
            {
                if (!mb.IsAlive || mb.m_started || !mb.isActiveAndEnabled) continue;
                mb.m_started = true;
                var r = Call(mb, "Start");
                if (r is IEnumerator e) StartCoroutine(mb, e);
            }
        }

        internal static void WakeComponent(Component c)
        {
            if (!(c is MonoBehaviour mb)) return;
            if (!mb.m_awoken)
            {
                mb.m_awoken = true;
                Call(mb, "Awake");
            }
            if (mb.enabled && mb.IsAlive && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
        }

        internal static void EnableBehaviour(MonoBehaviour mb)
        {
            if (!mb.m_awoken)
            {
                mb.m_awoken = true;
                Call(mb, "Awake");
            }
            Call(mb, "OnEnable");
        }

        internal static void Activate(GameObject go)
        {
            foreach (var g in go.Walk(false).ToList())
            {
                foreach (var c in g.m_components.ToList())
                {
                    if (g.activeInHierarchy && c.IsAlive) WakeComponent(c);
                }
            }
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var mb in go.m_components.OfType<MonoBehaviour>().ToList())
            {
                if (mb.m_awoken && mb.enabled) Call(mb, "OnDisable");
                StopCoroutines(mb, c => true);
            }
            foreach (var child in go.transform.m_children.ToList())
            {
                if (child.gameObject.m_activeSelf) Deactivate(child.gameObject);
            }
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            if (s_methods.TryGetValue(key, out var found)) return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
                    .OrderBy(m => m.GetParameters().Length).FirstOrDefault();
                if (found != null) break;
            }
            s_methods[key] = found;
            return found;
        }

        internal static object Call(MonoBehaviour mb, string name)
        {
            var m = FindMethod(mb.GetType(), name);
            if (m == null || m.GetParameters().Length != 0) return null;
            return Invoke(mb, m, null);
        }

        internal static bool CallMessage(MonoBehaviour mb, string name, object value)
        {
            var m = FindMethod(mb.GetType(), name);
            if (m == null) return false;
            var r = Invoke(mb, m, m.GetParameters().Length == 0 ? null : new[] { value });
            if (r is IEnumerator e) StartCoroutine(mb, e);
            return true;
        }

        static object Invoke(object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException ?? e);
                return null;
            }
        }

        static readonly Dictionary<string, int> s_exceptionsSeen = new Dictionary<string, int>();

        /// <summary>Logs an exception of the game's code; one that repeats every frame is logged twice only.</summary>
        internal static void LogException(Exception e)
        {
            string key = e.GetType() + e.Message + e.StackTrace?.Split('\n')[0];
            s_exceptionsSeen.TryGetValue(key, out int seen);
            s_exceptionsSeen[key] = seen + 1;
            // Unity logs every thrown exception; here the third and later logs of the same type,
            // message and top stack line are dropped.
            if (seen < 2) Debug.LogException(e);
        }

        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat)
        {
            s_invokes.Add(new InvokeEntry { owner = mb, method = method, due = Time.time + time, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour mb, string method)
        {
            s_invokes.RemoveAll(i => i.owner == mb && (method == null || i.method == method));
        }

        static void RunInvokes()
        {
            foreach (var i in s_invokes.ToList())
            {
                if (!s_invokes.Contains(i) || i.due > Time.time + 1e-5f) continue;
                if (!i.owner.IsAlive)
                {
                    s_invokes.Remove(i);
                    continue;
                }
                if (i.repeat > 0f) i.due += i.repeat;
                else s_invokes.Remove(i);
                CallMessage(i.owner, i.method, null);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.IsAlive || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { m_owner = owner };
            c.m_stack.Push(routine);
            s_coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var c in s_coroutines.Where(c => c.m_owner == owner && which(c)).ToList())
            {
                c.m_done = true;
                s_coroutines.Remove(c);
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in s_coroutines.ToList())
            {
                if (c.m_done) continue;
                if (!c.m_owner.IsAlive || !c.m_owner.gameObject.activeInHierarchy)
                {
                    c.m_done = true;
                    continue;
                }
                if (c.m_endOfFrame != endOfFrame || c.m_startFrame == Time.frameCount && !endOfFrame) continue;
                if (c.m_waitCoroutine != null && !c.m_waitCoroutine.m_done) continue;
                if (c.m_waitOperation != null && !c.m_waitOperation.isDone) continue;
                if (c.m_waitUntil > Time.time + 1e-5f) continue;
                Advance(c);
            }
            s_coroutines.RemoveAll(c => c.m_done);
        }

        static void Advance(Coroutine c)
        {
            c.m_waitCoroutine = null;
            c.m_waitOperation = null;
            c.m_waitUntil = -1f;
            c.m_endOfFrame = false;
            c.m_startFrame = Time.frameCount;
            while (c.m_stack.Count > 0 && !c.m_done)
            {
                var top = c.m_stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    LogException(e);
                    break;
                }
                if (!moved)
                {
                    c.m_stack.Pop();
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested)
                {
                    c.m_stack.Push(nested);
                    continue;
                }
                if (y is Coroutine other) c.m_waitCoroutine = other;
                else if (y is WaitForSeconds w) c.m_waitUntil = Time.time + w.m_Seconds;
                else if (y is WaitForEndOfFrame) c.m_endOfFrame = true;
                else if (y is AsyncOperation op) c.m_waitOperation = op;
                return;
            }
            c.m_done = true;
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            s_pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        static void ProcessDestroys()
        {
            foreach (var p in s_pendingDestroy.ToList())
            {
                if (p.Value > Time.time + 1e-5f) continue;
                s_pendingDestroy.Remove(p);
                DestroyNow(p.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                // Unity logs an error when asked to destroy an asset; here the call does nothing.
                if (go.m_isAsset) return;
                bool active = go.activeInHierarchy;
                var all = go.Walk(true).ToList();
                foreach (var g in all)
                {
                    foreach (var mb in g.m_components.OfType<MonoBehaviour>().ToList())
                    {
                        if (active && g.activeInHierarchy && mb.m_awoken && mb.enabled) Call(mb, "OnDisable");
                    }
                }
                foreach (var g in all)
                {
                    foreach (var c in g.m_components.ToList()) ForgetComponent(c);
                    g.m_destroyed = true;
                }
                var parent = go.transform.m_parent;
                if (parent != null) parent.m_children.Remove(go.transform);
                else s_roots.Remove(go);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted.");
            }
            else if (obj is Component comp)
            {
                if (comp is MonoBehaviour mb && mb.m_awoken && mb.isActiveAndEnabled) Call(mb, "OnDisable");
                ForgetComponent(comp);
                comp.gameObject?.m_components.Remove(comp);
            }
            else
            {
                obj.m_destroyed = true;
            }
        }

        static void ForgetComponent(Component c)
        {
            if (c.m_destroyed) return;
            if (c is MonoBehaviour mb)
            {
                if (mb.m_awoken) Call(mb, "OnDestroy");
                s_behaviours.Remove(mb);
                StopCoroutines(mb, x => true);
                CancelInvoke(mb, null);
            }
            c.m_destroyed = true;
        }
    }

    /// <summary>
    /// The engine's mouse events: the object whose 2D collider is under the mouse gets OnMouseDown when the button goes
    /// down, OnMouseDrag every frame while it is held, OnMouseUpAsButton (still over it) and OnMouseUp on release, and
    /// OnMouseEnter, OnMouseOver, OnMouseExit as the mouse moves over it. An object with a Rigidbody2D gets them for its
    /// child colliders.
    /// </summary>
    static class MouseEvents
    {
        static GameObject s_down;
        static GameObject s_over;

        internal static void Reset()
        {
            s_down = s_over = null;
        }

        internal static void Send()
        {
            GameObject hit = null;
            Camera camera = Camera.main;
            if (camera != null)
            {
                Vector2 point = camera.ScreenToWorldPoint(Input.mousePosition);
                // Unity finds the object under the mouse with a ray from the camera and skips the
                // Ignore Raycast layer; here the first enabled Collider2D in scene order that
                // contains the point wins, whatever its depth or layer.
                Collider2D collider = Engine.AllSceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Collider2D>())
                    .FirstOrDefault(c => c.enabled && c.OverlapPoint(point));
                if (collider != null) hit = collider.attachedRigidbody != null ? collider.attachedRigidbody.gameObject : collider.gameObject;
            }
            if (Input.GetMouseButtonDown(0))
            {
                s_down = hit;
                Message(hit, "OnMouseDown");
            }
            else if (Input.GetMouseButtonUp(0))
            {
                if (s_down != null && s_down == hit) Message(hit, "OnMouseUpAsButton");
                Message(s_down, "OnMouseUp");
                s_down = null;
            }
            else if (Input.GetMouseButton(0))
            {
                Message(s_down, "OnMouseDrag");
            }
            if (hit != s_over)
            {
                Message(s_over, "OnMouseExit");
                Message(hit, "OnMouseEnter");
            }
            Message(hit, "OnMouseOver");
            s_over = hit;
        }

        static void Message(GameObject go, string name)
        {
            if (go != null && go.IsAlive && go.activeInHierarchy) go.SendMessage(name, null, SendMessageOptions.DontRequireReceiver);
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_owner;
        internal string m_methodName;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal bool m_done;
        internal Coroutine m_waitCoroutine;
        internal AsyncOperation m_waitOperation;
        internal float m_waitUntil = -1f;
        internal bool m_endOfFrame;
        internal int m_startFrame;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;

        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float m_until = -1f;

        public WaitForSecondsRealtime(float time) { waitTime = time; }

        public float waitTime { get; set; }

        public override bool keepWaiting
        {
            get
            {
                if (m_until < 0f) m_until = Time.realtimeSinceStartup + waitTime;
                if (Time.realtimeSinceStartup < m_until - 1e-5f) return true;
                m_until = -1f;
                return false;
            }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_predicate;

        public WaitUntil(Func<bool> predicate) { m_predicate = predicate; }

        public override bool keepWaiting { get { return !m_predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Unity's loads may take several frames; here every operation is done from the start, so a
        /// coroutine that yields one resumes on the next frame.
        /// </summary>
        public bool isDone { get; internal set; } = true;
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object m_asset;

        public Object asset { get { return m_asset; } }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        /// <summary>
        /// Unity's realtimeSinceStartup is wall-clock time; here it equals unscaledTime, which
        /// moves only as Step is called.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static int frameCount { get; private set; }

        internal static void BeginFrame(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            // Unity caps deltaTime at Time.maximumDeltaTime, a third of a second by default; here
            // a long step passes through uncapped.
            deltaTime = dt * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = 0f;
            timeScale = 1f;
            frameCount = 0;
        }
    }

    static class Cloner
    {
        static readonly MethodInfo s_memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Action<Transform> place = null)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is Component comp)
            {
                var go = (GameObject)Clone(comp.gameObject, parent, worldPositionStays, place);
                return go.m_components[comp.gameObject.m_components.IndexOf(comp)];
            }
            if (!(original is GameObject source))
            {
                // Unity copies a non-GameObject object through serialization; MemberwiseClone is
                // shallow, so the copy shares lists, arrays and other reference fields with the
                // original.
                var copy = (Object)s_memberwiseClone.Invoke(original, null);
                copy.m_destroyed = false;
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject root;
            bool building = Engine.BuildingAsset;
            Engine.BuildingAsset = true;
            try
            {
                root = CloneStructure(source, map);
                foreach (var pair in map.ToList())
                {
                    if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map, 0);
                }
            }
            finally
            {
                Engine.BuildingAsset = building;
            }
            root.name = source.name + "(Clone)";
            var t = root.transform;
            if (parent != null)
            {
                var pos = source.transform.position;
                var rot = source.transform.rotation;
                t.m_parent = parent;
                parent.m_children.Add(t);
                if (worldPositionStays)
                {
                    t.position = pos;
                    t.rotation = rot;
                }
            }
            place?.Invoke(t);
            if (building) return root;
            foreach (var g in root.Walk(true).ToList())
            {
                g.m_isAsset = false;
                foreach (var mb in g.m_components.OfType<MonoBehaviour>()) Engine.Register(mb);
            }
            if (parent == null) Engine.AddRoot(root);
            if (root.activeInHierarchy && (parent == null || parent.gameObject.InScene)) Engine.Activate(root);
            return root;
        }

        static GameObject CloneStructure(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name);
            go.m_activeSelf = source.m_activeSelf;
            go.tag = source.tag;
            go.layer = source.layer;
            map[source] = go;
            if (source.transform is RectTransform) go.BecomeRect();
            var st = source.transform;
            var t = go.transform;
            t.localPosition = st.localPosition;
            t.localRotation = st.localRotation;
            t.localScale = st.localScale;
            if (st is RectTransform sr && t is RectTransform tr)
            {
                tr.anchorMin = sr.anchorMin;
                tr.anchorMax = sr.anchorMax;
                tr.pivot = sr.pivot;
                tr.sizeDelta = sr.sizeDelta;
            }
            map[st] = t;
            foreach (var c in source.m_components)
            {
                if (c is Transform) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (var child in st.m_children)
            {
                var childCopy = CloneStructure(child.gameObject, map);
                childCopy.transform.m_parent = t;
                t.m_children.Add(childCopy.transform);
            }
            return go;
        }

        static bool IsEngineType(Type t)
        {
            var ns = t.Namespace ?? "";
            return ns.StartsWith("UnityEngine") || ns.StartsWith("DG.") || ns.StartsWith("Spine") || ns.StartsWith("DragonBones");
        }

        internal static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
        {
            if (source is Behaviour b) ((Behaviour)target).enabled = b.enabled;
            for (var t = source.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool engine = IsEngineType(t);
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (!engine && !f.IsPublic && f.GetCustomAttributes(typeof(SerializeField), true).Length == 0) continue;
                    if (CloneValue(f.GetValue(source), map, depth, out var value)) f.SetValue(target, value);
                }
            }
        }

        /// <summary>Unity's serializer never leaves a serialized string, list, array or serializable class null.</summary>
        internal static void FillDefaults(object target, int depth)
        {
            for (var t = target.GetType(); t != null && !IsEngineType(t) && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly || f.GetValue(target) != null) continue;
                    if (!f.IsPublic && f.GetCustomAttributes(typeof(SerializeField), true).Length == 0) continue;
                    var ft = f.FieldType;
                    if (ft == typeof(string)) f.SetValue(target, "");
                    else if (ft.IsArray) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(ft));
                    else if (depth < 5 && ft.IsClass && ft.IsSerializable && !typeof(Object).IsAssignableFrom(ft) && !typeof(Delegate).IsAssignableFrom(ft)
                        && !ft.IsAbstract && ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                    {
                        var value = Activator.CreateInstance(ft, true);
                        FillDefaults(value, depth + 1);
                        f.SetValue(target, value);
                    }
                }
            }
        }

        static bool CloneValue(object v, Dictionary<Object, Object> map, int depth, out object result)
        {
            result = v;
            if (v == null || v is string || v.GetType().IsValueType) return true;
            if (v is Object o)
            {
                if ((object)o != null && map.TryGetValue(o, out var mapped)) result = mapped;
                return true;
            }
            var type = v.GetType();
            // Unity's serializer nests up to ten levels; here a nested value deeper than depth 6
            // is not copied and keeps what the new instance's constructor gave it.
            if (depth > 6) return false;
            if (v is Array array)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    if (CloneValue(array.GetValue(i), map, depth + 1, out var e)) copy.SetValue(e, i);
                }
                result = copy;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)v)
                {
                    list.Add(CloneValue(item, map, depth + 1, out var e) ? e : null);
                }
                result = list;
                return true;
            }
            if (type.IsSerializable && !(type.Namespace ?? "").StartsWith("UnityEngine.Events") && !(v is Delegate)
                && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                var copy = Activator.CreateInstance(type, true);
                CopyFields(v, copy, map, depth + 1);
                result = copy;
                return true;
            }
            return false;
        }
    }
}
