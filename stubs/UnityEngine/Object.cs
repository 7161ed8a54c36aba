// Stand-in for the Unity engine: objects, components, messages, the transform hierarchy and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;

        // A component's name is its object's.
        public string name
        {
            get { return this is Component c ? c.gameObject.name : objectName; }
            set
            {
                if (this is Component c)
                    c.gameObject.name = value;
                else
                    objectName = value;
            }
        }

        public static implicit operator bool(Object o)
        {
            return !ReferenceEquals(o, null) && !o.destroyed;
        }

        // A destroyed object equals null.
        public static bool operator ==(Object a, Object b)
        {
            if (!a || !b)
                return !a && !b;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            // Only a GameObject can be cloned here, since any other original fails the cast,
            // whereas Unity also clones a component's whole object and returns the copied
            // component.
            var copy = ((GameObject)(Object)original).Copy(null);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            GameObject.Wake(copy);
            return (T)(Object)copy;
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var copy = ((GameObject)(Object)original).Copy(parent);
            GameObject.Wake(copy);
            return (T)(Object)copy;
        }

        /// <summary>
        /// Destruction happens at once here and sends no OnDisable, whereas Unity waits until the
        /// end of the frame and disables first. Only a GameObject is handled, while Unity also
        /// destroys a single component.
        /// </summary>
        public static void Destroy(Object obj)
        {
            var go = obj as GameObject;
            go.transform.parent = null;
            go.DestroyTree();
        }
    }

    public sealed class GameObject : Object
    {
        internal static List<GameObject> all = new List<GameObject>();
        internal List<Component> components = new List<Component>();

        public Transform transform;
        public int layer;
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name = "New Game Object", params Type[] components)
        {
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            this.components.Add(transform);
            all.Add(this);
            foreach (var type in components.Where(t => t != typeof(RectTransform)))
                AddComponent(type);
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && (ReferenceEquals(transform.parent, null) || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
            if (value)
                Wake(this);
            else
                Sleep(this);
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            if (activeInHierarchy)
                c.Wake();
            return c;
        }

        // Sends a message to the methods of that name on every behaviour of this object, private ones too.
        public void SendMessage(string methodName, object value = null)
        {
            foreach (var c in components.ToArray())
                c.Send(methodName, value == null ? new object[0] : new[] { value });
        }

        public static GameObject Find(string name)
        {
            return all.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // An undefined tag simply gives null here, unlike Unity, which throws.
            return all.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
        }

        // Awake and OnEnable for what an activation made active.
        internal static void Wake(GameObject go)
        {
            if (!go.activeInHierarchy)
                return;
            foreach (var c in go.components.ToArray())
                c.Wake();
            foreach (var child in go.transform.children.ToArray())
                Wake(child.gameObject);
        }

        static void Sleep(GameObject go)
        {
            foreach (var b in go.components.OfType<Behaviour>())
                b.live = false;
            foreach (var child in go.transform.children)
                Sleep(child.gameObject);
        }

        internal GameObject Copy(Transform parent)
        {
            var copy = new GameObject(name + "(Clone)");
            copy.layer = layer;
            copy.tag = tag;
            copy.activeSelf = activeSelf;
            copy.transform.parentTransform = parent;
            if (!ReferenceEquals(parent, null))
                parent.children.Add(copy.transform);
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localRotation = transform.localRotation;
            copy.transform.localScale = transform.localScale;
            // Fields are copied shallowly, so a field that points at an object in the copied
            // hierarchy still points at the original, and a list field is shared. Unity points
            // serialized references at the copies and copies serialized lists.
            foreach (var c in components.Skip(1))
                copy.components.Add(c.Clone(copy));
            foreach (var child in transform.children)
                child.gameObject.Copy(copy.transform);
            return copy;
        }

        internal void DestroyTree()
        {
            foreach (var c in components.OfType<Behaviour>().Where(b => b.awake))
                c.Send("OnDestroy", new object[0]);
            foreach (var child in transform.children.ToArray())
                child.gameObject.DestroyTree();
            foreach (var c in components)
                c.destroyed = true;
            destroyed = true;
            all.Remove(this);
        }
    }

    public class Component : Object
    {
        static Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();

        public GameObject gameObject;

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public Component GetComponent(string type)
        {
            return gameObject.components.FirstOrDefault(c => c.GetType().Name == type);
        }

        internal Component Clone(GameObject owner)
        {
            var c = (Component)MemberwiseClone();
            c.gameObject = owner;
            if (c is Behaviour b)
                b.awake = b.live = b.started = false;
            return c;
        }

        internal virtual void Wake()
        {
        }

        // Calls this component's methods of that name that take these arguments; returns whether there was one.
        internal bool Send(string methodName, object[] args)
        {
            var key = (GetType(), methodName);
            if (!methods.TryGetValue(key, out var found))
            {
                var list = new List<MethodInfo>();
                for (var t = GetType(); t != null; t = t.BaseType)
                    list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == methodName && !list.Any(d => d.GetBaseDefinition() == m.GetBaseDefinition())));
                methods[key] = found = list.ToArray();
            }
            bool sent = false;
            foreach (var m in found.Where(m => m.GetParameters().Length == args.Length))
            {
                m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
                sent = true;
            }
            return sent;
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        internal bool awake, live, started;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                isEnabled = value;
                // Disabling sends no OnDisable here, and neither does SetActive(false), unlike
                // Unity, which sends it in both cases.
                if (!value)
                    live = false;
                else if (awake && gameObject.activeInHierarchy)
                    Wake();
            }
        }

        internal override void Wake()
        {
            if (!awake)
            {
                awake = true;
                Send("Awake", new object[0]);
            }
            if (enabled && !live && !destroyed)
            {
                live = true;
                Send("OnEnable", new object[0]);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { owner = this, routine = routine };
            c.Step();
            return c;
        }
    }

    public class Coroutine
    {
        internal static List<Coroutine> waiting = new List<Coroutine>();
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int frame;
        internal bool endOfFrame;

        internal void Step()
        {
            waiting.Remove(this);
            if (!owner || !owner.gameObject.activeInHierarchy || !routine.MoveNext())
                return;
            // Any yielded value but WaitForEndOfFrame resumes after the next frame's Update, so a
            // yielded Coroutine is not waited for, unlike Unity.
            endOfFrame = routine.Current is WaitForEndOfFrame;
            frame = Time.frameCount;
            waiting.Add(this);
        }
    }

    public class WaitForEndOfFrame
    {
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        // Setting the parent keeps the world position and rotation.
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                // Only position and rotation are kept. Local scale stays as it was, whereas Unity
                // also adjusts it to keep the world scale.
                var p = position;
                var r = rotation;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                parentTransform?.children.Add(this);
                position = p;
                rotation = r;
            }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
            set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
        }

        internal Vector3 lossyScale
        {
            get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            point = localPosition + localRotation * Vector3.Scale(localScale, point);
            return parentTransform == null ? point : parentTransform.TransformPoint(point);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            if (parentTransform != null)
                point = parentTransform.InverseTransformPoint(point);
            point = Quaternion.Inverse(localRotation) * (point - localPosition);
            return new Vector3(point.x / localScale.x, point.y / localScale.y, point.z / localScale.z);
        }

        public Vector3 TransformDirection(Vector3 direction)
        {
            return rotation * direction;
        }

        public void Rotate(Vector3 eulers)
        {
            localRotation = localRotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z);
        }

        public void Translate(Vector3 translation)
        {
            position += rotation * translation;
        }
    }

    // A rect centred on its position, sizeDelta wide and high.
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            float w = sizeDelta.x * 0.5f, h = sizeDelta.y * 0.5f;
            fourCornersArray[0] = TransformPoint(new Vector3(-w, -h, 0));
            fourCornersArray[1] = TransformPoint(new Vector3(-w, h, 0));
            fourCornersArray[2] = TransformPoint(new Vector3(w, h, 0));
            fourCornersArray[3] = TransformPoint(new Vector3(w, -h, 0));
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        /// <summary>
        /// The types are ignored, so AddComponent adds nothing for them, whereas Unity adds the
        /// required components.
        /// </summary>
        public RequireComponent(params Type[] types)
        {
        }
    }
}
