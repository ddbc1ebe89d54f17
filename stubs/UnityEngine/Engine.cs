// The engine stand-in's driver (not Unity API): the frame loop, messages by name, activation, coroutines,
// Instantiate and Destroy, and scene loading through the host's scene builders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 0.02f;

        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Component> components = new List<Component>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<KeyValuePair<float, Object>> timedDestroys = new List<KeyValuePair<float, Object>>();
        private static readonly List<Object> pendingDestroys = new List<Object>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static int building;
        private static bool inStep;
        private static string pendingScene;

        /// <summary>Physics hooks here; runs before the behaviours' FixedUpdate.</summary>
        public static event Action FixedStep;
        /// <summary>Runs once a frame after Update and the coroutines (tweens, MEC, animators).</summary>
        public static event Action FrameUpdate;

        /// <summary>Builds the objects of a scene; set by the host.</summary>
        public static Action<string> SceneBuilder;
        /// <summary>Builds the prefab at a resource path, or returns null; set by the host.</summary>
        public static Func<string, GameObject> Prefabs;
        public static string SceneName { get; private set; }
        /// <summary>Exceptions thrown by scripts' messages, logged as Unity does.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        public static IEnumerable<GameObject> AllObjects
        {
            get { return objects.Where(g => !g.destroyed).ToArray(); }
        }

        public static void Reset()
        {
            foreach (GameObject g in objects)
            {
                g.destroyed = true;
                g.components.ForEach(c => c.destroyed = true);
            }
            objects.Clear();
            components.Clear();
            coroutines.Clear();
            timedDestroys.Clear();
            pendingDestroys.Clear();
            FixedStep = null;
            FrameUpdate = null;
            Errors.Clear();
            building = 0;
            inStep = false;
            pendingScene = null;
            SceneName = null;
            Time.Reset();
            Input.Reset();
            // Every Reset restarts the random sequence from one fixed seed, so runs repeat
            // exactly; Unity starts from a different seed on each run.
            Random.InitState(Random.DefaultSeed);
        }

        /// <summary>Runs the action with messages held back, then wakes what it made, as a scene load does.</summary>
        public static void Build(Action action)
        {
            building++;
            try
            {
                action();
            }
            finally
            {
                building--;
            }
            if (building == 0)
            {
                foreach (GameObject g in objects.ToArray())
                {
                    if (g.transform.parent == null)
                    {
                        ActivateTree(g);
                    }
                }
            }
        }

        /// <summary>A prefab: an object kept out of the scene, to be instantiated.</summary>
        public static GameObject NewPrefab(string name, params Type[] components)
        {
            GameObject go = null;
            Build(() =>
            {
                go = new GameObject(name, components);
                go.isPrefab = true;
            });
            return go;
        }

        public static void LoadScene(string name)
        {
            if (inStep)
            {
                pendingScene = name;
                return;
            }
            // Outside a Step the old scene is torn down and the new one built within this call,
            // and during a Step the load happens as soon as that Step ends. Unity's LoadScene
            // never completes within the call itself.
            foreach (GameObject g in objects.ToArray())
            {
                if (!g.destroyed && g.transform.parent == null && !g.dontDestroyOnLoad && !g.isPrefab)
                {
                    DestroyNow(g);
                }
            }
            SceneName = name;
            Time.LevelLoaded();
            Build(() => SceneBuilder?.Invoke(name));
        }

        public static void Run(float seconds)
        {
            // Run(1f) makes Mathf.RoundToInt(1 / 0.02) = 50 calls of Step, each a fixed-length
            // frame, while Unity's frames have no fixed length.
            int frames = Mathf.RoundToInt(seconds / FrameTime);
            for (int i = 0; i < frames; i++)
            {
                Step();
            }
        }

        public static void Step()
        {
            inStep = true;
            try
            {
                Input.BeginFrame();
                Time.BeginFrame();
                foreach (Component c in components.ToArray())
                {
                    if (!c.started && c.awoken && IsRunning(c))
                    {
                        c.started = true;
                        if (Invoke(c, "Start", null, out object result) && result is IEnumerator routine)
                        {
                            StartCoroutine((MonoBehaviour)c, routine);
                        }
                    }
                }
                while (Time.NextFixedStep())
                {
                    // Here the physics hook runs before the behaviours' FixedUpdate, while Unity
                    // steps its physics after FixedUpdate.
                    FixedStep?.Invoke();
                    Broadcast("FixedUpdate");
                }
                Time.EndFixedSteps();
                Broadcast("Update");
                foreach (Coroutine co in coroutines.ToArray())
                {
                    if (co.ReadyToResume())
                    {
                        Advance(co);
                    }
                }
                coroutines.RemoveAll(co => co.done);
                FrameUpdate?.Invoke();
                Broadcast("LateUpdate");
                foreach (KeyValuePair<float, Object> d in timedDestroys.ToArray())
                {
                    if (Time.time >= d.Key)
                    {
                        timedDestroys.Remove(d);
                        DestroyNow(d.Value);
                    }
                }
                foreach (Object o in pendingDestroys.ToArray())
                {
                    DestroyNow(o);
                }
                pendingDestroys.Clear();
            }
            finally
            {
                inStep = false;
            }
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                LoadScene(scene);
            }
            // PlayerPrefs.Save is called after every frame, where Unity saves preferences only on
            // quit or on an explicit Save call.
            PlayerPrefs.Save();
        }

        private static bool IsRunning(Component c)
        {
            return !c.destroyed && c.go.activeInHierarchy && (!(c is Behaviour b) || b.enabled);
        }

        private static void Broadcast(string message)
        {
            foreach (Component c in components.ToArray())
            {
                if (c.started && c is Behaviour && IsRunning(c))
                {
                    Send(c, message, null);
                }
            }
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        internal static void ComponentAdded(Component c)
        {
            components.Add(c);
            if (building == 0 && c.go.activeInHierarchy)
            {
                Wake(c);
            }
        }

        private static void Wake(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake", null);
            }
            if (!c.destroyed && c.go.activeInHierarchy && (!(c is Behaviour b) || b.enabled) && !c.enableSent)
            {
                c.enableSent = true;
                Send(c, "OnEnable", null);
            }
        }

        private static void Sleep(Component c)
        {
            if (c.enableSent)
            {
                c.enableSent = false;
                Send(c, "OnDisable", null);
            }
        }

        private static void ActivateTree(GameObject go)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (!c.destroyed && go.activeInHierarchy)
                {
                    Wake(c);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                ActivateTree(child.gameObject);
            }
        }

        private static void DeactivateTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                Sleep(c);
                if (c is MonoBehaviour m)
                {
                    StopCoroutines(m);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                DeactivateTree(child.gameObject);
            }
        }

        internal static void ActivationChanged(GameObject go, bool was)
        {
            if (building > 0 || was == go.activeInHierarchy)
            {
                return;
            }
            if (was)
            {
                DeactivateTree(go);
            }
            else
            {
                ActivateTree(go);
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (building > 0 || !b.awoken || b.go == null || !b.go.activeInHierarchy)
            {
                return;
            }
            if (b.enabled)
            {
                Wake(b);
            }
            else
            {
                Sleep(b);
            }
        }

        private static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
                    .OrderBy(m => m.GetParameters().Length).FirstOrDefault();
                if (found != null)
                {
                    break;
                }
            }
            methods[(type, name)] = found;
            return found;
        }

        /// <summary>Sends a message by name, as Unity does: private methods too; exceptions are logged.</summary>
        internal static bool Send(Component c, string name, object arg)
        {
            return Invoke(c, name, arg, out _);
        }

        private static bool Invoke(Component c, string name, object arg, out object result)
        {
            result = null;
            MethodInfo m = Find(c.GetType(), name);
            if (m == null)
            {
                return false;
            }
            ParameterInfo[] ps = m.GetParameters();
            try
            {
                result = m.Invoke(c, ps.Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
            }
            catch (ArgumentException e)
            {
                LogException(e);
            }
            return true;
        }

        internal static void LogException(Exception e)
        {
            Errors.Add(e);
            Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            foreach (GameObject g in objects.ToArray())
            {
                if (g.destroyed || !g.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(g))
                {
                    yield return g;
                }
                foreach (Component c in g.components.ToArray())
                {
                    if (!c.destroyed && type.IsInstanceOfType(c))
                    {
                        yield return c;
                    }
                }
            }
        }

        // ---- Destroy ----

        internal static void Destroy(Object obj, float t)
        {
            if (obj == null)
            {
                return;
            }
            if (t > 0)
            {
                timedDestroys.Add(new KeyValuePair<float, Object>(Time.time + t, obj));
            }
            else if (inStep)
            {
                pendingDestroys.Add(obj);
            }
            else
            {
                DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy && building == 0)
                {
                    DeactivateTree(go);
                }
                go.transform.parentValue?.children.Remove(go.transform);
                DestroyTree(go);
            }
            else if (obj is Component c)
            {
                Sleep(c);
                if (c.awoken)
                {
                    Send(c, "OnDestroy", null);
                }
                if (c is MonoBehaviour m)
                {
                    StopCoroutines(m);
                }
                c.destroyed = true;
                c.go.components.Remove(c);
                components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c.awoken)
                {
                    Send(c, "OnDestroy", null);
                }
                if (c is MonoBehaviour m)
                {
                    StopCoroutines(m);
                }
                c.destroyed = true;
                components.Remove(c);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                DestroyTree(child.gameObject);
            }
            go.destroyed = true;
            objects.Remove(go);
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original, Transform parent, bool worldSpace, Action<Transform> place)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<GameObject> made = new List<GameObject>();
            CopyTree(source, map, made);
            foreach (KeyValuePair<Object, Object> pair in map.ToArray())
            {
                if (pair.Value is Transform t)
                {
                    Transform from = (Transform)pair.Key;
                    t.children = from.children.Select(ch => (Transform)map[ch]).ToList();
                    t.parentValue = from.parentValue == null ? null : map.TryGetValue(from.parentValue, out Object p) ? (Transform)p : null;
                }
                else if (pair.Value is Component c)
                {
                    for (Type type = c.GetType(); type != typeof(Behaviour) && type != typeof(Component) && type != typeof(MonoBehaviour); type = type.BaseType)
                    {
                        foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        {
                            if (!f.IsInitOnly || !f.FieldType.IsValueType)
                            {
                                f.SetValue(c, Remap(f.GetValue(c), map, 0));
                            }
                        }
                    }
                }
            }
            GameObject root = (GameObject)map[source];
            root.name = source.name + "(Clone)";
            Transform rt = root.transform;
            if (parent != null)
            {
                Vector3 pos = source.transform.position;
                Quaternion rot = source.transform.rotation;
                rt.parentValue = parent;
                parent.children.Add(rt);
                if (worldSpace)
                {
                    rt.position = pos;
                    rt.rotation = rot;
                }
            }
            place?.Invoke(rt);
            foreach (GameObject g in made)
            {
                objects.Add(g);
                components.AddRange(g.components);
            }
            if (building == 0)
            {
                ActivateTree(root);
            }
            return original is GameObject ? root : map[original];
        }

        private static void CopyTree(GameObject source, Dictionary<Object, Object> map, List<GameObject> made)
        {
            GameObject go = (GameObject)source.ShallowCopy();
            go.isPrefab = false;
            go.dontDestroyOnLoad = false;
            go.components = new List<Component>();
            map[source] = go;
            made.Add(go);
            foreach (Component c in source.components)
            {
                if (c.destroyed)
                {
                    continue;
                }
                Component copy = (Component)c.ShallowCopy();
                copy.go = go;
                copy.awoken = false;
                copy.started = false;
                copy.enableSent = false;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
            {
                CopyTree(child.gameObject, map, made);
            }
        }

        private static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        private static object Remap(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                case null:
                case string _:
                    return value;
                case Object o:
                    return map.TryGetValue(o, out Object mapped) ? mapped : value;
                case Delegate d:
                    return Delegate.Combine(d.GetInvocationList().Select(one =>
                        one.Target is Object t && map.TryGetValue(t, out Object nt) ? Delegate.CreateDelegate(one.GetType(), nt, one.Method) : one).ToArray());
                case Array a:
                    Array na = (Array)a.Clone();
                    for (int i = 0; i < na.Length; i++)
                    {
                        na.SetValue(Remap(na.GetValue(i), map, depth + 1), i);
                    }
                    return na;
            }
            Type type = value.GetType();
            // Values nested more than four levels below a component field are left shared with the
            // original, while Unity's serializer copies nested classes down to ten levels.
            if (type.IsValueType || depth > 4)
            {
                return value;
            }
            if (value is IList list && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList nl = (IList)Activator.CreateInstance(type);
                foreach (object item in list)
                {
                    nl.Add(Remap(item, map, depth + 1));
                }
                return nl;
            }
            if (type.IsSerializable || (type.Namespace ?? "").StartsWith("UnityEngine"))
            {
                object copy = memberwiseClone.Invoke(value, null);
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        f.SetValue(copy, Remap(f.GetValue(copy), map, depth + 1));
                    }
                }
                return copy;
            }
            return value;
        }

        // ---- Coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                return null;
            }
            if (!owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.go.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(owner, routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        private static void Advance(Coroutine co)
        {
            co.lastFrame = Time.frameCount;
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    LogException(e);
                    co.done = true;
                    return;
                }
                if (!moved)
                {
                    co.stack.Pop();
                    co.done = co.stack.Count == 0;
                    continue;
                }
                if (top.Current is IEnumerator nested && !(top.Current is CustomYieldInstruction))
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.Wait(top.Current);
                return;
            }
        }

        internal static void StopCoroutine(Coroutine co)
        {
            if (co != null)
            {
                co.done = true;
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines)
            {
                if (co.owner == owner)
                {
                    co.done = true;
                }
            }
        }
    }
}
