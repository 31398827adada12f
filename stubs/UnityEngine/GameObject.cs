// Stand-in for the Unity engine: GameObject, a named holder of components with its place in the
// object tree and its active state.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Scene ownScene;
        private bool active = true;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            ownScene = SceneManager.GetActiveScene();
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Player.objects.Add(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        public Transform transform { get; private set; }

        public GameObject gameObject
        {
            get { return this; }
        }

        /// <summary>
        /// Any int is kept here, while Unity rejects layers outside 0 to 31.
        /// </summary>
        public int layer { get; set; }

        /// <summary>The scene of the hierarchy's root.</summary>
        public Scene scene
        {
            get { return transform.root.gameObject.ownScene; }
        }

        public bool activeSelf
        {
            get { return active; }
            internal set { active = value; }
        }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            // Deactivating only clears the flag here; Unity also calls OnDisable on the enabled
            // behaviours of the object and of its children.
            active = value;
            if (value)
            {
                Player.Awaken(this);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>A RectTransform takes the place of the Transform; anything else is appended.</summary>
        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(RectTransform))
            {
                if (!(transform is RectTransform))
                {
                    RectTransform rectTransform = new RectTransform();
                    rectTransform.gameObject = this;
                    rectTransform.TakePlaceOf(transform);
                    components[0] = rectTransform;
                    transform = rectTransform;
                }
                return transform;
            }

            Component component = (Component)Activator.CreateInstance(componentType, true);
            component.gameObject = this;
            components.Add(component);
            if (component is Behaviour behaviour)
            {
                Player.behaviours.Add(behaviour);
                Player.Awaken(this);
            }
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return default(T);
        }

        /// <summary>The object itself first, then its children that are active in the hierarchy.</summary>
        public T GetComponentInChildren<T>()
        {
            // The object's own component is returned even when the object is inactive; Unity
            // returns components only from active objects unless inactive ones are asked for.
            T found = GetComponent<T>();
            if (found != null)
            {
                return found;
            }
            for (int i = 0; i < transform.childCount; i++)
            {
                GameObject child = transform.GetChild(i).gameObject;
                if (child.activeInHierarchy)
                {
                    found = child.GetComponentInChildren<T>();
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return default(T);
        }

        /// <summary>The first active object of that name.</summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject gameObject in Player.HierarchyOrder())
            {
                // The name is compared whole, so a name with slashes matches only an object of
                // exactly that name, while Unity's Find reads slashes as a path through the
                // hierarchy.
                if (gameObject.name == name && gameObject.activeInHierarchy)
                {
                    return gameObject;
                }
            }
            return null;
        }
    }
}
