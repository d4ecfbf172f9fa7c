// Stand-in for the Unity engine (not Unity itself): game objects, components, the transform
// hierarchy and the MonoBehaviour lifecycle, with only the members the game's scripts and the
// example call. Written for this project from how the scripts use them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        // A destroyed object counts as false, as in Unity.
        public static implicit operator bool(Object o) => o is not null && !o.destroyed;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type type) { }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool active = true;

        public string name;
        public Transform transform { get; }

        /// <summary>A new object is a root of the loaded scene until it is given a parent.</summary>
        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            SceneManager.roots.Add(transform);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Deactivating stops the coroutines of every MonoBehaviour that goes inactive; activating
        /// wakes the components that had not been awoken yet.
        /// </summary>
        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (was && !activeInHierarchy) ForEachBehaviour(PlayerLoop.StopCoroutines);
            if (!was && activeInHierarchy) ForEachBehaviour(PlayerLoop.Wake);
        }

        void ForEachBehaviour(Action<MonoBehaviour> action)
        {
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour mb) action(mb);
            for (int i = 0; i < transform.childCount; i++)
            {
                var child = transform.GetChild(i).gameObject;
                if (child.active) child.ForEachBehaviour(action);
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            if (c is MonoBehaviour mb) PlayerLoop.Add(mb);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
                if (c is T t) return t;
            return default;
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
    }

    /// <summary>
    /// Position is in world units, which the stand-in's camera maps one to one onto the screen; a
    /// child's position follows its parent's. sizeDelta is the rectangle the raycaster tests.
    /// </summary>
    public class Transform : Component
    {
        Transform parentTransform;
        readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Vector2 sizeDelta;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                Siblings.Remove(this);
                parentTransform = value;
                Siblings.Add(this);
            }
        }

        List<Transform> Siblings => parentTransform == null ? SceneManager.roots : parentTransform.children;

        public void SetParent(Transform value) => parent = value;

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public int GetSiblingIndex() => Siblings.IndexOf(this);

        public void SetSiblingIndex(int index)
        {
            var list = Siblings;
            list.Remove(this);
            list.Insert(Math.Clamp(index, 0, list.Count), this);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + gameObject.name + "' is inactive!");
                return null;
            }
            return PlayerLoop.Start(this, routine);
        }

        public void StopAllCoroutines() => PlayerLoop.StopCoroutines(this);

        public static void print(object message) => Debug.Log(message);

        internal void Call(string method)
        {
            for (var t = GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
            {
                var m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m == null) continue;
                try { m.Invoke(this, null); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
                return;
            }
        }
    }
}
