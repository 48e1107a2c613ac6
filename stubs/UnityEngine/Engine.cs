// The engine stand-in's own part, the side that Unity's player plays: the loaded scene, the
// frame loop (Start, Update, Invoke, coroutines, end of frame, destroys, level loads), messages
// by name, Instantiate's deep copy, and the hooks the host program drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Runs the scene the way Unity's player would, one fixed frame per Step. LoadLevel, or a level
    /// queued for the end of a Step, tears down the roots, rebuilds them from the registered
    /// builder and then awakens them. Each Step starts new behaviours, calls Update, fires due
    /// invokes, and advances coroutines both before and after OnPreRender. It then destroys queued
    /// objects and loads any pending level. Components are reached by reflection through Call.
    /// Instantiate deep-copies a hierarchy and points the copy's fields into the copy.
    /// </summary>
    public static class Engine
    {
        internal class Invocation { public MonoBehaviour target; public string method; public float due, repeat; }

        internal static List<GameObject> roots = new List<GameObject>();
        internal static List<Object> pendingDestroy = new List<Object>();
        internal static List<Invocation> invokes = new List<Invocation>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static bool building;
        internal static string pendingLevel;
        internal static AsyncOperation pendingAsync;
        static int asyncFrames;
        static readonly Dictionary<string, MethodInfo[]> methodCache = new Dictionary<string, MethodInfo[]>();

        /// <summary>Length of one frame in seconds.</summary>
        public static float FrameTime = 0.02f;
        /// <summary>Where Debug.Log and the engine's own lines go.</summary>
        public static Action<string> Output = Console.WriteLine;
        /// <summary>Builders of the scenes, by the name the code loads them with.</summary>
        public static Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        /// <summary>Templates that Resources.Load hands out, by path.</summary>
        public static Dictionary<string, Object> Resources = new Dictionary<string, Object>();
        /// <summary>While set, new GameObjects are templates: outside the scene, never awoken.</summary>
        public static bool BuildingTemplate;
        public static List<string> OpenedUrls = new List<string>();
        public static bool QuitCalled;
        public static bool? RevertBackfacing;
        public static List<string> Errors = new List<string>();

        /// <summary>A new run of the player: no scene, time at zero, the device's state fresh.</summary>
        public static void Reset(string dataPath)
        {
            roots.Clear(); pendingDestroy.Clear(); invokes.Clear(); coroutines.Clear(); Errors.Clear(); OpenedUrls.Clear();
            pendingLevel = null; pendingAsync = null; QuitCalled = false; RevertBackfacing = null;
            Time.time = 0; Time.frameCount = 0;
            Application.persistentDataPath = dataPath;
            Application.loadedLevelName = string.Empty;
            AudioListener.pause = false;
            Input.Clear();
            Vuforia.CameraDevice.Instance = new Vuforia.CameraDevice();
            ScreenshotManager.Clear();
        }

        public static void Print(string line) { Output(line); }

        internal static IEnumerable<GameObject> SceneObjects() { return roots.ToList().SelectMany(r => r.Tree()); }
        public static IEnumerable<GameObject> All { get { return SceneObjects(); } }

        /// <summary>Unloads the scene and builds the named one at once.</summary>
        public static void LoadLevel(string name)
        {
            foreach (var root in roots.ToList()) DestroyNow(root);
            roots.Clear();
            Action builder;
            if (!Scenes.TryGetValue(name, out builder)) { Print("Scene '" + name + "' couldn't be loaded"); return; }
            Application.loadedLevelName = name;
            Print("[scene] " + name);
            building = true;
            try { builder(); } finally { building = false; }
            foreach (var root in roots.ToList()) Awaken(root);
        }

        /// <summary>One frame of fixed length.</summary>
        public static void Step()
        {
            // Unlike Unity, where deltaTime follows the real frame, every frame here lasts exactly
            // FrameTime. With the default of 0.02, fifty Steps make one second of Time.time.
            Time.deltaTime = FrameTime;
            Time.time += FrameTime;
            Time.frameCount++;
            foreach (var c in Behaviours().Where(b => b.awakened && !b.started && b.enabled).ToList())
            {
                if (c.destroyed || c.started || !c.gameObject.activeInHierarchy) continue;
                c.started = true;
                var routine = Call(c, "Start", null) as IEnumerator;
                if (routine != null) StartCoroutine(c, routine, null);
            }
            foreach (var c in Behaviours().Where(b => b.started).ToList())
                if (!c.destroyed && c.enabled && c.gameObject.activeInHierarchy) Call(c, "Update", null);
            foreach (var inv in invokes.Where(i => i.due <= Time.time + 1e-4f).ToList())
            {
                if (inv.repeat >= 0) inv.due += Math.Max(inv.repeat, FrameTime); else invokes.Remove(inv);
                if (!inv.target.destroyed) Call(inv.target, inv.method, null);
            }
            RunCoroutines(false);
            foreach (var cam in SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Camera>()).Where(c => c.enabled).ToList())
                cam.gameObject.SendMessage("OnPreRender");
            RunCoroutines(true);
            while (pendingDestroy.Count > 0)
            {
                var list = pendingDestroy.ToList();
                pendingDestroy.Clear();
                foreach (var o in list) DestroyNow(o);
            }
            if (pendingAsync != null)
            {
                asyncFrames++;
                // Load progress here is made up: it rises by 0.1 a frame up to 0.9 (0.3 after the
                // third Step, for any scene). Unity's progress follows the real load, though it
                // too holds at 0.9 until activation is allowed.
                if (pendingAsync.progress < 0.9f) pendingAsync.progress = Math.Min(0.9f, asyncFrames * 0.1f);
                if (pendingAsync.progress >= 0.9f && pendingAsync.allowSceneActivation && pendingLevel == null)
                {
                    pendingAsync.progress = 1f;
                    pendingAsync.isDone = true;
                    pendingLevel = pendingAsync.level;
                    pendingAsync = null;
                }
            }
            if (pendingLevel != null)
            {
                string level = pendingLevel;
                pendingLevel = null;
                pendingAsync = null;
                LoadLevel(level);
            }
        }

        internal static AsyncOperation LoadLevelAsync(string name)
        {
            asyncFrames = 0;
            pendingAsync = new AsyncOperation { level = name };
            return pendingAsync;
        }

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            return SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>());
        }

        // Awake (and OnEnable) for the components of the active objects below go that have not had it
        internal static void Awaken(GameObject go)
        {
            if (go.template || building || !go.activeInHierarchy) return;
            foreach (var g in go.Tree().ToList())
                if (g.activeInHierarchy)
                    foreach (var c in g.components.ToList())
                        if (!c.awakened) Awake(c);
                        else if (c is Behaviour && ((Behaviour)c).enabled) Call(c, "OnEnable", null);
        }

        internal static void Awake(Component c)
        {
            c.awakened = true;
            Call(c, "Awake", null);
            if (c is Behaviour && ((Behaviour)c).enabled) Call(c, "OnEnable", null);
        }

        internal static void Disabling(GameObject go)
        {
            if (go.template || !go.activeInHierarchy) return;
            foreach (var g in go.Tree().ToList().Where(g => g.activeInHierarchy))
                foreach (var b in g.components.OfType<Behaviour>().Where(b => b.awakened && b.enabled).ToList())
                    Call(b, "OnDisable", null);
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            var go = o as GameObject;
            if (go != null)
            {
                Disabling(go);
                foreach (var g in go.Tree().ToList())
                    foreach (var c in g.components.ToList()) { if (c.awakened) Call(c, "OnDestroy", null); c.destroyed = true; }
                foreach (var g in go.Tree().ToList()) g.destroyed = true;
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                roots.Remove(go);
                return;
            }
            var comp = o as Component;
            if (comp != null)
            {
                var b = comp as Behaviour;
                if (b != null && b.awakened && b.enabled && b.gameObject.activeInHierarchy) Call(b, "OnDisable", null);
                if (comp.awakened) Call(comp, "OnDestroy", null);
                comp.gameObject.components.Remove(comp);
            }
            o.destroyed = true;
        }

        /// <summary>Calls a method by name, private ones included; an exception is logged as Unity does.</summary>
        internal static object Call(Component target, string name, object arg)
        {
            var m = FindMethod(target.GetType(), name, arg != null);
            if (m == null) return null;
            try { return m.Invoke(target, m.GetParameters().Length == 1 ? new[] { arg } : null); }
            catch (TargetInvocationException e)
            {
                string line = "Exception in " + target.GetType().Name + "." + name + ": " + e.InnerException;
                Errors.Add(line);
                Print(line);
                return null;
            }
        }

        static MethodInfo FindMethod(Type type, string name, bool withArg)
        {
            string key = type.FullName + ":" + name;
            MethodInfo[] found;
            if (!methodCache.TryGetValue(key, out found))
            {
                var list = new List<MethodInfo>();
                for (var t = type; t != null && t != typeof(Component); t = t.BaseType)
                    list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && m.GetParameters().Length <= 1));
                methodCache[key] = found = list.ToArray();
            }
            return found.FirstOrDefault(m => m.GetParameters().Length == (withArg ? 1 : 0))
                ?? (withArg ? found.FirstOrDefault(m => m.GetParameters().Length == 0) : null);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            if (routine == null) { co.done = true; return co; }
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutine(MonoBehaviour owner, string methodName)
        {
            foreach (var co in coroutines.Where(c => c.owner == owner && c.methodName == methodName).ToList()) Finish(co);
        }

        static void Finish(Coroutine co) { co.done = true; coroutines.Remove(co); }

        static void Advance(Coroutine co)
        {
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e)
            {
                Errors.Add("Exception in coroutine " + co.methodName + ": " + e);
                Print("Exception in coroutine of " + co.owner.GetType().Name + ": " + e);
                more = false;
            }
            if (!more) { Finish(co); return; }
            co.waitFor = co.routine.Current;
            co.frame = Time.frameCount;
            var wait = co.waitFor as WaitForSeconds;
            if (wait != null) co.resumeAt = Time.time + wait.seconds;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToList())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { Finish(co); continue; }
                if ((co.waitFor is WaitForEndOfFrame) != endOfFrame) continue;
                bool ready;
                if (co.waitFor is WaitForEndOfFrame) ready = true;
                else if (co.waitFor is WaitForSeconds) ready = Time.time + 1e-4f >= co.resumeAt && co.frame < Time.frameCount;
                else if (co.waitFor is Coroutine) ready = ((Coroutine)co.waitFor).done;
                else if (co.waitFor is AsyncOperation) ready = ((AsyncOperation)co.waitFor).isDone;
                else ready = co.frame < Time.frameCount;
                if (ready) Advance(co);
            }
        }

        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            var sourceGo = original is Component ? ((Component)original).gameObject : (GameObject)original;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var copy = CopyTree(sourceGo, map);
            foreach (var c in map.Values.OfType<Component>().Where(c => !(c is Transform)).ToList()) Remap(c, map);
            copy.name = sourceGo.name + "(Clone)";
            if (position.HasValue) copy.transform.localPosition = position.Value;
            if (rotation.HasValue) copy.transform.localRotation = rotation.Value;
            if (!copy.template) { roots.Add(copy); Awaken(copy); }
            return original is Component ? (Object)map[original] : copy;
        }

        static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name, BuildingTemplate) { tag = source.tag };
            if (!source.activeSelf) go.SetActive(false);
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (var c in source.components.Where(c => !(c is Transform) && !c.destroyed))
            {
                var copy = (Component)c.CloneShallow();
                copy.gameObject = go;
                copy.awakened = copy.started = false;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in source.transform.children)
            {
                var childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.parentTransform = go.transform;
                go.transform.children.Add(childCopy.transform);
            }
            return go;
        }

        // points the copy's references into the copied hierarchy; lists and arrays are copied
        static void Remap(Component c, Dictionary<object, object> map)
        {
            for (var t = c.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(c, RemapValue(f.GetValue(c), map));
        }

        internal static object RemapValue(object v, Dictionary<object, object> map)
        {
            object mapped;
            if (v == null) return null;
            if (map.TryGetValue(v, out mapped)) return mapped;
            if (v is EventDelegate) return ((EventDelegate)v).Remapped(map);
            if (v is Delegate)
            {
                var d = (Delegate)v;
                return d.Target != null && map.TryGetValue(d.Target, out mapped) ? Delegate.CreateDelegate(d.GetType(), mapped, d.Method) : d;
            }
            if (v is Array)
            {
                var a = (Array)((Array)v).Clone();
                for (int i = 0; i < a.Length; i++) a.SetValue(RemapValue(a.GetValue(i), map), i);
                return a;
            }
            if (v is IList && v.GetType().IsGenericType)
            {
                var list = (IList)Activator.CreateInstance(v.GetType());
                foreach (var item in (IList)v) list.Add(RemapValue(item, map));
                return list;
            }
            return v;
        }
    }
}
