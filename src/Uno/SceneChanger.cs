/*
 * Loads a scene only after a fade. ChangeScene records the name and emits FadeOut, and when
 * FadeOutComplete arrives the recorded scene is loaded. ExitGame sends the player to the main menu
 * by the same route. Both handlers are subscribed in Awake and removed in OnDestroy, and Instance
 * points at the changer that woke most recently.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Uno
{
// Class changes scene once the screen has faded out
    public class SceneChanger : MonoBehaviour
    {
        // The main menu's scene
        public const string kMainMenu = "MainMenu";

        public static SceneChanger Instance { get; private set; }

        // Scene to load when the fade out completes
        private string m_nextScene;

        private void Awake()
        {
            Instance = this;
            SignalManager.Instance.SubscribeToSignal("FadeOutComplete", OnFadeOutComplete);
            SignalManager.Instance.SubscribeToSignal("ExitGame", OnExitGame);
        }

        private void OnDestroy()
        {
            SignalManager.Instance.UnsubscribeToSignal("FadeOutComplete", OnFadeOutComplete);
            SignalManager.Instance.UnsubscribeToSignal("ExitGame", OnExitGame);
        }

        public void ChangeScene(string name)
        {
            m_nextScene = name;
            SignalManager.Instance.EmitSignal("FadeOut");
        }

        private void OnExitGame()
        {
            ChangeScene(kMainMenu);
        }

        private void OnFadeOutComplete()
        {
            if (m_nextScene != null)
            {
                string scene = m_nextScene;
                // Clearing the name before the load means a FadeOutComplete with no ChangeScene
                // before it loads nothing. A second ChangeScene made before the fade ends just
                // replaces the name.
                m_nextScene = null;
                SceneManager.LoadScene(scene);
            }
        }
    }
} // end of namespace Uno
