// Stand-in for the Unity engine's GameObject and Transform: a hierarchy of named objects holding
// components, with local positions; rotation and scale are kept but not applied.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_Asset;
        internal bool m_Kept;

        public GameObject(string name)
        {
            this.name = name;
            Host.Register(this);
            AddComponent(typeof(Transform));
        }

        public Transform transform => (Transform)m_Components[0];
        public bool activeSelf => m_ActiveSelf;

        /// <summary>
        /// A prefab (asset) is never active in the hierarchy.
        /// </summary>
        public bool activeInHierarchy
        {
            get
            {
                Transform parent = transform.m_Parent;
                return !m_Destroyed && m_ActiveSelf && !m_Asset && (parent == null || parent.gameObject.activeInHierarchy);
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf != value)
            {
                m_ActiveSelf = value;
                Host.Sync(this);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            Component component = (Component)Activator.CreateInstance(componentType, true);
            component.m_GameObject = this;
            m_Components.Add(component);
            Host.Added(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in m_Components)
            {
                if (component is T match && !component.m_Destroyed)
                {
                    return match;
                }
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            List<T> result = new List<T>();
            Collect(result, false);
            return result.ToArray();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> result = new List<T>();
            Collect(result, true, includeInactive);
            return result.ToArray();
        }

        void Collect<T>(List<T> result, bool children, bool includeInactive = true)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            foreach (Component component in m_Components)
            {
                if (component is T match && !component.m_Destroyed)
                {
                    result.Add(match);
                }
            }
            if (children)
            {
                foreach (Transform child in transform.m_Children)
                {
                    child.gameObject.Collect(result, true, includeInactive);
                }
            }
        }

        public void SendMessage(string methodName) => Host.SendMessage(this, methodName, null, false, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => Host.SendMessage(this, methodName, value, true, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => Host.SendMessage(this, methodName, null, false, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => Host.SendMessage(this, methodName, value, true, options);

        /// <summary>
        /// Finds an active object by name, or by a path from a root object such as "GUI/Colony".
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject gameObject in Host.Roots())
            {
                Transform found = gameObject.name == name ? gameObject.transform : null;
                if (found == null && name.StartsWith(gameObject.name + "/", StringComparison.Ordinal))
                {
                    found = gameObject.transform.Find(name.Substring(gameObject.name.Length + 1));
                }
                if (found != null && found.gameObject.activeInHierarchy)
                {
                    return found.gameObject;
                }
            }
            if (name.Contains('/'))
            {
                return null;
            }
            foreach (GameObject gameObject in Host.Objects())
            {
                if (gameObject.name == name && gameObject.activeInHierarchy)
                {
                    return gameObject;
                }
            }
            return null;
        }
    }

    public sealed class Transform : Component
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        /// <summary>
        /// Setting the parent keeps the local values.
        /// </summary>
        public Transform parent
        {
            get { return m_Parent; }
            // In this stub the local values stay the same and the world position moves with the
            // new parent. Unity's parent setter keeps the world position and changes the local
            // values instead.
            set
            {
                if (m_Parent != null)
                {
                    m_Parent.m_Children.Remove(this);
                }
                m_Parent = value;
                if (value != null)
                {
                    value.m_Children.Add(this);
                }
                Host.Sync(gameObject);
            }
        }

        public Transform root => m_Parent == null ? this : m_Parent.root;

        public Vector3 position
        {
            get { return m_Parent == null ? localPosition : m_Parent.position + localPosition; }
            set { localPosition = m_Parent == null ? value : value - m_Parent.position; }
        }

        public int childCount => m_Children.Count;

        public Transform GetChild(int index) => m_Children[index];

        /// <summary>
        /// Finds a child by name, or a descendant by a path such as "Tabs/Jobs".
        /// </summary>
        public Transform Find(string name)
        {
            Transform current = this;
            foreach (string part in name.Split('/'))
            {
                current = current.m_Children.Find(child => child.name == part);
                if (current == null)
                {
                    return null;
                }
            }
            return current;
        }

        public Transform FindChild(string name) => Find(name);
    }
}
