// Stands in for Unity's engine: the scene's objects and their components, as the scripts call them.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// Unlike Unity, only a GameObject can be copied here (anything else fails the cast). Child
        /// objects are not copied, and the memberwise-copied Transform keeps the original's parent.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            GameObject source = (GameObject)original;
            GameObject copy = new GameObject(source.name + "(Clone)");
            copy.tag = source.tag;
            copy.components.Clear();
            foreach (Component component in source.components)
                copy.components.Add(component.CopyTo(copy));
            copy.transform = copy.GetComponent<Transform>();
            return copy;
        }
    }

    public class GameObject : Object
    {
        public string tag;
        public Transform transform;
        internal List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.scene.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component component in components)
            {
                if (component is T)
                    return (T)component;
            }
            return null;
        }

        public static GameObject Find(string name)
        {
            return Engine.scene.Find(obj => obj.name == name);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Engine.scene.Find(obj => obj.tag == tag);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        internal Component CopyTo(GameObject owner)
        {
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Vector3 eulerAngles;
        public Transform parent;

        public void Translate(Vector3 translation)
        {
            position = new Vector3(position.x + translation.x, position.y + translation.y, position.z + translation.z);
        }

        /// <summary>
        /// Unity applies a true rotation about the axis; this stub just adds axis times angle to
        /// eulerAngles.
        /// </summary>
        public void Rotate(Vector3 axis, float angle)
        {
            eulerAngles = new Vector3(eulerAngles.x + axis.x * angle, eulerAngles.y + axis.y * angle,
                eulerAngles.z + axis.z * angle);
        }

        public Transform GetChild(int index)
        {
            return Engine.scene.FindAll(obj => obj.transform.parent == this)[index].transform;
        }
    }
}
