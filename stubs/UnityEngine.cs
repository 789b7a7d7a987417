// Unity engine stand-in: not the real engine. A plain replacement for the UnityEngine members that
// the scripts in src/ call, with the engine behaviour they rely on: scene objects, Awake, Start and
// Update, Instantiate and Destroy, scene loads, PlayerPrefs. Engine is the host's side of it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute { }

    public class Object
    {
        public string name { get; set; }

        /// <summary>
        /// Copies the object with its children and components. Public and [SerializeField] fields are
        /// copied, and a reference into the copied hierarchy points to its copy; other fields start fresh.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            var copies = new Dictionary<object, object>();
            GameObject copy = CopyTree(original, copies);
            foreach (var pair in copies.Where(p => p.Key is Component).ToList())
            {
                for (Type type = pair.Key.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (field.IsPublic || field.IsDefined(typeof(SerializeField)))
                        {
                            field.SetValue(pair.Value, CopyValue(field.GetValue(pair.Key), copies));
                        }
                    }
                }
            }
            copy.transform.SetParent(parent);
            Engine.Wake(copy);
            return copy;
        }

        private static GameObject CopyTree(GameObject original, Dictionary<object, object> copies)
        {
            var copy = new GameObject(original.name) { activeSelf = original.activeSelf };
            copies[original] = copy;
            foreach (Component component in original.components)
            {
                copies[component] = copy.AddComponent(component.GetType());
            }
            foreach (Transform child in original.transform.children)
            {
                CopyTree(child.gameObject, copies).transform.SetParent(copy.transform);
            }
            return copy;
        }

        private static object CopyValue(object value, Dictionary<object, object> copies)
        {
            if (value != null && copies.TryGetValue(value, out object copy))
            {
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var listCopy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    listCopy.Add(CopyValue(item, copies));
                }
                return listCopy;
            }
            return value;
        }

        /// <summary>Removes the object and its children from the scene.</summary>
        public static void Destroy(Object obj)
        {
            (obj as GameObject)?.transform.SetParent(null);
        }
    }

    public class ScriptableObject : Object { }

    public class Sprite : Object { }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
    }

    public class MonoBehaviour : Component
    {
        internal bool awake;
        internal bool started;
    }

    public class Transform : Component
    {
        internal Transform parent;
        internal readonly List<Transform> children = new List<Transform>();

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            transform.SetParent(Engine.scene?.transform);
        }

        public Transform transform { get; }
        public bool activeSelf { get; internal set; } = true;

        /// <summary>A detached or destroyed object, or one of an unloaded scene, is not active.</summary>
        public bool activeInHierarchy => activeSelf && (this == Engine.scene || (transform.parent != null && transform.parent.gameObject.activeInHierarchy));

        public void SetActive(bool value)
        {
            activeSelf = value;
            Engine.Wake(this);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>Components added here wake when the scene loads, or when a copy of them is made.</summary>
        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        /// <summary>The Assets folder under the working directory, as in the editor.</summary>
        public static string dataPath => Path.Combine(Directory.GetCurrentDirectory(), "Assets");
    }

    /// <summary>Values live in memory; Save writes them all to PlayerPrefs.txt in the working directory.</summary>
    public static class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.txt";
        private static Dictionary<string, int> values;

        private static Dictionary<string, int> Values => values ??= File.Exists(FileName)
            ? File.ReadLines(FileName).Select(line => line.Split('\t')).ToDictionary(pair => pair[0], pair => int.Parse(pair[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string key) => Values.TryGetValue(key, out int value) ? value : 0;

        public static void SetInt(string key, int value) => Values[key] = value;

        public static void Save() => File.WriteAllLines(FileName, Values.Select(pair => pair.Key + "\t" + pair.Value));

        public static void DeleteAll() => values = new Dictionary<string, int>();
    }

    /// <summary>
    /// The host's side of the stand-in, not an engine API: the scene builders that the build settings
    /// and scene files would give, and the frame loop.
    /// </summary>
    public static class Engine
    {
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();

        internal static GameObject scene = new GameObject("");
        internal static string sceneToLoad;
        private static readonly List<MonoBehaviour> toStart = new List<MonoBehaviour>();

        /// <summary>A scene load or a Start is still to run.</summary>
        public static bool Pending => sceneToLoad != null || toStart.Exists(b => b.gameObject.activeInHierarchy);

        /// <summary>Start for each new component, then Update for all, then the requested scene load.</summary>
        public static void RunFrame()
        {
            List<MonoBehaviour> ready;
            while ((ready = toStart.FindAll(b => b.gameObject.activeInHierarchy)).Count > 0)
            {
                foreach (MonoBehaviour behaviour in ready)
                {
                    toStart.Remove(behaviour);
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in Behaviours(scene).Where(b => b.started && b.gameObject.activeInHierarchy).ToList())
            {
                Call(behaviour, "Update");
            }
            if (sceneToLoad != null)
            {
                string name = sceneToLoad;
                sceneToLoad = null;
                toStart.Clear();
                var loaded = new GameObject(name);
                loaded.transform.SetParent(null);
                scene = loaded;
                Scenes[name]();
                Wake(scene);
            }
        }

        private static IEnumerable<MonoBehaviour> Behaviours(GameObject gameObject) =>
            gameObject.components.OfType<MonoBehaviour>().Concat(gameObject.transform.children.SelectMany(child => Behaviours(child.gameObject)));

        /// <summary>Awake, once, for each component of an active object; Start follows in the next frame pass.</summary>
        internal static void Wake(GameObject gameObject)
        {
            if (!gameObject.activeInHierarchy)
            {
                return;
            }
            foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().Where(b => !b.awake).ToList())
            {
                behaviour.awake = true;
                toStart.Add(behaviour);
                Call(behaviour, "Awake");
            }
            foreach (Transform child in gameObject.transform.children.ToList())
            {
                Wake(child.gameObject);
            }
        }

        private static void Call(MonoBehaviour behaviour, string method)
        {
            try
            {
                behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.Log(e.InnerException);
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal GameObject root;

        public string name => root.name;

        public GameObject[] GetRootGameObjects() => root.transform.children.Select(child => child.gameObject).ToArray();
    }

    public static class SceneManager
    {
        /// <summary>The scene is switched at the end of the current frame.</summary>
        public static void LoadScene(string sceneName)
        {
            if (!Engine.Scenes.ContainsKey(sceneName))
            {
                throw new ArgumentException("Scene '" + sceneName + "' is not in the build settings.");
            }
            Engine.sceneToLoad = sceneName;
        }

        public static Scene GetActiveScene() => new Scene { root = Engine.scene };
    }
}
