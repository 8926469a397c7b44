// Stand-in for UnityEngine.SceneManagement (Unity's engine is not available here): scenes that the
// player registers by name are built from code, loaded, moved between and unloaded.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    internal sealed class SceneData
    {
        public readonly string name;
        public bool loaded;
        public bool built;

        public SceneData(string name)
        {
            this.name = name;
        }
    }

    public struct Scene
    {
        internal readonly SceneData m_Data;

        internal Scene(SceneData data)
        {
            m_Data = data;
        }

        public string name
        {
            get { return m_Data == null ? null : m_Data.name; }
        }

        public bool isLoaded
        {
            get { return m_Data != null && m_Data.loaded; }
        }
    }

    public static class SceneManager
    {
        internal static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
        internal static readonly List<SceneData> s_Scenes = new List<SceneData>();
        internal static SceneData s_Active;
        static readonly List<KeyValuePair<AsyncOperation, Action>> s_Operations = new List<KeyValuePair<AsyncOperation, Action>>();

        public static Scene GetActiveScene()
        {
            return new Scene(s_Active);
        }

        public static Scene GetSceneByName(string name)
        {
            return new Scene(s_Scenes.Find(s => s.name == name));
        }

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded)
            {
                return false;
            }
            s_Active = scene.m_Data;
            return true;
        }

        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            MoveToScene(go, scene.m_Data);
        }

        internal static void MoveToScene(GameObject root, SceneData scene)
        {
            // A GameObject that has a parent is left where it is, with no message, whereas Unity
            // reports an error when it is asked to move an object that is not a root.
            if (root.transform.parent == null)
            {
                SetScene(root, scene);
            }
        }

        internal static void SetScene(GameObject go, SceneData scene)
        {
            go.m_Scene = scene;
            foreach (Transform child in go.transform.m_Children)
            {
                SetScene(child.gameObject, scene);
            }
        }

        public static void LoadScene(string name, LoadSceneMode mode = LoadSceneMode.Single)
        {
            // The scene is built, and Awake and OnEnable run, before this call returns, whereas
            // Unity's LoadScene finishes loading only on the next frame.
            Build(name, mode);
        }

        /// <summary>Progress rises to 0.9 over frames; the scene is built once activation is allowed.</summary>
        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var op = new AsyncOperation();
            op.allowSceneActivation = true;
            s_Operations.Add(new KeyValuePair<AsyncOperation, Action>(op, () =>
            {
                if (op.progress < 0.9f)
                {
                    op.progress = Math.Min(0.9f, op.progress + 0.1f);
                }
                else if (op.allowSceneActivation)
                {
                    Build(name, mode);
                    op.Complete();
                }
            }));
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string name)
        {
            var op = new AsyncOperation();
            s_Operations.Add(new KeyValuePair<AsyncOperation, Action>(op, () =>
            {
                SceneData scene = s_Scenes.Find(s => s.name == name);
                if (scene != null)
                {
                    Unload(scene);
                }
                op.Complete();
            }));
            return op;
        }

        internal static void Tick()
        {
            foreach (var pair in s_Operations.ToArray())
            {
                Engine.Guard(pair.Value);
            }
            s_Operations.RemoveAll(p => p.Key.isDone);
        }

        static void Unload(SceneData scene)
        {
            foreach (GameObject go in Engine.Objects.ToArray())
            {
                if (go.m_Scene == scene && go.transform.parent == null)
                {
                    Engine.DestroyNow(go);
                }
            }
            scene.loaded = false;
            s_Scenes.Remove(scene);
            if (s_Active == scene)
            {
                s_Active = s_Scenes.Count > 0 ? s_Scenes[0] : null;
            }
        }

        /// <summary>Builds the whole scene, then Awake and OnEnable run for its active objects.</summary>
        static void Build(string name, LoadSceneMode mode)
        {
            Action build;
            if (!s_Builders.TryGetValue(name, out build))
            {
                // This throws for a name that no builder was registered under, whereas Unity logs
                // an error for a scene that it cannot load and returns.
                throw new ArgumentException("Scene '" + name + "' is not registered.");
            }
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData s in s_Scenes.ToArray())
                {
                    Unload(s);
                }
            }
            var scene = new SceneData(name) { loaded = true };
            s_Scenes.Add(scene);
            if (mode == LoadSceneMode.Single || s_Active == null)
            {
                s_Active = scene;
            }
            SceneData previous = Engine.s_Building;
            Engine.s_Building = scene;
            try
            {
                build();
            }
            finally
            {
                Engine.s_Building = previous;
            }
            scene.built = true;
            foreach (GameObject go in Engine.Objects.ToArray())
            {
                if (go.m_Scene == scene && go.activeInHierarchy)
                {
                    Engine.WakeComponents(go);
                }
            }
        }
    }
}
