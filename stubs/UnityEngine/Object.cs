// Stand-in for the Unity engine: Object, the base of everything the engine owns (names, destruction,
// cloning, finding).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    public class Object
    {
        private string objectName = string.Empty;

        /// <summary>True once the engine has destroyed the object; it then compares equal to null.</summary>
        internal bool destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = x is null || x.destroyed;
            bool yNull = y is null || y.destroyed;
            if (xNull || yNull)
            {
                return xNull && yNull;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object exists)
        {
            return exists != null;
        }

        /// <summary>
        /// Compares references only. In Unity, a destroyed object's Equals(null) also gives true,
        /// as == does.
        /// </summary>
        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        /// <summary>Destroys the object at the end of the frame; a GameObject goes with its children.</summary>
        public static void Destroy(Object obj)
        {
            Player.QueueDestroy(obj);
        }

        /// <summary>Keeps the root of the object's hierarchy across scene loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            // Marks the root of whatever hierarchy the object is in. Unity accepts only a root
            // GameObject, or a component on one, and warns otherwise.
            GameObject gameObject = target as GameObject ?? (target as Component)?.gameObject;
            gameObject.transform.root.gameObject.ownScene = SceneManagement.Scene.DontDestroyOnLoad;
        }

        /// <summary>The first component of type T on an active object.</summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            T[] found = FindObjectsOfType<T>();
            return found.Length > 0 ? found[0] : null;
        }

        /// <summary>Every component of type T on active objects.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (GameObject gameObject in Player.HierarchyOrder())
            {
                // Takes only the first T on each object. Unity's FindObjectsOfType returns every
                // matching component, even several on one object.
                T component = gameObject.GetComponent<T>();
                if (gameObject.activeInHierarchy && component != null)
                {
                    found.Add(component);
                }
            }
            return found.ToArray();
        }

        /// <summary>
        /// Clones a GameObject (or the GameObject of a component) with all its children and components,
        /// as the engine's serialisation does: public and [SerializeField] fields are copied, references
        /// into the original's hierarchy point at their clones, other references are kept.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            Dictionary<Object, Object> clones = new Dictionary<Object, Object>();

            Player.suppressAwake++;
            GameObject clone;
            try
            {
                clone = CloneHierarchy(source, null, clones);
                clone.name = source.name + "(Clone)";
                foreach (KeyValuePair<Object, Object> pair in clones)
                {
                    if (pair.Key is Component)
                    {
                        CopySerializedFields(pair.Key, pair.Value, clones);
                    }
                }
            }
            finally
            {
                Player.suppressAwake--;
            }

            clone.activeSelf = source.activeSelf;
            Player.Awaken(clone);
            return (T)clones[original];
        }

        private static GameObject CloneHierarchy(GameObject source, Transform parent, Dictionary<Object, Object> clones)
        {
            GameObject clone = new GameObject(source.name);
            clone.layer = source.layer;
            if (source.transform is RectTransform)
            {
                clone.AddComponent<RectTransform>();
            }
            clones[source] = clone;
            clones[source.transform] = clone.transform;
            if (parent != null)
            {
                clone.transform.SetParent(parent, false);
            }

            foreach (Component component in source.components)
            {
                if (component is Transform)
                {
                    continue;
                }
                clones[component] = clone.AddComponent(component.GetType());
            }

            for (int i = 0; i < source.transform.childCount; i++)
            {
                CloneHierarchy(source.transform.GetChild(i).gameObject, clone.transform, clones);
            }
            clone.activeSelf = source.activeSelf;
            return clone;
        }

        private static void CopySerializedFields(object from, object to, Dictionary<Object, Object> clones)
        {
            for (Type type = from.GetType(); type != typeof(Object) && type != typeof(object); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = (field.IsPublic && !field.IsDefined(typeof(NonSerializedAttribute), false)) || field.IsDefined(typeof(SerializeField), false);
                    if (!serialized || field.IsInitOnly || !IsSerializable(field.FieldType))
                    {
                        continue;
                    }
                    field.SetValue(to, CloneValue(field.GetValue(from), clones));
                }
            }
        }

        private static bool IsSerializable(Type type)
        {
            if (type.IsArray)
            {
                return IsSerializable(type.GetElementType());
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializable(type.GetGenericArguments()[0]);
            }
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)
                || (type.IsValueType && type.Namespace == "UnityEngine")
                || (IsMarkedSerializable(type) && !typeof(Delegate).IsAssignableFrom(type) && !type.IsGenericType);
        }

        private static bool IsMarkedSerializable(Type type)
        {
            return type.IsDefined(typeof(SerializableAttribute), false);
        }

        private static object CloneValue(object value, Dictionary<Object, Object> clones)
        {
            if (value is Object reference)
            {
                return clones.TryGetValue(reference, out Object clone) ? clone : reference;
            }
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CloneValue(array.GetValue(i), clones), i);
                }
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(CloneValue(item, clones));
                }
                return copy;
            }
            // A null field of a [Serializable] class stays null here. Unity's serializer keeps no
            // null for such fields and gives a new instance instead.
            if (value != null && !value.GetType().IsValueType && IsMarkedSerializable(value.GetType()) && !(value is string))
            {
                object copy = Activator.CreateInstance(value.GetType(), true);
                CopySerializedFields(value, copy, clones);
                return copy;
            }
            return value;
        }
    }
}
