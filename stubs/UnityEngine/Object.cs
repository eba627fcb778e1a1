// Part of the Unity engine stand-in: objects, game objects, components, behaviours, transforms and their lifecycle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

#pragma warning disable CS0660, CS0661
namespace UnityEngine
{
    public class Object
    {
        internal string object_name = "";
        internal bool destroyed;

        public string name
        {
            get => this is Component component ? component.gameObject.object_name : object_name;
            set { if (this is Component component) component.gameObject.object_name = value; else object_name = value; }
        }

        public override string ToString() => $"{name} ({GetType().FullName})";

        static bool isNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) => isNull(a) || isNull(b) ? isNull(a) && isNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static void Destroy(Object obj)
        {
            if (!isNull(obj)) EngineHost.to_destroy.Add(obj);
        }

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null, false);

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            GameObject source = original is Component c ? c.gameObject : original as GameObject;
            var map = new Dictionary<Object, Object>();
            GameObject clone = Cloner.cloneHierarchy(source, map);
            clone.object_name = source.object_name + "(Clone)";
            if (parent != null) clone.transform.setParent(parent, worldPositionStays, false);
            if (clone.activeInHierarchy) Lifecycle.activate(clone);
            return (T)map[original];
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool active_self = true;
        internal bool is_prefab;
        public Transform transform { get; internal set; }

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool with_transform)
        {
            object_name = name;
            EngineHost.objects.Add(this);
            if (with_transform) Lifecycle.attach(this, new Transform());
        }

        public bool activeSelf => active_self;
        public bool activeInHierarchy => active_self && !is_prefab && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active_self == value) return;
            bool was = activeInHierarchy;
            active_self = value;
            if (!was && activeInHierarchy) Lifecycle.activate(this);
            else if (was && !activeInHierarchy) Lifecycle.deactivate(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return transform;
            if (type == typeof(RectTransform) || typeof(UI.UIBehaviour).IsAssignableFrom(type)) Lifecycle.makeRectTransform(this);
            if (type == typeof(RectTransform)) return transform;
            var component = (Component)Activator.CreateInstance(type, true);
            Lifecycle.attach(this, component);
            if (component is MonoBehaviour behaviour && activeInHierarchy) Lifecycle.wake(behaviour);
            return component;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        public T[] GetComponents<T>() => components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            foreach (GameObject go in Lifecycle.subtree(this))
                if (includeInactive || go.activeInHierarchy) found.AddRange(go.GetComponents<T>());
            return found.ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentsInChildren<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        internal bool enabled_flag = true;

        public bool enabled
        {
            get => enabled_flag;
            set
            {
                if (enabled_flag == value) return;
                enabled_flag = value;
                if (this is MonoBehaviour behaviour && behaviour.awoken && gameObject.activeInHierarchy)
                {
                    if (value) Lifecycle.enable(behaviour);
                    else Lifecycle.disable(behaviour);
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, enabled_called, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(this, routine);
            EngineHost.coroutines.Add(coroutine);
            coroutine.step();
            return coroutine;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine coroutine in EngineHost.coroutines.Where(c => c.owner == this).ToList()) coroutine.stop();
        }

        public static void print(object message) => Debug.Log(message);
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parent_transform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition { get; set; } = Vector3.zero;
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent
        {
            get => parent_transform;
            set => SetParent(value, true);
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        /// <summary>
        /// Matches direct children by exact name only; Unity's Find also takes slash-separated
        /// paths such as "a/b".
        /// </summary>
        public Transform Find(string name) => children.FirstOrDefault(child => child.name == name);

        public void SetParent(Transform parent, bool worldPositionStays) => setParent(parent, worldPositionStays, true);

        internal void setParent(Transform parent, bool worldPositionStays, bool send_messages)
        {
            bool was_active = gameObject.activeInHierarchy;
            Vector3 world_position = position, world_scale = lossyScale;
            Quaternion world_rotation = rotation;
            parent_transform?.children.Remove(this);
            parent_transform = parent;
            parent?.children.Add(this);
            if (worldPositionStays)
            {
                position = world_position;
                rotation = world_rotation;
                Vector3 parent_scale = parent == null ? Vector3.one : parent.lossyScale;
                localScale = new Vector3(world_scale.x / parent_scale.x, world_scale.y / parent_scale.y, world_scale.z / parent_scale.z);
            }
            if (!send_messages) return;
            if (!was_active && gameObject.activeInHierarchy) Lifecycle.activate(gameObject);
            else if (was_active && !gameObject.activeInHierarchy) Lifecycle.deactivate(gameObject);
        }

        public Vector3 lossyScale
        {
            get
            {
                Vector3 parent_scale = parent_transform == null ? Vector3.one : parent_transform.lossyScale;
                return Vector3.Scale(parent_scale, localScale);
            }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 in_parent = localPosition + localRotation * Vector3.Scale(localScale, point);
            return parent_transform == null ? in_parent : parent_transform.TransformPoint(in_parent);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 in_parent = parent_transform == null ? point : parent_transform.InverseTransformPoint(point);
            Vector3 p = Quaternion.Inverse(localRotation) * (in_parent - localPosition);
            return new Vector3(p.x / localScale.x, p.y / localScale.y, p.z / localScale.z);
        }

        public Vector3 position
        {
            get => parent_transform == null ? localPosition : parent_transform.TransformPoint(localPosition);
            set => localPosition = parent_transform == null ? value : parent_transform.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parent_transform == null ? localRotation : parent_transform.rotation * localRotation;
            set => localRotation = parent_transform == null ? value : Quaternion.Inverse(parent_transform.rotation) * value;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        /// <summary>
        /// Assumes a centered pivot and ignores anchors; Unity computes rect from the pivot, the
        /// anchors and sizeDelta.
        /// </summary>
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>
    /// Coroutine.step does not handle this type, so yielding it resumes on the next frame, while
    /// Unity waits the given unscaled seconds.
    /// </summary>
    public class WaitForSecondsRealtime : YieldInstruction
    {
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal int resume_frame;
        internal double resume_time;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool ready => !done && EngineHost.frame_count >= resume_frame && EngineHost.time >= resume_time;

        internal void stop()
        {
            done = true;
            EngineHost.coroutines.Remove(this);
        }

        internal void step()
        {
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); stack.Clear(); moved = false; }
                if (done) return;
                if (!moved)
                {
                    if (stack.Count > 0) stack.Pop();
                    if (stack.Count > 0) continue;
                    stop();
                    return;
                }
                resume_frame = EngineHost.frame_count + 1;
                resume_time = 0;
                switch (top.Current)
                {
                    case WaitForSeconds wait: resume_time = EngineHost.time + wait.seconds; return;
                    case IEnumerator nested: stack.Push(nested); continue;
                    // Any other yielded value resumes on the next frame here, including a
                    // Coroutine returned by StartCoroutine; Unity waits for a yielded Coroutine to
                    // finish.
                    default: return;
                }
            }
        }
    }

    static class Lifecycle
    {
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        static MethodInfo findMessage(Type type, string message)
        {
            if (messages.TryGetValue((type, message), out MethodInfo found)) return found;
            for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
                found = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return messages[(type, message)] = found;
        }

        internal static void send(MonoBehaviour behaviour, string message)
        {
            MethodInfo method = findMessage(behaviour.GetType(), message);
            if (method == null) return;
            try { method.Invoke(behaviour, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal static void attach(GameObject go, Component component)
        {
            component.gameObject = go;
            go.components.Add(component);
            if (component is Transform transform) go.transform = transform;
            if (component is MonoBehaviour behaviour) EngineHost.behaviours.Add(behaviour);
        }

        internal static void makeRectTransform(GameObject go)
        {
            Transform old = go.transform;
            if (old is RectTransform) return;
            var rect = new RectTransform { localPosition = old.localPosition, localRotation = old.localRotation, localScale = old.localScale };
            rect.gameObject = go;
            rect.parent_transform = old.parent_transform;
            rect.children = old.children;
            if (old.parent_transform != null) old.parent_transform.children[old.parent_transform.children.IndexOf(old)] = rect;
            foreach (Transform child in rect.children) child.parent_transform = rect;
            go.components[go.components.IndexOf(old)] = rect;
            go.transform = rect;
        }

        internal static IEnumerable<GameObject> subtree(GameObject root)
        {
            yield return root;
            foreach (Transform child in root.transform.children.ToList())
                foreach (GameObject go in subtree(child.gameObject)) yield return go;
        }

        internal static void wake(MonoBehaviour behaviour)
        {
            if (EngineHost.building || behaviour.destroyed) return;
            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                send(behaviour, "Awake");
            }
            if (behaviour.enabled_flag && !behaviour.enabled_called && behaviour.gameObject.activeInHierarchy) enable(behaviour);
        }

        internal static void enable(MonoBehaviour behaviour)
        {
            behaviour.enabled_called = true;
            send(behaviour, "OnEnable");
        }

        internal static void disable(MonoBehaviour behaviour)
        {
            behaviour.enabled_called = false;
            send(behaviour, "OnDisable");
        }

        internal static void activate(GameObject root)
        {
            if (EngineHost.building) return;
            foreach (GameObject go in subtree(root))
                foreach (MonoBehaviour behaviour in go.components.OfType<MonoBehaviour>().ToList())
                    if (go.activeInHierarchy) wake(behaviour);
        }

        internal static void deactivate(GameObject root)
        {
            foreach (GameObject go in subtree(root))
            {
                if (go.activeInHierarchy) continue;
                foreach (MonoBehaviour behaviour in go.components.OfType<MonoBehaviour>().ToList())
                {
                    if (behaviour.enabled_called) disable(behaviour);
                    behaviour.StopAllCoroutines();
                }
            }
        }

        internal static void destroy(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToList()) destroy(child.gameObject);
                foreach (Component component in go.components.ToList()) if (!(component is Transform)) destroy(component);
                go.transform.parent_transform?.children.Remove(go.transform);
                go.transform.destroyed = true;
                EngineHost.objects.Remove(go);
            }
            else if (obj is Component component)
            {
                if (component is Transform && !component.gameObject.destroyed) { destroy(component.gameObject); return; }
                if (component is MonoBehaviour behaviour)
                {
                    if (behaviour.enabled_called) disable(behaviour);
                    if (behaviour.awoken) send(behaviour, "OnDestroy");
                    behaviour.StopAllCoroutines();
                    EngineHost.behaviours.Remove(behaviour);
                }
                component.gameObject.components.Remove(component);
            }
            obj.destroyed = true;
        }
    }

    static class Cloner
    {
        static readonly HashSet<Type> engine_bases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform) };

        internal static GameObject cloneHierarchy(GameObject source, Dictionary<Object, Object> map)
        {
            var originals = Lifecycle.subtree(source).ToList();
            foreach (GameObject original in originals)
            {
                var copy = new GameObject(original.object_name, false) { active_self = original.active_self };
                map[original] = copy;
                foreach (Component component in original.components)
                {
                    var component_copy = (Component)Activator.CreateInstance(component.GetType(), true);
                    if (component is Behaviour behaviour) ((Behaviour)component_copy).enabled_flag = behaviour.enabled_flag;
                    Lifecycle.attach(copy, component_copy);
                    map[component] = component_copy;
                }
            }
            foreach (GameObject original in originals)
            {
                Transform copy = ((GameObject)map[original]).transform;
                copy.localPosition = original.transform.localPosition;
                copy.localRotation = original.transform.localRotation;
                copy.localScale = original.transform.localScale;
                if (original != source)
                {
                    copy.parent_transform = (Transform)map[original.transform.parent];
                    copy.parent_transform.children.Add(copy);
                }
                foreach (Component component in original.components) copyFields(component, map[component], map);
            }
            return (GameObject)map[source];
        }

        static void copyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (Type type = from.GetType(); type != null && !engine_bases.Contains(type); type = type.BaseType)
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (serialized(field)) field.SetValue(to, copyValue(field.GetValue(from), map));
        }

        // Unity copies the serialized fields only: the engine's own state, and the scripts' public or
        // [SerializeField] fields of types it can serialize; the rest keep the clone's initial values.
        static bool serialized(FieldInfo field)
        {
            if (field.DeclaringType.Namespace?.StartsWith("UnityEngine") == true) return true;
            if (field.IsNotSerialized || !(field.IsPublic || field.IsDefined(typeof(SerializeField), false))) return false;
            Type type = field.FieldType;
            return !typeof(Delegate).IsAssignableFrom(type) && !type.IsInterface && type != typeof(object)
                && (!type.IsGenericType || type.GetGenericTypeDefinition() == typeof(List<>));
        }

        static object copyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o when map.TryGetValue(o, out Object mapped): return mapped;
                // The clone gets a fresh, empty event, so listeners set on the original are
                // dropped; Unity copies the persistent (serialized) listeners.
                case UnityEventBase e: return Activator.CreateInstance(e.GetType(), true);
                case Array array:
                    var array_copy = (Array)array.Clone();
                    for (int i = 0; i < array.Length; i++) array_copy.SetValue(copyValue(array.GetValue(i), map), i);
                    return array_copy;
                case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var list_copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) list_copy.Add(copyValue(item, map));
                    return list_copy;
                // Other values are shared by reference, so a plain class field points to the same
                // instance in both objects; Unity gives the clone its own copy of a [Serializable]
                // class and does not copy a class that is not serializable.
                default: return value;
            }
        }
    }
}
