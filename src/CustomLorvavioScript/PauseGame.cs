/*
 * Shows a pause panel on PauseGame and hides it on UnpauseGame, and ignores button input unless
 * paused. While paused, button 2 stops voice audio and emits FadeOut; when FadeOutComplete arrives
 * and the game is still paused, the MainMenu scene loads. Button 1 stops voice audio and emits
 * UnpauseGame, which hides the panel.
 */
using TiltFive.Logging;
using UnityEngine;
using Uno;
using UnityEngine.SceneManagement;

namespace CustomLorvavioScript
{
    public class PauseGame : MonoBehaviour
    {
        public const string kInsetPath = "Data/InstructionsInset";
        /// <summary>
        /// True only between Pause and Unpause; it gates both input handling and the scene load
        /// when the fade completes.
        /// </summary>
        private bool _enableInput;
        public GameObject panel;
        public Animator m_animator;


        void Awake()
        {
            SignalManager.Instance.SubscribeToSignal<InputEvent>("InputEvent", OnInput);
            SignalManager.Instance.SubscribeToSignal("FadeOutComplete", OnFadeComplete);
            SignalManager.Instance.SubscribeToSignal("PauseGame", Pause);
            SignalManager.Instance.SubscribeToSignal("UnpauseGame", Unpause);
        }


        void OnDestroy()
        {
            SignalManager.Instance.UnsubscribeToSignal<InputEvent>("InputEvent", OnInput);
            SignalManager.Instance.UnsubscribeToSignal("FadeOutComplete", OnFadeComplete);
            SignalManager.Instance.UnsubscribeToSignal("PauseGame", Pause);
            SignalManager.Instance.UnsubscribeToSignal("UnpauseGame", Unpause);
        }

        public void Pause()
        {
            panel.SetActive(true);
            _enableInput = true;
        }

        public void Unpause()
        {
            _enableInput = false;
            panel.SetActive(false);
        }


        public void OnFadeComplete()
        {
            // Any FadeOut ends in FadeOutComplete, so this check limits the load to fades that
            // finish while the game is paused.
            if (!_enableInput)
            {
                return;
            }

            SceneManager.LoadScene("MainMenu");
        }

        void OnInput(InputEvent inputEvent)
        {
            if (!_enableInput)
            {
                // We haven't entered into exiting the game yet.
                return;
            }

            if (inputEvent.id == InputEvent.eID.BUTTON_2)
            {
                Button button = InputControl.cast<Button>(inputEvent.control);
                if (button.state == Button.eState.PRESSED)
                {
                    // Both buttons fire the same Exit trigger and stop voice audio; they differ
                    // only in the signal emitted afterwards.
                    m_animator.SetTrigger("Exit");
                    if (AudioManager.Instance != null)
                    {
                        AudioManager.Instance.StopChannel(AudioManager.eChannel.VO);
                    }

                    SignalManager.Instance.EmitSignal("FadeOut");

                }
            }

            else if (inputEvent.id == InputEvent.eID.BUTTON_1)
            {
                Button button = InputControl.cast<Button>(inputEvent.control);
                if (button.state == Button.eState.PRESSED)
                {
                    m_animator.SetTrigger("Exit");
                    if (AudioManager.Instance != null)
                    {
                        AudioManager.Instance.StopChannel(AudioManager.eChannel.VO);
                    }
                    // Unpause runs through the signal handler, which clears _enableInput and hides
                    // the panel.
                    SignalManager.Instance.EmitSignal("UnpauseGame");

                }
            }
        }
    }
}
