// Stand-in for the Unity engine's object model: objects, game objects, components, behaviours,
// Instantiate (prefab copies with their references remapped), Destroy and DontDestroyOnLoad.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] string objectName;
        [NonSerialized] internal bool destroyed;

        public virtual string name { get => objectName; set => objectName = value; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed, bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object u ? this == u : o == null && destroyed;
        public override int GetHashCode() => base.GetHashCode();

        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Engine.Clone(original, position, rotation);

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj) { if (obj != null) Engine.destroyQueue.Add(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // Unity keeps only root objects and merely warns for a child; here the call marks the
            // root of the target's hierarchy, so the whole tree is kept.
            if (go != null) go.transform.root.gameObject.keep = true;
        }
    }

    public class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool isPrefab, keep;
        [NonSerialized] Transform trans;
        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            trans = new Transform();
            Attach(trans);
            Engine.objects.Add(this);
        }

        public GameObject() : this("New Game Object") { }

        public Transform transform => trans;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                // A RectTransform replaces the plain Transform, as on a UI object.
                var rect = (Transform)Activator.CreateInstance(type);
                rect.CopyPlace(trans);
                components[components.IndexOf(trans)] = rect;
                rect.gameObject = this;
                trans = rect;
                return rect;
            }
            var c = (Component)Activator.CreateInstance(type);
            Attach(c);
            if (c is MonoBehaviour mb && !isPrefab) Engine.Register(mb);
            return c;
        }

        void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>()
        {
            T own = GetComponent<T>();
            if (own != null) return own;
            // Every descendant is searched depth first because objects here have no active state;
            // Unity's GetComponentInChildren skips inactive objects by default.
            foreach (Transform child in trans)
            {
                T found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default;
        }

        /// <summary>Calls the named method on every behaviour of this object that has one.</summary>
        public void SendMessage(string methodName)
        {
            foreach (var mb in components.OfType<MonoBehaviour>().ToList()) Engine.Call(mb, methodName);
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;
        public GameObject gameObject { get => go; internal set => go = value; }
        public Transform transform => go.transform;
        public string tag { get => go.tag; set => go.tag = value; }
        public override string name { get => go.name; set => go.name = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field here, so switching it calls nothing; in Unity, setting enabled runs
        /// OnEnable or OnDisable.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public Coroutine StartCoroutine(string methodName)
        {
            // If no method has that name, m is null and the call throws here, whereas Unity logs
            // an error and starts nothing.
            var m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return StartCoroutine((IEnumerator)m.Invoke(this, null));
        }

        public void StopCoroutine(Coroutine routine) => routine.done = true;

        public void StopAllCoroutines()
        {
            foreach (var c in Engine.coroutines) if (c.owner == this) c.done = true;
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal double until;
        internal int frame;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    /// <summary>
    /// Copies an object (a prefab or a scene object) with its children and components, the way the
    /// engine does: serialized fields are copied, and references into the original point into the copy.
    /// </summary>
    static class Cloner
    {
        public static GameObject Copy(GameObject original, Dictionary<object, object> map, bool root = true)
        {
            var copy = new GameObject(root ? original.name + "(Clone)" : original.name) { tag = original.tag };
            map[original] = copy;
            if (original.transform is RectTransform) copy.AddComponent<RectTransform>();
            map[original.transform] = copy.transform;
            foreach (var c in original.components)
            {
                if (c is Transform) continue;
                var cc = (Component)Activator.CreateInstance(c.GetType());
                cc.gameObject = copy;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in original.transform)
                Copy(child.gameObject, map, false).transform.SetParent(copy.transform, false);
            return copy;
        }

        public static void CopyFields(Dictionary<object, object> map)
        {
            foreach (var pair in map.ToList())
            {
                if (pair.Key is not Component src) continue;
                for (Type t = src.GetType(); t != typeof(Component); t = t.BaseType)
                {
                    bool engineType = t.Assembly == typeof(Object).Assembly;
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly) continue;
                        if (!engineType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                        f.SetValue(pair.Value, MapValue(f.GetValue(src), map));
                    }
                }
            }
        }

        static object MapValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Object && map.TryGetValue(v, out var mapped)) return mapped;
            if (v is UnityEventBase e) return e.CopyMapped(o => o != null && map.TryGetValue(o, out var m) ? m : o);
            if (v is Array a)
            {
                var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(MapValue(a.GetValue(i), map), i);
                return copy;
            }
            if (v is IList list && v.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (var item in list) copy.Add(MapValue(item, map));
                return copy;
            }
            // Any other reference, such as an instance of a serializable class, is shared between
            // the original and the copy here; Unity serializes such values, so the copy gets its
            // own.
            return v;
        }
    }
}
