// Unity engine stand-in: the player loop (life cycle by reflection, coroutines, Invoke, end-of-frame
// destruction and scene swaps), Time, SceneManager, and the building of scenes that are not written.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Unlike Unity's read-only Time.time, this is a field that Player.Frame advances by
        /// deltaTime each frame and that the host may also set.
        /// </summary>
        public static float time;
        /// <summary>
        /// This is a fixed step here rather than measured frame time. timeScale is only stored,
        /// because Frame never multiplies by it, so unscaledTime and smoothDeltaTime just echo time
        /// and deltaTime.
        /// </summary>
        public static float deltaTime = 1f / 30f;
        public static float timeScale = 1f;

        public static float unscaledTime
        {
            get { return time; }
        }

        public static float smoothDeltaTime
        {
            get { return deltaTime; }
        }
    }

    public static class Player
    {
        internal class PendingInvoke
        {
            public MonoBehaviour owner;
            public string method;
            public float due;
        }

        private class State
        {
            public bool awoken, started;
        }

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        private static readonly List<Behaviour> behaviours = new List<Behaviour>();
        private static readonly Dictionary<Behaviour, State> states = new Dictionary<Behaviour, State>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static bool suspend;
        private static int pendingScene = -1;

        /// <summary>Array length given to serialized array fields that a scene leaves empty.</summary>
        public static int arrayLength = 10;

        /// <summary>Build index -> the code that creates that scene's root objects.</summary>
        public static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();

        public static int activeScene = -1;

        internal static bool IsGameType(Type type)
        {
            return type.Assembly != typeof(Object).Assembly && !type.Assembly.GetName().Name.StartsWith("System");
        }

        // Unity's rule: public or [SerializeField] fields of serializable types or engine object references.
        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
                return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true))
                return false;
            var t = f.FieldType.IsArray ? f.FieldType.GetElementType()
                : f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>) ? f.FieldType.GetGenericArguments()[0] : f.FieldType;
            return typeof(Object).IsAssignableFrom(t) || UnityContractResolver.CanSerialize(f.FieldType);
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out var m))
            {
                for (var t = type; t != null && m == null; t = t.BaseType)
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[(type, name)] = m;
            }
            return m;
        }

        internal static void Call(Component c, string name)
        {
            var m = FindMethod(c.GetType(), name);
            if (m == null)
                return;
            try
            {
                m.Invoke(c, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static bool Awoken(Behaviour b)
        {
            return states.TryGetValue(b, out var s) && s.awoken;
        }

        internal static void Register(Component c)
        {
            var b = (Behaviour)c;
            behaviours.Add(b);
            states[b] = new State();
        }

        internal static IEnumerable<GameObject> Walk(GameObject go)
        {
            yield return go;
            foreach (var child in go.transform.children.ToArray())
                foreach (var g in Walk(child.gameObject))
                    yield return g;
        }

        // Awake once, then OnEnable while enabled; Start follows before the first Update.
        internal static void Activate(Component c)
        {
            if (suspend || !(c is Behaviour b) || !states.TryGetValue(b, out var s) || b.destroyed)
                return;
            if (!s.awoken)
            {
                s.awoken = true;
                Call(c, "Awake");
            }
            if (b.enabled && b.gameObject.activeInHierarchy && !b.destroyed)
                Call(c, "OnEnable");
        }

        internal static void HierarchyChanged(GameObject go, bool wasActive)
        {
            if (suspend || go.activeInHierarchy == wasActive)
                return;
            Visit(go, true, !wasActive);
        }

        // Every object below go that is active itself follows go's change.
        private static void Visit(GameObject g, bool top, bool now)
        {
            if (!top && !g.activeSelf)
                return;
            foreach (var c in g.components.ToArray())
            {
                if (now)
                    Activate(c);
                else if (c is Behaviour b && b.enabled && states.TryGetValue(b, out var s) && s.awoken)
                {
                    Call(c, "OnDisable");
                    foreach (var co in coroutines)
                        if (co.owner == b)
                            co.done = true;
                }
            }
            foreach (var child in g.transform.children.ToArray())
                Visit(child.gameObject, false, now);
        }

        /// <summary>Loads a scene at once (the host's start); in game code SceneManager waits for the frame's end.</summary>
        public static void LoadScene(int index)
        {
            foreach (var root in roots.ToArray())
                if (!root.keepOnLoad && !root.asset)
                    DestroyNow(root);
            invokes.RemoveAll(i => i.owner.destroyed);
            activeScene = index;
            suspend = true;
            var before = new HashSet<GameObject>(roots);
            scenes[index]();
            suspend = false;
            foreach (var root in roots.ToArray())
                if (!before.Contains(root) && root.activeInHierarchy)
                    HierarchyChanged(root, false);
        }

        internal static void RequestScene(int index)
        {
            pendingScene = index;
        }

        /// <summary>Runs one frame of the player loop.</summary>
        public static void Frame()
        {
            // Only Start and Update are called by this loop; FixedUpdate and LateUpdate, which
            // Unity also runs each frame, never are.
            Time.time += Time.deltaTime;
            foreach (var b in behaviours.ToArray())
            {
                if (b.destroyed || !b.enabled || !b.gameObject.activeInHierarchy || !states[b].awoken)
                    continue;
                if (!states[b].started)
                {
                    states[b].started = true;
                    Call(b, "Start");
                }
            }
            foreach (var b in behaviours.ToArray())
                if (!b.destroyed && b.enabled && b.gameObject.activeInHierarchy && states[b].started)
                    Call(b, "Update");
            foreach (var inv in invokes.Where(i => i.due <= Time.time).ToList())
            {
                invokes.Remove(inv);
                if (inv.owner)
                {
                    var m = FindMethod(inv.owner.GetType(), inv.method);
                    if (m == null)
                        Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
                    else
                        Call(inv.owner, inv.method);
                }
            }
            foreach (var co in coroutines.ToArray())
                if (co.Ready)
                    co.Step();
            coroutines.RemoveAll(co => co.done);
            foreach (var obj in destroyQueue.ToArray())
                DestroyNow(obj);
            destroyQueue.Clear();
            Input.EndFrame();
            if (pendingScene >= 0)
            {
                var index = pendingScene;
                pendingScene = -1;
                LoadScene(index);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
                return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy)
                    go.SetActive(false);
                foreach (var g in Walk(go).ToList())
                {
                    foreach (var c in g.components)
                        DestroyComponent(c);
                    g.destroyed = true;
                }
                var parent = go.transform.parent;
                if (parent is null)
                    roots.Remove(go);
                else
                    parent.children.Remove(go.transform);
            }
            else if (obj is Component c)
            {
                if (c is Behaviour b && b.enabled && c.gameObject.activeInHierarchy)
                    Call(c, "OnDisable");
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else
                obj.destroyed = true;
        }

        private static void DestroyComponent(Component c)
        {
            if (c is Behaviour b && states.ContainsKey(b))
            {
                if (states[b].awoken)
                    Call(c, "OnDestroy");
                behaviours.Remove(b);
                states.Remove(b);
            }
            foreach (var co in coroutines)
                if (co.owner == c)
                    co.done = true;
            c.destroyed = true;
        }

        /// <summary>Every root object in the scenes (not the prefabs), for the host's display.</summary>
        public static GameObject[] Roots
        {
            get { return roots.Where(root => !root.asset).ToArray(); }
        }

        public static IEnumerable<GameObject> Hierarchy(GameObject root)
        {
            return Walk(root);
        }

        /// <summary>A prefab: an object outside the scene that Instantiate copies into it.</summary>
        public static GameObject Prefab(string name)
        {
            var go = new GameObject(name);
            go.asset = true;
            go.keepOnLoad = true;
            return go;
        }

        /// <summary>
        /// Stands in for a scene file: fills every serialized reference field of the object's
        /// components that is still null with a new child object, recursively.
        /// </summary>
        public static void Fill(GameObject go)
        {
            foreach (var c in go.components.ToArray())
                FillFields(c, go, 0);
        }

        internal static void FillFields(object target, GameObject owner, int depth)
        {
            if (depth > 8)
                return;
            for (var type = target.GetType(); type != null && IsGameType(type); type = type.BaseType)
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(f))
                        continue;
                    var ft = f.FieldType;
                    var value = f.GetValue(target);
                    if (ft.IsArray)
                    {
                        var et = ft.GetElementType();
                        if (!Fillable(et) || (value != null && ((Array)value).Length > 0))
                            continue;
                        var array = Array.CreateInstance(et, arrayLength);
                        for (int i = 0; i < arrayLength; i++)
                            array.SetValue(Make(et, f.Name + "_" + i, owner, depth), i);
                        f.SetValue(target, array);
                    }
                    else if (value == null && Fillable(ft))
                        f.SetValue(target, Make(ft, f.Name, owner, depth));
                }
        }

        private static bool Fillable(Type t)
        {
            if (typeof(Object).IsAssignableFrom(t))
                return !t.IsAbstract;
            return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && IsGameType(t) && t.GetConstructor(Type.EmptyTypes) != null;
        }

        private static object Make(Type t, string name, GameObject owner, int depth)
        {
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                var child = new GameObject(name);
                child.transform.SetParent(owner.transform, false);
                if (t == typeof(GameObject))
                    return child;
                var c = child.GetComponent(t) ?? child.AddComponent(t);
                FillFields(c, child, depth + 1);
                return c;
            }
            var obj = Activator.CreateInstance(t, true);
            if (obj is Object o)
                o.name = name;
            else
                FillFields(obj, owner, depth + 1);
            return obj;
        }
    }

}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        public int buildIndex;

        public string name
        {
            // Unity gives the scene asset's name, while here the name is made from the build
            // index, so index 2 gives Scene2.
            get { return "Scene" + buildIndex; }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            return new Scene { buildIndex = Player.activeScene };
        }

        /// <summary>
        /// As in Unity, the load waits for the frame's end in Player.Frame. An index missing from
        /// Player.scenes throws KeyNotFoundException at that point, where Unity logs an error and
        /// keeps the current scene.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            Player.RequestScene(sceneBuildIndex);
        }

        /// <summary>
        /// The mode is ignored, so an Additive load also destroys the current scene's roots, as
        /// Player.LoadScene does. The load also happens all at once at this frame's end rather than
        /// over later frames.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            Player.RequestScene(sceneBuildIndex);
            return new AsyncOperation();
        }
    }
}
