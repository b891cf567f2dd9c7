/*
 * Loads the scene named by mainMenuName as soon as any FadeOut signal arrives, without waiting for
 * the fade to finish.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Uno;

namespace CustomLorvavioScript
{
    public class ReturnToMainMenu : MonoBehaviour
    {
        public string mainMenuName;

        void Awake()
        {
            SignalManager.Instance.SubscribeToSignal("FadeOut", GoBackToMainMenu);
        }

        void OnDestroy()
        {
            SignalManager.Instance.UnsubscribeToSignal("FadeOut", GoBackToMainMenu);
        }

        public void GoBackToMainMenu()
        {
            SceneManager.LoadScene(mainMenuName);
        }
    }
}
