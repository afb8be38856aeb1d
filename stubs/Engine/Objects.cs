// Stand-in for the Unity engine (UnityEngine): game objects, components and the transform
// hierarchy, with the members that the game's scripts call. Not the engine itself.
using System;
using System.Buffers.Binary;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        internal virtual bool Alive => true;

        /// <summary>
        /// A destroyed object tests false, as in the engine.
        /// </summary>
        public static implicit operator bool(Object obj) => !ReferenceEquals(obj, null) && obj.Alive;

        /// <summary>
        /// Takes effect at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj) => Engine.doomed.Add((GameObject)obj);

        /// <summary>
        /// Takes only a GameObject here, and passing a component throws an invalid cast. Unity
        /// accepts a component and keeps its object.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).keep = true;

        /// <summary>
        /// Clones the object with its children, components and their field values; the clone is
        /// active.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject clone = Clone(original, null);
            clone.name += "(Clone)";
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            Engine.Wake();
            return clone;
        }

        private static GameObject Clone(GameObject original, Transform parent)
        {
            GameObject clone = new GameObject(original.name) { tag = original.tag };
            // Only children copy their active state here, so the root clone is always active. In
            // Unity the clone of an inactive original is inactive too.
            if (parent != null)
            {
                clone.SetActive(original.activeSelf);
            }
            clone.transform.parent = parent;
            clone.transform.localPosition = original.transform.localPosition;
            clone.transform.localRotation = original.transform.localRotation;
            clone.transform.localScale = original.transform.localScale;
            foreach (Component component in original.components)
            {
                if (!(component is Transform))
                {
                    clone.components.Add(component.CloneFor(clone));
                }
            }
            foreach (Transform child in original.transform.children)
            {
                Clone(child.gameObject, clone.transform);
            }
            return clone;
        }
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        internal bool keep;
        internal bool destroyed;
        private bool active = true;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        internal override bool Alive => !destroyed;

        public bool activeSelf => active;

        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Turning an object on wakes its behaviours that have not had Awake.
        /// </summary>
        public void SetActive(bool value)
        {
            bool turnedOn = value && !active;
            active = value;
            if (turnedOn)
            {
                Engine.Wake();
            }
        }

        public Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            Engine.Wake();
            return component;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return default;
        }

        /// <summary>
        /// The first active object of that name, in creation order.
        /// </summary>
        public static GameObject Find(string name) => Engine.objects.Find(o => o.activeInHierarchy && o.name == name);

        /// <summary>
        /// Active objects with the tag, in creation order.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.FindAll(o => o.activeInHierarchy && o.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public bool enabled = true;

        public Transform transform => gameObject.transform;

        public string tag
        {
            get => gameObject.tag;
            set => gameObject.tag = value;
        }

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        internal override bool Alive => gameObject;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal virtual Component CloneFor(GameObject owner)
        {
            // A shallow field copy: a field that points at an object inside the original still
            // points there. Unity's Instantiate redirects such references to the matching objects
            // of the clone.
            Component clone = (Component)MemberwiseClone();
            clone.gameObject = owner;
            return clone;
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken;
        internal bool started;

        internal override Component CloneFor(GameObject owner)
        {
            MonoBehaviour clone = (MonoBehaviour)base.CloneFor(owner);
            clone.awoken = clone.started = false;
            return clone;
        }

        /// <summary>
        /// Runs the routine to its first yield now, then a step a frame; a yielded operation holds
        /// it until done.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                Engine.routines.Add((this, routine));
            }
        }
    }

    public sealed class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        /// <summary>
        /// Setting the parent keeps the world position and rotation.
        /// </summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 oldPosition = position;
                Quaternion oldRotation = rotation;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = oldPosition;
                rotation = oldRotation;
            }
        }

        public Vector3 position
        {
            // Parent scale is left out of these conversions here. In Unity a scaled parent scales
            // its children's offsets too.
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 eulerAngles => rotation.eulerAngles;

        public Vector3 forward => rotation * Vector3.forward;

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// The child of that name, active or not.
        /// </summary>
        public Transform Find(string name) => children.Find(c => c.name == name);

        public void Translate(Vector3 translation) => position += rotation * translation;

        public void Rotate(Vector3 eulers) => localRotation *= Quaternion.Euler(eulers);
    }

    /// <summary>
    /// An axis-aligned box of the given size, centred on its object.
    /// </summary>
    public class Collider : Component
    {
        /// <summary>
        /// Unity's Collider base class has no size; there it belongs to BoxCollider.
        /// </summary>
        public Vector3 size = Vector3.one;
    }

    public class AudioSource : Component
    {
        public bool isPlaying { get; private set; }

        /// <summary>
        /// Stays playing until Pause or Stop here. In Unity isPlaying turns false when a clip that
        /// does not loop ends.
        /// </summary>
        public void Play() => isPlaying = true;

        public void Pause() => isPlaying = false;

        public void Stop() => isPlaying = false;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
    }

    public struct Bounds
    {
        public Vector3 size;
    }

    public class Renderer : Component
    {
        public int sortingOrder;

        /// <summary>
        /// A plain renderer reports zero bounds here. Unity gives the world-space box of what it
        /// draws.
        /// </summary>
        public virtual Bounds bounds => default;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;

        /// <summary>
        /// Built from the sprite's size and local scale alone, ignoring parent scale, rotation and
        /// position. Unity's bounds are the world-space box.
        /// </summary>
        public override Bounds bounds => new Bounds { size = sprite == null ? Vector3.zero : new Vector3(sprite.size.x * transform.localScale.x, sprite.size.y * transform.localScale.y, 0) };
    }

    /// <summary>
    /// An image whose size, at 100 pixels a unit, comes from its PNG header.
    /// </summary>
    public class Sprite : Object
    {
        internal readonly Vector3 size;

        internal Sprite(string file)
        {
            name = Path.GetFileNameWithoutExtension(file);
            byte[] header = new byte[24];
            using (FileStream stream = File.OpenRead(file))
            {
                stream.ReadExactly(header);
            }
            size = new Vector3(BinaryPrimitives.ReadInt32BigEndian(header.AsSpan(16)) / 100f, BinaryPrimitives.ReadInt32BigEndian(header.AsSpan(20)) / 100f, 0);
        }
    }
}
