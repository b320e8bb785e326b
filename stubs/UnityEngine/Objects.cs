// A plain stand-in for the Unity engine's objects, not the engine: no renderer, physics or
// editor. It holds only the members that the scene's scripts and the example call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // Copies a GameObject with components of its own. As Unity does, a field that points
        // into the original (its GameObject or a component of it) points into the copy, and a
        // list is copied; the copy stands at the scene's root, at the given position.
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject;
            GameObject copy = new GameObject();
            copy.tag = source.tag;
            copy.SetActive(source.activeSelf);
            Dictionary<object, object> map = new Dictionary<object, object> { { source, copy } };
            foreach (Component part in source.components)
            {
                map[part] = part.Copy();
            }
            copy.components.Clear();
            foreach (Component part in source.components)
            {
                Component own = (Component)map[part];
                copy.components.Add(own);
                for (Type type = own.GetType(); type != typeof(Object); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(Fields))
                    {
                        object value = field.GetValue(own);
                        if (value != null && map.ContainsKey(value))
                        {
                            field.SetValue(own, map[value]);
                        }
                        else if (value is IList && !(value is Array))
                        {
                            field.SetValue(own, Activator.CreateInstance(value.GetType(), value));
                        }
                    }
                }
            }
            copy.transform.SetParent(null, false);
            copy.transform.localPosition = position;
            return copy as T;
        }

        // Takes a GameObject out of the scene: it gets no more messages and is not found.
        public static void Destroy(Object obj)
        {
            GameObject gone = obj as GameObject;
            gone.SetActive(false);
            GameObject.scene.Remove(gone);
        }

        // The stand-in loads one scene and never another, so every object outlives the load.
        public static void DontDestroyOnLoad(Object target)
        {
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public bool activeSelf { get; private set; }

        public GameObject()
        {
            activeSelf = true;
            AddComponent<Transform>();
            scene.Add(this);
        }

        public Transform transform
        {
            get { return GetComponent<Transform>(); }
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T part = new T();
            part.gameObject = this;
            components.Add(part);
            return part;
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null);
        }

        // Calls the method of that name, public or not, on every script of this object.
        public void SendMessage(string methodName, object value)
        {
            foreach (MonoBehaviour script in components.OfType<MonoBehaviour>().ToArray())
            {
                MethodInfo method = script.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (method != null)
                {
                    method.Invoke(script, method.GetParameters().Length == 0 ? null : new[] { value });
                }
            }
        }

        // The active objects of the scene with that tag.
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return scene.Where(obj => obj.activeSelf && obj.tag == tag).ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public string tag
        {
            get { return gameObject.tag; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal Component Copy()
        {
            return (Component)MemberwiseClone();
        }
    }

    public class MonoBehaviour : Component
    {
    }

    public class Collider : Component
    {
    }

    // Positions are kept as local values only: the stand-in has no world space.
    public class Transform : Component
    {
        public Transform parent { get; private set; }
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            this.parent = parent;
        }
    }
}
