// Stand-in for the Unity engine: objects, components and the scene's game objects, with only the
// members that the scripts and the example call.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum Space
    {
        World,
        Self
    }

    public class Object
    {
        public string name { get; set; }
    }

    public class Material : Object
    {
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    /// <summary>
    /// The frame loop finds Start, FixedUpdate, Update and LateUpdate by name, as Unity does.
    /// </summary>
    public class MonoBehaviour : Component
    {
        internal bool HasStarted;
    }

    public class Renderer : Component
    {
        public Material material { get; set; }
    }

    /// <summary>
    /// Every game object joins the scene when it is made, and keeps its components in the order
    /// they were added.
    /// </summary>
    public class GameObject : Object
    {
        internal static List<GameObject> Scene = new List<GameObject>();
        internal List<Component> Components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Scene.Add(this);
        }

        public Transform transform { get; }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this, name = name };
            Components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return Components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Finds an object by its name, or by a path such as "Parent/Child" that its parents end.
        /// Gives null when no object fits.
        /// </summary>
        public static GameObject Find(string name)
        {
            var names = name.Split('/');
            return Scene.FirstOrDefault(gameObject => gameObject.EndsPath(names));
        }

        protected bool EndsPath(string[] names)
        {
            var node = transform;
            for (int index = names.Length - 1; index >= 0; --index, node = node.parent)
            {
                if (node == null || node.gameObject.name != names[index])
                {
                    return false;
                }
            }
            return true;
        }
    }
}
