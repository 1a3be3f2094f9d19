// Stand-in for the Unity engine's player loop, with the few host-side calls that Unity itself would
// make: Host steps frames (Start, FixedUpdate with the 2D physics, Update, Invoke, coroutines,
// LateUpdate, then the deferred Destroy), loads the next scene and resets everything between tests.
// Also here: Time, Debug, Application's log event, Input, PlayerPrefs (in memory for the run),
// LayerMask, Resources (the project's data files, embedded in the build), Handheld and HeaderAttribute.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<(MonoBehaviour target, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static readonly List<(MonoBehaviour owner, IEnumerator routine)> coroutines = new List<(MonoBehaviour, IEnumerator)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static bool inFixedStep;
        static float fixedTimeLeft;

        /// <summary>Raised by Reset, so that stand-ins clear the static state they keep.</summary>
        public static event Action Resetting;

        /// <summary>One frame of dt unscaled seconds.</summary>
        public static void Step(float dt = 1 / 60f)
        {
            // realtimeSinceStartup advances only by the dt given to Step, not by the wall clock as
            // in Unity, so time spent between frames does not count.
            Time.realtimeSinceStartup += dt;
            Time.frameDeltaTime = dt * Time.timeScale;
            Time.time += Time.frameDeltaTime;
            StartPass();
            // Unlike Unity, no Time.maximumDeltaTime cap applies: the loop runs every fixed step
            // the accumulated time covers, so one Step with a dt of 0.5 at timeScale 1 runs about
            // 25 FixedUpdate and physics steps.
            for (fixedTimeLeft += Time.frameDeltaTime; fixedTimeLeft >= Time.fixedDeltaTime; fixedTimeLeft -= Time.fixedDeltaTime)
            {
                inFixedStep = true;
                Broadcast("FixedUpdate");
                Physics2D.Simulate(Time.fixedDeltaTime);
                inFixedStep = false;
            }
            StartPass();
            Broadcast("Update");
            foreach (var call in invokes.Where(i => i.at <= Time.time).OrderBy(i => i.at).ToArray())
            {
                invokes.Remove(call);
                if (!call.target.destroyed) Send(call.target, call.method);
            }
            // Only WaitForSecondsRealtime holds a coroutine back; any other yielded value, a
            // nested IEnumerator included, resumes it on the next frame, where Unity would run the
            // nested routine to its end first.
            foreach (var c in coroutines.ToArray())
            {
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) coroutines.Remove(c);
                else if (!(c.routine.Current is WaitForSecondsRealtime w && Time.realtimeSinceStartup < w.until) && !Run(() => c.routine.MoveNext()))
                    coroutines.Remove(c);
            }
            Broadcast("LateUpdate");
            foreach (var o in destroyQueue.ToArray()) DestroyNow(o);
            destroyQueue.Clear();
        }

        /// <summary>Steps frames for the given unscaled seconds.</summary>
        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds; t += 1 / 60f) Step();
        }

        /// <summary>Steps frames until done() holds, for at most the given seconds; says whether it held.</summary>
        public static bool RunUntil(Func<bool> done, float seconds)
        {
            for (float t = 0; t < seconds; t += 1 / 60f)
            {
                if (done()) return true;
                Step();
            }
            return done();
        }

        /// <summary>Unloads the scene: every root object not kept by DontDestroyOnLoad is destroyed.</summary>
        public static void LoadScene()
        {
            foreach (var go in objects.Where(g => g.transform.parent is null && !g.kept && !g.asset).ToArray()) DestroyNow(go);
        }

        /// <summary>Destroys every object and clears time, input, prefs and the stand-ins' static state.</summary>
        public static void Reset()
        {
            foreach (var go in objects.Where(g => g.transform.parent is null).ToArray()) DestroyNow(go);
            objects.Clear();
            components.Clear();
            destroyQueue.Clear();
            invokes.Clear();
            coroutines.Clear();
            Time.time = Time.realtimeSinceStartup = fixedTimeLeft = 0;
            Time.timeScale = 1;
            Input.axes.Clear();
            PlayerPrefs.DeleteAll();
            Random.InitState(0);
            Resetting?.Invoke();
        }

        /// <summary>Turns an inactive root built in code into a prefab: an asset outside the scene.</summary>
        public static GameObject MakePrefab(GameObject root)
        {
            root.asset = true;
            root.active = true;
            return root;
        }

        internal static bool ActiveInScene(GameObject go)
        {
            var t = go.transform;
            while (t.parent != null) t = t.parent;
            return !t.gameObject.asset && !go.destroyed && go.activeInHierarchy;
        }

        /// <summary>Not destroyed, enabled (for a Behaviour), and active in the scene.</summary>
        internal static bool Live(Component c) => !c.destroyed && (!(c is Behaviour b) || b.enabled) && ActiveInScene(c.gameObject);

        static void StartPass()
        {
            foreach (var b in components.OfType<MonoBehaviour>().ToArray())
                if (!b.started && Live(b))
                {
                    b.started = true;
                    Send(b, "Start");
                }
        }

        static void Broadcast(string message)
        {
            foreach (var b in components.OfType<MonoBehaviour>().ToArray())
                if (b.started && Live(b)) Send(b, message);
        }

        /// <summary>Calls a message by name; one that throws is logged and the frame goes on.</summary>
        internal static void Send(MonoBehaviour b, string message, object arg = null)
        {
            var type = b.GetType();
            if (!methods.TryGetValue((type, message), out var m))
            {
                for (var t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == message);
                methods[(type, message)] = m;
            }
            if (m != null) Run(() => m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg }));
        }

        /// <summary>Says whether the call returned true.</summary>
        static bool Run(Func<object> call)
        {
            try
            {
                return call() is bool more && more;
            }
            catch (Exception e)
            {
                Debug.LogException(e is TargetInvocationException t ? t.InnerException : e);
                return false;
            }
        }

        internal static void Wake(Component c)
        {
            if (!(c is MonoBehaviour b) || !ActiveInScene(b.gameObject)) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.enabled && ActiveInScene(b.gameObject)) Send(b, "OnEnable");
        }

        internal static void ActiveChanged(GameObject go, bool was)
        {
            if (was == go.activeInHierarchy) return;
            if (was) Disabled(go);
            else if (ActiveInScene(go)) Enabled(go);
        }

        static void Enabled(GameObject go)
        {
            foreach (var c in go.components.ToArray()) Wake(c);
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) Enabled(child.gameObject);
        }

        static void Disabled(GameObject go)
        {
            foreach (var b in go.components.OfType<MonoBehaviour>().ToArray())
                if (b.awoken && b.enabled) Send(b, "OnDisable");
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) Disabled(child.gameObject);
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            var go = o as GameObject;
            var tr = go?.transform;
            var gone = go != null ? go.components.ToArray() : new[] { (Component)o };
            if (go != null) foreach (var child in tr.children.ToArray()) DestroyNow(child.gameObject);
            foreach (var b in gone.OfType<MonoBehaviour>())
                if (b.awoken)
                {
                    if (b.isActiveAndEnabled) Send(b, "OnDisable");
                    Send(b, "OnDestroy");
                }
            foreach (var c in gone)
            {
                c.destroyed = true;
                components.Remove(c);
                c.gameObject.components.Remove(c);
            }
            if (go == null) return;
            tr.parent?.children.Remove(tr);
            objects.Remove(go);
            go.destroyed = true;
        }

        /// <summary>
        /// Clones a hierarchy with its components, points every reference into the original at the
        /// clone's counterpart, places it, then wakes it when it is active in the scene.
        /// </summary>
        internal static GameObject Clone(GameObject original, Transform parent, Action<GameObject> place, bool worldStays = false)
        {
            var map = new Dictionary<Object, Object>();
            var clone = CloneTree(original, map);
            clone.name = original.name + "(Clone)";
            // Every instance field declared below MonoBehaviour, Behaviour or Component is copied,
            // private and non-serialized ones included, unlike Unity's Instantiate, which copies
            // only serialized fields; an array or generic list gets a new copy with its elements
            // remapped, while any other object is shared with the original.
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
                for (var t = pair.Key.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
            if (parent != null) clone.transform.SetParent(parent, worldStays);
            place?.Invoke(clone);
            if (clone.active) ActiveChanged(clone, false);
            return clone;
        }

        static GameObject CloneTree(GameObject original, Dictionary<Object, Object> map)
        {
            var ot = original.transform;
            var clone = new GameObject(original.name, ot is RectTransform ? new[] { typeof(RectTransform) } : new Type[0])
            {
                active = original.active, layer = original.layer, tag = original.tag
            };
            var ct = clone.transform;
            ct.localPosition = ot.localPosition;
            ct.localRotation = ot.localRotation;
            ct.localScale = ot.localScale;
            // Of a RectTransform only sizeDelta is carried over beyond position, rotation and
            // scale, whereas Unity's Instantiate also copies anchors, pivot and the rest of its
            // layout.
            if (ot is RectTransform r) ((RectTransform)ct).sizeDelta = r.sizeDelta;
            map[original] = clone;
            map[ot] = ct;
            foreach (var c in original.components.Skip(1))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType());
                if (c is Behaviour b) ((Behaviour)copy).enabled = b.enabled;
                clone.Attach(copy);
                map[c] = copy;
            }
            foreach (var child in ot.children)
            {
                var cc = CloneTree(child.gameObject, map);
                cc.transform.parent = ct;
                cc.transform.localPosition = child.localPosition;
                cc.transform.localRotation = child.localRotation;
                cc.transform.localScale = child.localScale;
            }
            return clone;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (!(value is IList list) || !(value is Array || value.GetType().IsGenericType)) return value;
            var copy = value is Array a ? (IList)a.Clone() : (IList)Activator.CreateInstance(value.GetType());
            for (int i = 0; i < list.Count; i++)
            {
                if (value is Array) copy[i] = Remap(list[i], map);
                else copy.Add(Remap(list[i], map));
            }
            return copy;
        }
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float fixedDeltaTime = 0.02f;
        public static float time, realtimeSinceStartup;
        internal static float frameDeltaTime;
        /// <summary>Inside FixedUpdate, the fixed step; else the frame's scaled time.</summary>
        public static float deltaTime => Host.inFixedStep ? fixedDeltaTime : frameDeltaTime;
    }

    public class WaitForSecondsRealtime
    {
        internal readonly float until;
        public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
    }

    public enum LogType { Error, Warning, Log, Exception }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;

        internal static void Log(string message, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(message, stackTrace, type);
            if (type == LogType.Error || type == LogType.Exception) Console.Error.WriteLine(type + ": " + message + "\n" + stackTrace);
        }
    }

    /// <summary>The engine's log: raised through Application.logMessageReceived; errors also go to standard error.</summary>
    public static class Debug
    {
        public static void Log(object message) => Application.Log(message?.ToString() ?? "Null", "", LogType.Log);
        public static void LogWarning(object message) => Application.Log(message?.ToString() ?? "Null", "", LogType.Warning);
        public static void LogError(object message) => Application.Log(message?.ToString() ?? "Null", "", LogType.Error);
        public static void LogException(Exception exception) => Application.Log(exception.GetType().Name + ": " + exception.Message, exception.StackTrace, LogType.Exception);
    }

    /// <summary>The axes a device would set; the host sets them with SetAxis.</summary>
    public static class Input
    {
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        /// <summary>
        /// An axis never set reads as 0 here, whereas Unity throws an ArgumentException for an axis
        /// name that is not set up in the input settings.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0;
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
        public static int GetInt(string key, int defaultValue = 0) => prefs.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => prefs.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => prefs.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => prefs[key] = value;
        public static void SetFloat(string key, float value) => prefs[key] = value;
        public static void SetString(string key, string value) => prefs[key] = value;
        public static void DeleteAll() => prefs.Clear();
    }

    /// <summary>The project's layer table: Unity's built-in layers, then each new name gets the next user layer.</summary>
    public struct LayerMask
    {
        static readonly List<string> layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

        public static int NameToLayer(string layerName)
        {
            // A name not yet in the table is added and given the next index, so the first new name
            // gets 8; Unity's NameToLayer returns -1 for a layer not defined in the project.
            if (!layers.Contains(layerName)) layers.Add(layerName);
            return layers.IndexOf(layerName);
        }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    /// <summary>Loads the project's data files, which the build embeds under their names.</summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            using var stream = typeof(Resources).Assembly.GetManifestResourceStream(path);
            // A TextAsset is made whatever T is, so asking for any other asset type throws an
            // InvalidCastException instead of giving null as Unity does.
            return stream == null ? null : (T)(Object)new TextAsset { name = path, text = new StreamReader(stream).ReadToEnd() };
        }
    }

    public static class Handheld
    {
        public static void Vibrate() => Debug.Log("Vibrate");
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }
}
