// Unity engine stand-in: the object model (Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform, RectTransform), coroutines, Invoke and the yield instructions. The frame loop is in Player.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Engine objects here live in Player's lists: each new GameObject joins Player.roots until it
    /// is parented, behaviours are registered with Player, Destroy only queues a live object, and
    /// coroutines and invokes are added to Player's lists. Instantiate copies a whole hierarchy
    /// through Cloner, which builds the objects with Player.suspend set, copies fields by
    /// reflection with references inside the tree pointed at the copies, and then copies the
    /// transforms. Unlike Unity, every GameObject carries a RectTransform, and
    /// GetComponent&lt;T&gt; creates a missing concrete component instead of returning null.
    /// </summary>
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        public static implicit operator bool(Object o)
        {
            return !(o is null) && !o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && destroyed;
        }

        public override int GetHashCode()
        {
            return RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        // Clones the whole object (of a component, its object) and returns the copy of the original.
        public static Object Instantiate(Object original)
        {
            Cloner.Clone(original as GameObject ?? ((Component)original).gameObject, out var map);
            return (Object)map[original];
        }

        public static void Destroy(Object obj)
        {
            if (obj)
                Player.destroyQueue.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go)
                go.transform.root.gameObject.keepOnLoad = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keepOnLoad;
        internal bool asset;
        private bool active = true;
        private readonly RectTransform rect;

        public string tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            rect = new RectTransform();
            rect.Attach(this);
            components.Add(rect);
            Player.roots.Add(this);
        }

        public Transform transform
        {
            get { return rect; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (!active || destroyed)
                    return false;
                var parent = rect.parent;
                if (parent is null)
                    return !asset;
                return parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (active == value)
                return;
            bool before = activeInHierarchy;
            active = value;
            Player.HierarchyChanged(this, before);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
                return rect;
            var c = (Component)Activator.CreateInstance(type, true);
            c.Attach(this);
            c.name = name;
            components.Add(c);
            if (c is MonoBehaviour || c is Behaviour)
                Player.Register(c);
            if (activeInHierarchy)
                Player.Activate(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
                if (c is T t && !c.destroyed)
                    return t;
            var type = typeof(T);
            if (type.IsAbstract || type.IsInterface || !typeof(Component).IsAssignableFrom(type))
                return default(T);
            // The scene or prefab that is not written would have held this component, filled in.
            var building = Player.suspend;
            var children = rect.children.Count;
            Player.suspend = true;
            var added = AddComponent(type);
            Player.FillFields(added, this, 0);
            Player.suspend = building;
            if (!building && activeInHierarchy)
            {
                Player.Activate(added);
                foreach (var child in rect.children.Skip(children).ToList())
                    Player.HierarchyChanged(child.gameObject, false);
            }
            return (T)(object)added;
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed)
                    return c;
            return null;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            foreach (var go in Player.Walk(this))
                if (includeInactive || go.activeInHierarchy)
                    foreach (var c in go.components)
                        if (c is T t && !c.destroyed)
                            list.Add(t);
            return list.ToArray();
        }

        public static GameObject Find(string name)
        {
            foreach (var root in Player.roots.ToArray())
                foreach (var go in Player.Walk(root))
                    if (go.name == name && go.activeInHierarchy)
                        return go;
            return null;
        }
    }

    public class Component : Object
    {
        private GameObject owner;

        internal void Attach(GameObject go)
        {
            owner = go;
        }

        public GameObject gameObject
        {
            get { return owner; }
        }

        public Transform transform
        {
            get { return owner.transform; }
        }

        // As in Unity, a component's name is its game object's name.
        public override string name
        {
            get { return owner.name; }
            set { owner.name = value; }
        }

        public string tag
        {
            get { return owner.tag; }
            set { owner.tag = value; }
        }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return owner.GetComponent(type);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return owner.GetComponentsInChildren<T>(includeInactive);
        }

    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value)
                    return;
                isEnabled = value;
                if (gameObject != null && gameObject.activeInHierarchy && !Player.suspend)
                {
                    if (value)
                        Player.Activate(this);
                    else if (Player.Awoken(this))
                        Player.Call(this, "OnDisable");
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            Player.coroutines.Add(co);
            co.Step();
            return co;
        }

        // Stops the coroutines that were started by that method name; the game starts none by name.
        public void StopCoroutine(string methodName)
        {
        }

        public void Invoke(string methodName, float time)
        {
            Player.invokes.Add(new Player.PendingInvoke { owner = this, method = methodName, due = Time.time + time });
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    public class Transform : Component, IEnumerable
    {
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        public Transform root
        {
            get { return parentTransform is null ? this : parentTransform.root; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Vector3 position
        {
            get { return parentTransform is null ? localPosition : parentTransform.TransformPoint(localPosition); }
            set { localPosition = parentTransform is null ? value : parentTransform.InverseTransformPoint(value); }
        }

        // As in Unity: a local point is scaled, rotated (z, then x, then y) and moved by each transform up to the root.
        public Vector3 TransformPoint(Vector3 p)
        {
            var e = localEulerAngles * (float)(Math.PI / 180);
            p = Turn(Turn(Turn(new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z), 0, 1, e.z), 1, 2, e.x), 2, 0, e.y) + localPosition;
            return parentTransform is null ? p : parentTransform.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var e = localEulerAngles * (float)(Math.PI / 180);
            p = Turn(Turn(Turn((parentTransform is null ? p : parentTransform.InverseTransformPoint(p)) - localPosition, 2, 0, -e.y), 1, 2, -e.x), 0, 1, -e.z);
            return new Vector3(Unscale(p.x, localScale.x), Unscale(p.y, localScale.y), Unscale(p.z, localScale.z));
        }

        private static float Unscale(float v, float s)
        {
            return s == 0 ? 0 : v / s;
        }

        // Rotates the point by angle (radians) in the plane of axes a and b (0 x, 1 y, 2 z).
        private static Vector3 Turn(Vector3 p, int a, int b, float angle)
        {
            var v = new[] { p.x, p.y, p.z };
            float c = (float)Math.Cos(angle), s = (float)Math.Sin(angle), va = v[a];
            v[a] = c * va - s * v[b];
            v[b] = s * va + c * v[b];
            return new Vector3(v[0], v[1], v[2]);
        }

        /// <summary>
        /// Parent and local angles are added component-wise here, while Unity composes the
        /// rotations, so the two agree only for turns about one shared axis.
        /// </summary>
        public Vector3 eulerAngles
        {
            get { return parentTransform is null ? localEulerAngles : parentTransform.eulerAngles + localEulerAngles; }
            set { localEulerAngles = parentTransform is null ? value : value - parentTransform.eulerAngles; }
        }

        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        /// <summary>
        /// Only the world position is kept when worldPositionStays is true, while local angles and
        /// scale stay as they were; Unity also keeps world rotation and scale.
        /// </summary>
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (ReferenceEquals(newParent, parentTransform))
                return;
            var go = gameObject;
            bool before = go.activeInHierarchy;
            var world = position;
            if (parentTransform is null)
                Player.roots.Remove(go);
            else
                parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent is null)
                Player.roots.Add(go);
            else
                newParent.children.Add(this);
            if (worldPositionStays)
                position = world;
            Player.HierarchyChanged(go, before);
        }

        /// <summary>
        /// Only direct children with exactly that name are found; Unity's Transform.Find also takes
        /// a slash-separated path down to deeper children.
        /// </summary>
        public Transform Find(string n)
        {
            foreach (var child in children)
                if (child.gameObject.name == n)
                    return child;
            return null;
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);

        /// <summary>
        /// Read and written straight as localPosition's x and y, with no anchors or pivot as in
        /// Unity; rect likewise assumes a centred pivot and depends only on sizeDelta.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector3 anchoredPosition3D
        {
            get { return localPosition; }
            set { localPosition = value; }
        }

        public Rect rect
        {
            get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); }
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        private float resumeAt = -1;
        private Func<bool> waitWhile;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool Ready
        {
            get { return !done && Time.time >= resumeAt && (waitWhile == null || !waitWhile()); }
        }

        // Runs the routine up to its next yield, or to its end.
        internal void Step()
        {
            resumeAt = -1;
            waitWhile = null;
            while (!done && stack.Count > 0)
            {
                var top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    done = true;
                    return;
                }
                if (!more)
                {
                    stack.Pop();
                    continue;
                }
                var y = top.Current;
                switch (y)
                {
                    case WaitForSeconds w:
                        resumeAt = Time.time + w.seconds;
                        return;
                    case Coroutine other:
                        waitWhile = () => !other.done;
                        return;
                    case CustomYieldInstruction custom:
                        waitWhile = () => custom.keepWaiting;
                        return;
                    case IEnumerator nested:
                        stack.Push(nested);
                        continue;
                    // Unity resumes after WaitForEndOfFrame later in the same frame; here it gets
                    // the same delay as null.
                    default:
                        // null, WaitForEndOfFrame and anything else wait a frame.
                        resumeAt = Time.time + Time.deltaTime / 2;
                        return;
                }
            }
            done = true;
        }
    }

    internal static class Cloner
    {
        internal static GameObject Clone(GameObject original, out Dictionary<object, object> map)
        {
            map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var wasBuilding = Player.suspend;
            Player.suspend = true;
            var copy = CopyTree(original, null, map);
            foreach (var pair in map)
                if (pair.Key is Component c && !(c is Transform))
                    CopyFields(c, (Component)pair.Value, map);
            foreach (var pair in map)
                if (pair.Key is Transform t)
                {
                    var ct = (RectTransform)pair.Value;
                    ct.localPosition = t.localPosition;
                    ct.localScale = t.localScale;
                    ct.localEulerAngles = t.localEulerAngles;
                    if (t is RectTransform rt)
                        ct.sizeDelta = rt.sizeDelta;
                }
            copy.name = original.name + "(Clone)";
            Player.suspend = wasBuilding;
            if (!wasBuilding && copy.activeInHierarchy)
                Player.HierarchyChanged(copy, false);
            return copy;
        }

        private static GameObject CopyTree(GameObject original, Transform parent, Dictionary<object, object> map)
        {
            var copy = new GameObject(original.name);
            copy.tag = original.tag;
            if (!original.activeSelf)
                copy.SetActive(false);
            if (parent != null)
                copy.transform.SetParent(parent, false);
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (var c in original.components)
                if (!(c is Transform) && !c.destroyed)
                    map[c] = copy.AddComponent(c.GetType());
            foreach (var child in original.transform.children)
                CopyTree(child.gameObject, copy.transform, map);
            return copy;
        }

        // Copies a component's or plain object's fields as Unity's serialisation would, pointing
        // references inside the cloned hierarchy at the copies.
        internal static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (var type = from.GetType(); type != null && type != typeof(Component) && type != typeof(Object); type = type.BaseType)
            {
                if (type == typeof(Behaviour) || type == typeof(MonoBehaviour))
                    continue;
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly && f.FieldType.IsClass && !f.FieldType.IsArray)
                        continue;
                    if (Player.IsGameType(type) && !Player.IsSerialized(f))
                        continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
            if (from is Behaviour b)
                ((Behaviour)to).enabled = b.enabled;
        }

        private static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null)
                return null;
            if (map != null && map.TryGetValue(value, out var mapped))
                return mapped;
            if (value is Object || value is string || value.GetType().IsValueType || value is Delegate)
                return value;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list)
                    copy.Add(CopyValue(item, map));
                return copy;
            }
            if (value.GetType().IsDefined(typeof(SerializableAttribute), false) && Player.IsGameType(value.GetType()))
            {
                var copy = UnityContractResolver.Create(value.GetType());
                CopyFields(value, copy, map);
                return copy;
            }
            return value;
        }
    }
}
