// Stand-in for the engine's UI, event and scene modules (UnityEngine.UI, UnityEngine.Events,
// UnityEngine.SceneManagement). Scenes are not assets here: the host registers a builder for each
// scene name with SceneManager.RegisterScene, and LoadScene runs it.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Image : Graphic { }

    public class Text : Graphic
    {
        public string text = "";
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        [NonSerialized] readonly List<UnityAction> m_calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => m_calls.Add(call);
        public void Invoke() { foreach (UnityAction call in m_calls.ToArray()) call(); }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly Dictionary<string, Action> s_builders = new Dictionary<string, Action>();

        // The scene asset's part: the builder makes the scene's objects and sets their fields.
        public static void RegisterScene(string sceneName, Action build) => s_builders[sceneName] = build;

        // Inside a frame the load happens at the end of it, as the engine does.
        public static void LoadScene(string sceneName) => EngineLoop.LoadScene(sceneName);

        internal static void LoadNow(string sceneName)
        {
            if (!s_builders.TryGetValue(sceneName, out Action build))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            EngineLoop.Unload();
            EngineLoop.Build(build);
        }

        internal static void Reset() => s_builders.Clear();
    }
}
