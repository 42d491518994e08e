// Stand-in for the Unity engine: objects, components, the transform hierarchy and the lifecycle
// messages, plain and single-threaded. Only what the game's scripts, UniRx and the start call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string objectName;
        internal bool destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        internal static bool Alive(Object o)
        {
            return (object)o != null && !o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(a, b)) return true;
            if ((object)b == null) return !Alive(a);
            if ((object)a == null) return !Alive(b);
            return false;
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return Alive(o);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && !Alive(this);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name;
        }

        /// <summary>
        /// As in Unity, a destroyed object's engine members throw.
        /// </summary>
        internal void CheckAlive()
        {
            if (destroyed) throw new MissingReferenceException("The " + GetType().Name + " " + name + " has been destroyed but is still accessed.");
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var clone = source.CloneInto(null, map);
            clone.name = source.name + "(Clone)";
            clone.transform.position = position;
            Host.Print("Instantiate " + clone.name + " at " + position);
            foreach (var component in map.Values.OfType<Component>().ToList())
            {
                Host.Added(component);
            }
            return (T)map[original];
        }

        public static void Destroy(Object obj)
        {
            if (Alive(obj)) Host.destroyQueue.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? ((Component)target).gameObject;
            go.transform.root.gameObject.keepOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static Object FindObjectOfType(Type type)
        {
            return Host.SceneComponents().FirstOrDefault(type.IsInstanceOfType);
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Host.SceneComponents().OfType<T>().ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool asset;
        internal bool keepOnLoad;
        private bool active = true;

        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            asset = Host.buildingPrefab;
            components.Add(new Transform { gameObject = this });
            if (!asset) Host.objects.Add(this);
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get { return active && !asset && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public bool CompareTag(string other)
        {
            return tag == other;
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            var before = Subtree().Where(g => g.activeInHierarchy).ToList();
            active = value;
            Host.Print((value ? "Show " : "Hide ") + name);
            foreach (var go in Subtree())
            {
                if (before.Contains(go) == go.activeInHierarchy) continue;
                foreach (var component in go.components.ToList())
                {
                    if (value) Host.Activate(component);
                    else Host.Deactivate(component);
                }
            }
        }

        internal IEnumerable<GameObject> Subtree()
        {
            yield return this;
            foreach (var child in transform.children.ToList())
            {
                foreach (var go in child.gameObject.Subtree()) yield return go;
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(require.type) == null) AddComponent(require.type);
            }
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            if (!asset) Host.Added(component);
            return component;
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(type.IsInstanceOfType);
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        internal GameObject CloneInto(Transform parent, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(name) { tag = tag, active = active };
            map[this] = clone;
            clone.transform.parent = parent;
            clone.transform.localPosition = transform.localPosition;
            clone.transform.localScale = transform.localScale;
            map[transform] = clone.transform;
            foreach (var component in components.Skip(1))
            {
                var copy = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.gameObject = clone;
                clone.components.Add(copy);
                map[component] = copy;
            }
            foreach (var child in transform.children)
            {
                child.gameObject.CloneInto(clone.transform, map);
            }
            if (parent == null)
            {
                foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            return clone;
        }

        /// <summary>
        /// Copies what Unity serializes: public and [SerializeField] fields that aren't readonly.
        /// </summary>
        private static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            for (var type = from.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsInitOnly || !(field.IsPublic || field.IsDefined(typeof(SerializeField)))) continue;
                    var value = field.GetValue(from);
                    if (value is Object o && map.TryGetValue(o, out var inside)) value = inside;
                    field.SetValue(to, value);
                }
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return gameObject.GetComponents<T>();
        }

        public bool CompareTag(string other)
        {
            return gameObject.CompareTag(other);
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                var world = position;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = world;
            }
        }

        public Transform root
        {
            get { return parentTransform == null ? this : parentTransform.root; }
        }

        public Vector3 lossyScale
        {
            get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.position + Vector3.Scale(parentTransform.lossyScale, localPosition); }
            set
            {
                if (parentTransform == null)
                {
                    localPosition = value;
                    return;
                }
                var scale = parentTransform.lossyScale;
                var offset = value - parentTransform.position;
                localPosition = new Vector3(offset.x / NonZero(scale.x), offset.y / NonZero(scale.y), offset.z / NonZero(scale.z));
            }
        }

        private static float NonZero(float value)
        {
            return value == 0 ? 1 : value;
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public Transform Find(string childName)
        {
            return children.FirstOrDefault(child => child.name == childName);
        }

        public void SetAsLastSibling()
        {
            if (parentTransform == null) return;
            parentTransform.children.Remove(this);
            parentTransform.children.Add(this);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;

        public bool isActiveAndEnabled
        {
            get { return enabled && gameObject.activeInHierarchy; }
        }

        internal bool awoken;
        internal bool started;
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Routine> routines = new List<Routine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var running = new Routine(this, routine);
            routines.Add(running);
            running.Step();
            return running.handle;
        }

        public void StopAllCoroutines()
        {
            foreach (var routine in routines) routine.done = true;
            routines.Clear();
        }
    }

    /// <summary>
    /// A running coroutine: a stack of nested enumerators and what its top one waits for.
    /// </summary>
    internal class Routine
    {
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        private readonly MonoBehaviour owner;
        internal readonly Coroutine handle = new Coroutine();
        internal object waitingFor;
        internal double wakeTime;
        internal int frame;
        internal bool done;

        internal Routine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool Ready(Type phase)
        {
            if (done || (frame == Host.frame && !(waitingFor is WaitForEndOfFrame))) return false;
            if (waitingFor is WaitForSeconds) return phase == null && Host.now >= wakeTime - 1e-6;
            if (waitingFor is Coroutine c) return phase == null && c.finished;
            return phase == (waitingFor is WaitForFixedUpdate || waitingFor is WaitForEndOfFrame ? waitingFor.GetType() : null);
        }

        internal void Step()
        {
            while (!done)
            {
                bool more;
                try
                {
                    more = stack.Peek().MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    more = false;
                    stack.Clear();
                }
                if (!more)
                {
                    if (stack.Count > 1)
                    {
                        stack.Pop();
                        continue;
                    }
                    Finish();
                    return;
                }
                waitingFor = stack.Peek().Current;
                if (waitingFor is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                if (waitingFor is WaitForSeconds wait) wakeTime = Host.now + wait.seconds;
                frame = Host.frame;
                return;
            }
        }

        internal void Finish()
        {
            done = true;
            handle.finished = true;
            owner.routines.Remove(this);
        }
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message)
        {
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal bool finished;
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

    public sealed class WaitForFixedUpdate : YieldInstruction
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

        public virtual void Reset()
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DisallowMultipleComponent : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type type;

        public RequireComponent(Type type)
        {
            this.type = type;
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RuntimeInitializeOnLoadMethod : Attribute
    {
    }
}
