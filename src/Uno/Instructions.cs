/*
 * Runs a two-page instructions screen (directions and controls) whose pages are Animator states,
 * driven by "InputEvent" signals. BUTTON_1 and joystick flicks switch pages and keep an optional
 * inset in step. The trigger, BUTTON_2 or a wand stick click fire the "Exit" trigger and stop the
 * VO audio channel. DoneInstructions then emits "kTimerAnim" unless HideInstructions asked for an
 * exit with no game. Signals subscribed in Awake are released in OnDestroy.
 */
using UnityEngine;

namespace Uno
{
    public class Instructions : MonoBehaviour
    {
        public const string kInsetPath = "Data/InstructionsInset";

        /// <summary>
        /// Parent for the spawned inset. It must be assigned whenever insetPrefab is set, because
        /// Start parents to it and copies its rotation.
        /// </summary>
        [SerializeField]
        private Transform m_instructionInsetLocation = null;

        [SerializeField]
        private GameObject m_toDirectionsPrompt = null;

        [SerializeField]
        private GameObject m_toControlsPrompt = null;

        /// <summary>
        /// Minimum absolute joystick x that counts as a page flick. For example, 0.15 is ignored
        /// and -0.3 flips back one page.
        /// </summary>
        [SerializeField]
        private float m_joystickDeadzone = 0.2f;

        [SerializeField]
        private GameObject insetPrefab = null;
        /// <summary>
        /// Null if no insetPrefab is assigned. TogglePage then skips it.
        /// </summary>
        InstructionsInset insInset;

        /// <summary>
        /// When true, DoneInstructions does not emit "kTimerAnim". HideInstructions sets it.
        /// </summary>
        public bool m_hideWithoutGame = false;

        // Animator controller for the menu
        private Animator m_animator;

        /// <summary>
        /// Latch so that one joystick push flips only one page. It clears once the stick returns
        /// inside the deadzone.
        /// </summary>
        private bool pressed;

        // Awake is called when the script instance is being loaded
        private void Awake()
        {
            // Initialize the animator, so signals that come before Start can use it
            m_animator = GetComponent<Animator>();

            // Subscribe to signals
            SignalManager.Instance.SubscribeToSignal<InputEvent>("InputEvent", OnInput);
            SignalManager.Instance.SubscribeToSignal("kHideInstructions", HideInstructions);
        }

        // Start is called before the first frame update
        private void Start()
        {
            if (insetPrefab != null)
            {
                // The instance gets the prefab's local scale and position, but the location's
                // world rotation, so the inset faces the same way as its anchor.
                GameObject inst = Instantiate(insetPrefab, m_instructionInsetLocation);
                inst.transform.localScale = insetPrefab.transform.localScale;
                inst.transform.localPosition = insetPrefab.transform.localPosition;
                inst.transform.rotation = m_instructionInsetLocation.transform.rotation;
                insInset = inst.GetComponent<InstructionsInset>();
            }

            // Start menu switch to directions page
            m_animator.SetTrigger("DirectionsON");
        }

        private void OnDestroy()
        {
            SignalManager.Instance.UnsubscribeToSignal<InputEvent>("InputEvent", OnInput);
            SignalManager.Instance.UnsubscribeToSignal("kHideInstructions", HideInstructions);
        }

        // @brief Handles player input to page through or exit the instructions
        private void OnInput(InputEvent inputEvent)
        {
            if (inputEvent.id == InputEvent.eID.BUTTON_TRIGGER)
            {
                // cast throws NotImplementedException if the control is not a TriggerButton.
                // PRESSED holds for only the first update above threshold, so holding the trigger
                // exits once.
                if (InputControl.cast<TriggerButton>(inputEvent.control).state == Button.eState.PRESSED)
                {
                    // Quit if player presses trigger
                    m_animator.SetTrigger("Exit");
                    AudioManager.Instance.StopChannel(AudioManager.eChannel.VO);
                    // This exit also drops both subscriptions, so later input and hide signals are
                    // ignored. The BUTTON_2 and stick-click exits keep listening.
                    SignalManager.Instance.UnsubscribeToSignal("kHideInstructions", HideInstructions);
                    SignalManager.Instance.UnsubscribeToSignal<InputEvent>("InputEvent", OnInput);
                }
            }
            else if (inputEvent.id == InputEvent.eID.BUTTON_2)
            {
                if (InputControl.cast<Button>(inputEvent.control).state == Button.eState.PRESSED)
                {
                    // End instructions
                    m_animator.SetTrigger("Exit");
                    AudioManager.Instance.StopChannel(AudioManager.eChannel.VO);
                }
            }
            else if (inputEvent.id == InputEvent.eID.BUTTON_1)
            {
                if (InputControl.cast<Button>(inputEvent.control).state == Button.eState.PRESSED)
                {
                    TogglePage(1);
                }
            }
            else if (inputEvent.id == InputEvent.eID.JOYSTICK)
            {
                var vec = InputControl.cast<Joystick>(inputEvent.control).axis;
                // Edge detection. For example, x = -0.5 with pressed false calls TogglePage(-1).
                // Further events at -0.5 do nothing until |x| drops below the deadzone.
                if (Mathf.Abs(vec.x) >= m_joystickDeadzone && !pressed)
                {
                    pressed = true;
                    TogglePage((int) Mathf.Sign(vec.x));
                }
                else if (Mathf.Abs(vec.x) < m_joystickDeadzone && pressed)
                {
                    pressed = false;
                }
            }

            // This check runs on every InputEvent, whatever its id, and polls the primary wand
            // directly.
            if (TiltFive.Input.GetButtonDown(TiltFive.Input.WandButton.STICK_CLICK, TiltFive.ControllerIndex.Primary))
            {
                // End instructions
                m_animator.SetTrigger("Exit");
                AudioManager.Instance.StopChannel(AudioManager.eChannel.VO);
            }
        }

        // @brief Toggle the page back and forth
        private void TogglePage(int dir)
        {
            // When on the direction page
            if (m_animator.GetCurrentAnimatorStateInfo(0).IsName("DirectionsIdle"))
            {
                // Each idle page has one outgoing trigger, so dir only steers the inset. If the
                // animator is mid-transition, neither branch matches and the flip is dropped.
                m_animator.SetTrigger("DirectionsToControls");
                insInset?.TogglePage(dir);
            }
            else if (m_animator.GetCurrentAnimatorStateInfo(0).IsName("ControlsIdle"))
            {
                m_animator.SetTrigger("ControlsToDirections");
                insInset?.TogglePage(dir);
            }
        }

        [ContextMenu("DoneInstructionsManually")]
        private void DoneInstructionsManually()
        {
            m_animator.SetTrigger("Exit");
        }

        /// <summary>
        /// Emits "kTimerAnim" only when no hide was requested, so a normal exit starts the timer
        /// and a hidden exit does not.
        /// </summary>
        public void DoneInstructions()
        {
            // Tell game manager to start playing
            if (!m_hideWithoutGame)
            {
                SignalManager.Instance.EmitSignal("kTimerAnim");
            }
        }

        private void HideInstructions()
        {
            // The flag must be set before "Exit" so that a DoneInstructions call that follows the
            // exit sees it.
            m_hideWithoutGame = true;
            m_animator.SetTrigger("Exit");
        }
    }
}
