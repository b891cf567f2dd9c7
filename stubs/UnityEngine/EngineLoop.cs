// Stand-in for the engine's player loop (UnityEngine). The engine is not rebuilt: this runs the scripts
// the way it does. EngineLoop.Step(seconds) is the one public call that steps a frame; EngineLoop.Reset()
// starts the engine afresh. Scenes are built by builders registered with SceneManager.RegisterScene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static class EngineLoop
    {
        class Routine { public MonoBehaviour owner; public IEnumerator it; public double until; public bool realtime; public int frame; public bool done; }
        class Timer { public Object target; public MonoBehaviour owner; public string method; public double at; }

        static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<Routine> s_routines = new List<Routine>();
        static readonly List<Timer> s_timers = new List<Timer>();
        static readonly List<Object> s_pendingDestroys = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();
        static int s_defer;
        static bool s_stepping;
        static double s_fixedAccum;
        static string s_pendingScene;

        // Steps one frame of the given length: input edges, fixed steps with physics, Start, Update,
        // coroutines and Invoke timers, tweens, LateUpdate, destroys and a pending scene load.
        public static void Step(float seconds = 1f / 60f)
        {
            s_stepping = true;
            try
            {
                Time.frameCount++;
                Time.realtimeSinceStartup += seconds;
                Time.deltaTime = seconds * Time.timeScale;
                Time.s_time += Time.deltaTime;
                Input.NextFrame();
                TiltFive.Input.NextFrame();

                RunStarts();
                float frameDelta = Time.deltaTime;
                s_fixedAccum += frameDelta;
                // Fixed steps are not capped here, so one long frame runs every FixedUpdate it
                // owes, while Unity limits how much time a frame may catch up with
                // Time.maximumDeltaTime.
                while (Time.timeScale > 0 && s_fixedAccum >= Time.fixedDeltaTime - 1e-6)
                {
                    s_fixedAccum -= Time.fixedDeltaTime;
                    Time.deltaTime = Time.fixedDeltaTime;
                    CallAll("FixedUpdate");
                    Physics.Step(Time.fixedDeltaTime);
                }
                Time.deltaTime = frameDelta;

                RunStarts();
                CallAll("Update");
                StepRoutines();
                StepTimers();
                DG.Tweening.DOTween.Step(Time.deltaTime, seconds);
                CallAll("LateUpdate");

                foreach (Object o in s_pendingDestroys.ToArray())
                    DestroyNow(o);
                s_pendingDestroys.Clear();
            }
            finally
            {
                s_stepping = false;
            }

            if (s_pendingScene != null)
            {
                string scene = s_pendingScene;
                s_pendingScene = null;
                SceneManagement.SceneManager.LoadNow(scene);
            }
        }

        // Destroys every object, kept ones too, and clears time, input, tweens, prefs and scenes.
        public static void Reset()
        {
            foreach (GameObject go in s_objects.ToArray())
                if (go.transform.m_parent is null) DestroyNow(go);
            s_objects.Clear();
            s_routines.Clear();
            s_timers.Clear();
            s_pendingDestroys.Clear();
            s_pendingScene = null;
            s_defer = 0;
            s_fixedAccum = 0;
            Time.Reset();
            Input.Reset();
            TiltFive.Input.Reset();
            DG.Tweening.DOTween.Clear();
            PlayerPrefs.DeleteAll();
            Physics.Reset();
            Application.quitRequested = false;
            SceneManagement.SceneManager.Reset();
        }

        // Runs the builder with Awake held back, as a scene asset or a clone is woken only once whole.
        internal static void Build(Action build)
        {
            s_defer++;
            try { build(); }
            finally { s_defer--; }
            if (s_defer == 0)
                foreach (GameObject go in s_objects.ToArray())
                    if (!go.m_destroyed && go.activeInHierarchy) Activate(go);
        }

        internal static void LoadScene(string name)
        {
            if (s_stepping) s_pendingScene = name;
            else SceneManagement.SceneManager.LoadNow(name);
        }

        internal static void Register(GameObject go) => s_objects.Add(go);

        internal static IEnumerable<GameObject> Live => s_objects.Where(go => !go.m_destroyed && go.activeInHierarchy);

        internal static void Activate(GameObject go)
        {
            if (s_defer > 0 || go.m_destroyed)
                return;
            foreach (Component c in go.m_components.ToArray())
            {
                if (c is not Behaviour b || b.m_destroyed || !go.activeInHierarchy)
                    continue;
                if (!b.m_awoken)
                {
                    b.m_awoken = true;
                    Call(b, "Awake");
                }
                if (b.enabled && !b.m_onEnabled && !b.m_destroyed && go.activeInHierarchy)
                {
                    b.m_onEnabled = true;
                    Call(b, "OnEnable");
                }
            }
            foreach (Transform child in go.transform.m_children.ToArray())
                if (child.gameObject.activeSelf) Activate(child.gameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray())
                if (c is Behaviour b && b.m_onEnabled)
                {
                    b.m_onEnabled = false;
                    Call(b, "OnDisable");
                    s_routines.RemoveAll(r => r.owner == b);
                }
            foreach (Transform child in go.transform.m_children.ToArray())
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
        }

        internal static void SetEnabled(Behaviour b, bool value)
        {
            if (value && !b.m_onEnabled) { b.m_onEnabled = true; Call(b, "OnEnable"); }
            else if (!value && b.m_onEnabled) { b.m_onEnabled = false; Call(b, "OnDisable"); }
        }

        static MethodInfo Method(Type type, string name)
        {
            if (s_methods.TryGetValue((type, name), out MethodInfo found))
                return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            return s_methods[(type, name)] = found;
        }

        // Calls a message by name, private ones too; one that returns IEnumerator runs as a coroutine.
        internal static bool Call(Behaviour b, string name, object arg = null)
        {
            MethodInfo m = Method(b.GetType(), name);
            if (m == null)
                return false;
            object result;
            try { result = m.Invoke(b, m.GetParameters().Length == 1 ? new[] { arg } : null); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
            // Any message that returns IEnumerator starts a coroutine here, Awake and Update
            // included, while Unity runs only some messages, such as Start, that way.
            if (result is IEnumerator routine && b is MonoBehaviour mb)
                StartCoroutine(mb, routine);
            return true;
        }

        static IEnumerable<Behaviour> Running() =>
            Live.ToArray().SelectMany(go => go.m_components.ToArray()).OfType<Behaviour>();

        static void RunStarts()
        {
            foreach (Behaviour b in Running())
                if (b.m_awoken && !b.m_started && b.enabled && !b.m_destroyed && b.gameObject.activeInHierarchy)
                {
                    b.m_started = true;
                    Call(b, "Start");
                }
        }

        static void CallAll(string name)
        {
            foreach (Behaviour b in Running())
                if (b.m_started && b.enabled && !b.m_destroyed && b.gameObject.activeInHierarchy && Method(b.GetType(), name) != null)
                    Call(b, name);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator it)
        {
            Routine r = new Routine { owner = owner, it = it };
            Advance(r);
            if (!r.done)
                s_routines.Add(r);
            return new Coroutine();
        }

        static void Advance(Routine r)
        {
            if (!r.it.MoveNext()) { r.done = true; return; }
            r.frame = Time.frameCount;
            r.realtime = r.it.Current is WaitForSecondsRealtime;
            // Any other yielded value, such as a nested coroutine, WaitUntil or WaitForEndOfFrame,
            // resumes on the next frame's step here, while Unity waits on it as that type asks.
            r.until = r.it.Current is WaitForSeconds w ? Time.s_time + w.m_seconds - 1e-6
                : r.it.Current is WaitForSecondsRealtime real ? Time.realtimeSinceStartup + real.m_seconds - 1e-6 : 0;
        }

        static void StepRoutines()
        {
            foreach (Routine r in s_routines.ToArray())
            {
                if (r.done || Object.Dead(r.owner) || !r.owner.gameObject.activeInHierarchy)
                    r.done = true;
                else if (r.frame < Time.frameCount && (r.realtime ? Time.realtimeSinceStartup : Time.s_time) >= r.until)
                    Advance(r);
            }
            s_routines.RemoveAll(r => r.done);
        }

        internal static void Invoke(MonoBehaviour owner, string method, float time) =>
            s_timers.Add(new Timer { owner = owner, method = method, at = Time.s_time + time - 1e-6 });

        static void StepTimers()
        {
            foreach (Timer t in s_timers.ToArray())
            {
                if (Time.s_time < t.at)
                    continue;
                s_timers.Remove(t);
                if (t.target is not null) DestroyNow(t.target);
                else if (!Object.Dead(t.owner)) Call(t.owner, t.method);
            }
        }

        internal static void Destroy(Object obj, float t)
        {
            if (Object.Dead(obj))
                return;
            if (t > 0)
                s_timers.Add(new Timer { target = obj, at = Time.s_time + t - 1e-6 });
            else if (s_stepping)
                s_pendingDestroys.Add(obj);
            else
                DestroyNow(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.Dead(obj))
                return;
            if (obj is GameObject go)
            {
                go.transform.SetParentKeepLocal(null);
                DestroyTree(go);
            }
            else if (obj is Component c)
            {
                if (c is Behaviour b) Retire(b);
                c.m_gameObject.m_components.Remove(c);
                c.m_destroyed = true;
            }
            else
                obj.m_destroyed = true;
        }

        static void Retire(Behaviour b)
        {
            if (b.m_onEnabled) { b.m_onEnabled = false; Call(b, "OnDisable"); }
            if (b.m_awoken) Call(b, "OnDestroy");
            s_routines.RemoveAll(r => r.owner == b);
            s_timers.RemoveAll(t => t.owner == b);
        }

        // The object's own OnDestroy runs before its children go, so it may still detach some.
        static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray())
                if (c is Behaviour b) Retire(b);
            go.m_destroyed = true;
            foreach (Component c in go.m_components) c.m_destroyed = true;
            s_objects.Remove(go);
            foreach (Transform child in go.transform.m_children.ToArray())
                DestroyTree(child.gameObject);
            go.transform.m_children.Clear();
        }

        internal static void Keep(Object target)
        {
            Transform t = (target as GameObject)?.transform ?? (target as Component)?.transform;
            while (t?.m_parent is not null) t = t.m_parent;
            if (t is not null) t.gameObject.m_keep = true;
        }

        // Every object not kept by DontDestroyOnLoad goes, as a scene load does.
        internal static void Unload()
        {
            foreach (GameObject go in s_objects.ToArray())
                if (!go.m_destroyed && go.transform.m_parent is null && !go.m_keep) DestroyNow(go);
            s_pendingDestroys.Clear();
        }

        internal static T Find<T>() where T : Object
        {
            foreach (GameObject go in Live.ToArray())
            {
                if (go is T self) return self;
                foreach (Component c in go.m_components)
                    if (c is T t) return t;
            }
            return null;
        }

        // Clones a whole hierarchy with every component and its serialized fields; references inside the
        // hierarchy point at the clones.
        internal static T Clone<T>(T original, Transform parent, Vector3? position, Quaternion? rotation) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source is null)
                return (T)original.ShallowCopy();

            Dictionary<object, object> map = new Dictionary<object, object>();
            GameObject root = null;
            Build(() =>
            {
                root = CloneObject(source, map);
                foreach (KeyValuePair<object, object> pair in map.ToArray())
                    if (pair.Key is Component from && from is not Transform)
                        CopyFields(from, pair.Value, map);
                root.name = source.name + "(Clone)";
                // A prefab is an inactive root object; its clones come to life.
                if (source.transform.m_parent is null)
                    root.m_activeSelf = true;
                Transform t = root.transform;
                if (parent is not null)
                    t.SetParentKeepLocal(parent);
                if (position.HasValue)
                {
                    t.position = position.Value;
                    t.rotation = rotation.Value;
                }
                else if (parent is null)
                {
                    t.position = source.transform.position;
                    t.rotation = source.transform.rotation;
                }
            });
            return (T)map[original];
        }

        static GameObject CloneObject(GameObject source, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            go.m_activeSelf = source.m_activeSelf;
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.m_localPosition = source.transform.m_localPosition;
            go.transform.m_localRotation = source.transform.m_localRotation;
            go.transform.m_localScale = source.transform.m_localScale;
            foreach (Component c in source.m_components)
            {
                if (c is Transform)
                    continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_gameObject = go;
                go.m_components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.m_children)
                CloneObject(child.gameObject, map).transform.SetParentKeepLocal(go.transform);
            return go;
        }

        static bool IsStub(Type t) => t.Assembly == typeof(EngineLoop).Assembly;

        // The engine's own types keep all their state; the scripts' keep public and [SerializeField] fields.
        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType))
                        continue;
                    if (IsStub(t) || f.IsPublic || f.IsDefined(typeof(SerializeField)))
                        f.SetValue(to, CloneValue(f.GetValue(from), map));
                }
        }

        static object CloneValue(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out object mapped) ? mapped : o;
                case Array a:
                    Array array = (Array)a.Clone();
                    for (int i = 0; i < array.Length; i++)
                        array.SetValue(CloneValue(a.GetValue(i), map), i);
                    return array;
                case IList list when value.GetType().IsGenericType:
                    IList copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list)
                        copy.Add(CloneValue(item, map));
                    return copy;
            }
            Type type = value.GetType();
            // Only classes are copied field by field. A struct is returned as it stands, so Object
            // references inside it are not redirected to the clones, unlike Unity, which remaps
            // them in serializable structs.
            if (type.IsClass && type != typeof(string) && type.IsDefined(typeof(SerializableAttribute), false))
            {
                object copy = Activator.CreateInstance(type, true);
                CopyFields(value, copy, map);
                return copy;
            }
            // A field whose class is not marked [Serializable] is shared with the original by
            // reference here, while Unity does not serialize such a field and leaves the clone's
            // own initial value.
            return value;
        }
    }
}
