/*
 * Fires a randomly chosen object from the wand's pose when the trigger is pressed during play.
 * Awake subscribes to InputEvent and to the game-flow signals that switch input on and off.
 * GameController then calls Init, which finds the controller and moves the state from Init to
 * Ready. Update fires when Ready, when the trigger has reported pressed and when the controller's
 * m_GameTime is set, computing the speed that carries the shot m_LaunchDistance at m_LaunchAngle.
 * LateUpdate keeps the launcher on the wand, or keeps a reticle in front of it when the wand is
 * off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Uno;

namespace TheDrop
{
    public class Launcher : MonoBehaviour
    {
        #region Public Methods

        
        public void SubscribeToGameFlowSignals()
        {
            SignalManager.Instance.SubscribeToSignal("StartGame", EnableInput);
            SignalManager.Instance.SubscribeToSignal("UnpauseGame", EnableInput);
            SignalManager.Instance.SubscribeToSignal("PauseGame", DisableInput);
            SignalManager.Instance.SubscribeToSignal("GameOver", DisableInput);
        }

        private void UnsubscribeToGameFlowSignals()
        {
            SignalManager.Instance.UnsubscribeToSignal("StartGame", EnableInput);
            SignalManager.Instance.UnsubscribeToSignal("UnpauseGame", EnableInput);
            SignalManager.Instance.UnsubscribeToSignal("PauseGame", DisableInput);
            SignalManager.Instance.UnsubscribeToSignal("GameOver", DisableInput);
        }

        public void EnableInput()
        {
            // Both toggles take effect one frame later through LateEnableInput, so input events
            // handled in the frame the signal arrives still see the old value.
            StartCoroutine(LateEnableInput(() =>
            {
                enabledInput = true;
            }));
            
        }

        public void DisableInput()
        {
            StartCoroutine(LateEnableInput(() => { enabledInput = false; }));
        }

        private IEnumerator LateEnableInput(System.Action call)
        {
            yield return null;
            call?.Invoke();
        }
        #endregion

        #region Protected Methods

        protected void Awake()
        {
            // Starting in Init keeps Update from reading m_Controller, which stays null until Init
            // runs.
            m_State = eState.Init;

            // Subscribe to input signals
            SignalManager.Instance.SubscribeToSignal<InputEvent>("InputEvent", OnInputEvent);
            SubscribeToGameFlowSignals();
        }

        protected void OnDestroy()
        {
            // Unsubscribe from input signals
            SignalManager.Instance.UnsubscribeToSignal<InputEvent>("InputEvent", OnInputEvent);
            UnsubscribeToGameFlowSignals();
        }

        public void Init()
        {
            m_Controller = FindObjectOfType<GameController>();

            if (GetComponent<AudioSource>() != null)
            {
                m_Audio = GetComponent<AudioSource>();
            }
            else { Debug.LogError("No audio source found on launcher"); }

            // I left this as a default
            if (m_LaunchPos == null)
                m_LaunchPos = this.transform;

            if (WandEnabled)
            {
                PlaceLauncher();
            }
            else
            {
                PlaceReticle();
            }

            // Ready is set only here, after m_Controller has been found; the Delay state also
            // returns to Ready below.
            m_State = eState.Ready;
        }

        private void LateUpdate()
        {
            if (WandEnabled)
            {
                PlaceLauncher();
            }
            else
            {
                PlaceReticle();
            }
        }

        protected void Update()
        {
            switch (m_State)
            {
                case eState.Ready:
                    if (m_TriggerPressed && m_Controller.m_GameTime)
                    {
                        ReadyToLaunch();
                        m_State = eState.Fired;
                    }
                    break;
                case eState.Delay:
                    {
                        // Delay counts frame time until it reaches m_LaunchDelay, e.g. 0.5 s takes
                        // 30 frames at 60 fps, then resets the timer for the next use.
                        m_LaunchTimer += Time.deltaTime;
                        if (m_LaunchTimer >= m_LaunchDelay)
                        {
                            m_State = eState.Ready;
                            m_LaunchTimer = 0f;
                        }
                    }
                    break;
                case eState.Init:
                    break;
            }

            // This runs every frame, even in Init, so arrow must be assigned; the arrow shows only
            // while the state is Ready and input is enabled.
            if(m_State == eState.Ready && enabledInput)
            {
                arrow.SetBool("hide", false);
            }
            else
            {
                arrow.SetBool("hide", true);
            }
        }
        #region Drawing


        protected void ReadyToLaunch()
        {
            // The int overload excludes the upper bound and gives 0 to 4, so m_Objects needs at
            // least five entries.
            int pushPopInt = UnityEngine.Random.Range(0, 5);

            // If the source is still playing, the launch clip is skipped rather than restarted.
            if (!m_Audio.isPlaying)
            {
                m_Audio.clip = m_LaunchClip;
                m_Audio.Play();
            }

            // calcualtes the force needed to hit target
            Vector3 launchPosition = m_LaunchPos.position;
            Vector3 targetPosition = transform.position + transform.forward * m_LaunchDistance;
            // This is the level-ground range formula v = sqrt(d·g / sin 2θ). With m_LaunchPos left
            // on the launcher, d equals m_LaunchDistance, so 2 m at 45° with g = 9.81 gives sin
            // 90° = 1 and v ≈ 4.43 m/s. An angle of 0 makes the divisor zero.
            float fireForce = Mathf.Sqrt(Vector3.Distance(launchPosition, targetPosition) * -Physics.gravity.y / Mathf.Sin(Mathf.Deg2Rad * m_LaunchAngle * 2));

            // calcualted the angle in relation to the rotation of the gameobject
            Quaternion rotation = Quaternion.Euler(0, transform.eulerAngles.y, 0);
            // Only the launcher's yaw is kept, then a negative X rotation pitches the shot up by
            // m_LaunchAngle, so the wand's own pitch and roll do not change the arc.
            rotation *= Quaternion.Euler(-m_LaunchAngle, 0, 0);


            Vector3 pos = transform.position;


            // Spawn height is clamped to 4.9–5.95: a launcher at y = 3 spawns at 4.9 and one at y
            // = 7 at 5.95; x and z come from the launcher, not m_LaunchPos.
            pos.y = Mathf.Min(Mathf.Max(4.9f,pos.y),5.95f);
            
            GameObject dropGuy = Instantiate(m_Objects[pushPopInt], pos, rotation);
            // Velocity is set directly, so the object's mass does not change the arc.
            dropGuy.GetComponent<Rigidbody>().velocity = fireForce * dropGuy.transform.forward;
            AudioManager.Instance.PlaySound3D("TheDrop_Commentary_DropGuy", transform, 1f);
        }

        protected void PlaceReticle()
        {
            Vector3 targetPosition = transform.position + transform.forward * m_LaunchDistance;
            // Creates the reticle once; as the launcher's child it then follows the launcher.
            if (m_ReticleInstance == null)
                m_ReticleInstance = Instantiate(m_Reticle, targetPosition, transform.rotation, this.transform);

        }

        protected void PlaceLauncher()
        {
            // Snaps to the wand and reparents to it on every call, so the launcher's world pose
            // matches the wand exactly.
            transform.position = m_Wand.transform.position;
            transform.rotation = m_Wand.transform.rotation;
            transform.parent = m_Wand.transform;
        }

        #endregion

        protected void OnInputEvent(InputEvent inputEvent)
        {
            // Events that arrive while input is disabled are dropped, and m_TriggerPressed keeps
            // its last value.
            if(!enabledInput)
            {
                return;
            }

            // Only trigger events are read; any state other than PRESSED, such as a release, sets
            // the flag false.
            if (inputEvent.id == InputEvent.eID.BUTTON_TRIGGER)
                m_TriggerPressed = InputControl.cast<TriggerButton>(inputEvent.control).state == Button.eState.PRESSED;
        }

        #endregion

        #region Private Methods

        #endregion

        #region Properties
        [HideInInspector]
        public enum eState
        {
            Init,
            Ready, // launcher is ready to launch
            Fired, // launcher has launch an object
            Delay // during the delay, launcher does not launch anything
        }

        private enum PushPop
        {
            Pop1,
            Pop2,
            Pop3,
            Pop4,
            Pop5,
        }

        [SerializeField]
        protected GameObject[] m_Objects;
        [SerializeField]
        protected GameObject m_Reticle;
        [SerializeField]
        protected Transform m_LaunchPos;
        [SerializeField]
        protected AudioClip m_LaunchClip;
        [SerializeField]
        protected AudioClip m_LaunchReadyClip;
        [SerializeField]
        protected float m_LaunchDistance = 2f;
        [SerializeField]
        protected float m_LaunchDelay = 0.5f;
        [SerializeField]
        protected float m_LaunchAngle = 45f;

        protected AudioSource m_Audio;
        protected GameController m_Controller;
        protected float m_LaunchTimer;
        protected GameObject m_ReticleInstance;
        protected bool m_TriggerPressed;

        [SerializeField]
        private InputEvent.eID m_secondaryFireButton;

        [HideInInspector]
        public eState m_State;

        /// <summary>
        /// When true, the launcher is placed on m_Wand in Init and every LateUpdate, so m_Wand must
        /// be assigned; when false, the reticle is used instead.
        /// </summary>
        [SerializeField] private bool WandEnabled = true;

        public Animator arrow;
        public Transform m_Wand;

        private bool enabledInput;
        #endregion
    }
}
