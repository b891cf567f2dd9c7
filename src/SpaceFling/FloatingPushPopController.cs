/*
 * Controls a floating character that, after touching a "Ball"-tagged object, trails behind it on a
 * tether; otherwise it floats, or stands aligned to a planet. Each frame Update either follows the
 * attached object, flies off when that object's parent PopController sets m_LandFollowers, or
 * plays the floating animation. Trigger input arrives through the InputEvent signal and starts one
 * spin per press. The character attaches only once: DetachSpring stops the trailing but leaves
 * m_attached set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TheDrop;
using DG.Tweening;

using Uno;

using Framework;

namespace SpaceFling
{
    public class FloatingPushPopController : MonoBehaviour
    {
        [SerializeField]
        public float m_MinDist = 1;
        [SerializeField]
        private bool m_MoveCamera;
        [SerializeField]
        private float m_CameraSpeed;

        /// <summary>
        /// The object being trailed; null means the character was never attached or has been
        /// detached, which selects the floating branch of Update.
        /// </summary>
        protected GameObject m_WhomToTrail;
        [SerializeField]
        private Vector2 m_OffsetXY;

        private bool m_attached;
        private Vector3 endPosition;
        private LineRenderer m_TetherVFX;

        protected bool m_IsSpinning = false;
        protected bool m_TriggerPressed = false;

        protected bool m_CanSpin = true;

        public bool IsSpinning => m_IsSpinning;

        public GameObject CurrentPlanet { get; set; }

        // Start is called before the first frame update
        void Start()
        {
            Uno.SignalManager.Instance.SubscribeToSignal<InputEvent>("InputEvent", OnInputEvent);
            m_TetherVFX = GetComponentInChildren<LineRenderer>();
        }

        void OnDestroy()
        {
            Uno.SignalManager.Instance.UnsubscribeToSignal<InputEvent>("InputEvent", OnInputEvent);
        }

        // Update is called once per frame
        void Update()
        {
            // Runs before the trailing code, so when both apply, the trailing code then overwrites
            // the facing.
            if (CurrentPlanet != null)
            {
                AlignBody();
            }

            if (m_WhomToTrail != null)
            {
                if (m_WhomToTrail.transform.parent.GetComponent<SpaceFling.PopController>().m_LandFollowers)
                {
                    // Applied on every frame the flag stays set, so the push keeps adding up while
                    // m_WhomToTrail is still assigned.
                    GetComponent<Rigidbody>().AddForce(transform.forward, ForceMode.Impulse);
                    GetComponent<TheDrop.AnimController>().SetAnim("FlyLand");
                    m_TetherVFX.enabled = false;                   
                }
                else
                {
                    // Position
                    endPosition = m_WhomToTrail.transform.position + m_WhomToTrail.transform.right * m_OffsetXY.x + m_WhomToTrail.transform.forward * (-1) + m_WhomToTrail.transform.up * m_OffsetXY.y;

                    // Keep him facing down the path                    
                    transform.forward = m_WhomToTrail.transform.parent.forward;
                    // Lerp by Time.deltaTime * m_CameraSpeed closes a fraction of the gap each
                    // frame; speed 5 at 0.02 s per frame covers 10% of the remaining distance.
                    transform.position = Vector3.Lerp(transform.position, endPosition, Time.deltaTime * m_CameraSpeed);

                    if (!m_IsSpinning)
                    {
                        GetComponent<TheDrop.AnimController>().SetAnim("FlyIdle");
                    }

                    m_TetherVFX.enabled = true;
                    // The tether runs from the trailed object (point 0) to this character (point
                    // 1) and is redrawn every frame.
                    m_TetherVFX.SetPosition(1, transform.position);
                    m_TetherVFX.SetPosition(0, m_WhomToTrail.transform.position);
                }                

                // A spin starts only when the trigger is held and spinning is re-armed; holding
                // the trigger does not repeat it, and releasing the trigger below re-arms the next
                // spin.
                if (m_TriggerPressed && m_CanSpin && !m_IsSpinning)
                {
                    m_IsSpinning = true;
                    GetComponent<TheDrop.AnimController>().SetAnim("FlySpin");
                    m_CanSpin = false;
                } 

                if (!m_TriggerPressed)
                {
                    m_IsSpinning = false;
                    m_CanSpin = true;
                }


            }
            else
            {

                // The floating animation plays only when no planet is set; on a planet the current
                // animation is left as it is.
                if (CurrentPlanet == null)
                {
                    GetComponent<TheDrop.AnimController>().SetAnim("FlyFloat");

                }


                m_TetherVFX.enabled = false;

            }

           
        
        }

        IEnumerator OnSpinComplete()
        {
            yield return new WaitForSeconds(.8f);
            m_IsSpinning = false;
            StartCoroutine(cCoolDownSpin());
        }

        IEnumerator cCoolDownSpin()
        {
            yield return new WaitForSeconds(.2f);
            m_CanSpin = true;
        }

        public void DetachSpring()
        {
            GetComponent<TheDrop.AnimController>().SetAnim("FlyHit");
            // m_attached stays true, so OnTriggerEnter will not attach this character again.
            m_WhomToTrail = null;
        }

        private void OnTriggerEnter(Collider i_col)
        {
            if (i_col.transform.tag == "Ball" && !m_attached)
            {
                m_attached = true;
                m_WhomToTrail = i_col.transform.gameObject;
                // The ball's chain controller returns the sideways and vertical offset this
                // follower keeps.
                m_OffsetXY = i_col.transform.gameObject.GetComponent<PushPopChainController>().ChainNewPushPop();
                Uno.AudioManager.Instance.PlaySound("SE_PickupPushPop", 2.0f);
            }
        }

        private void AlignBody()
        {
            Debug.DrawLine(CurrentPlanet.transform.position, transform.position);
            // The vector from the planet's centre to the character acts as local up; crossing it
            // with -right gives a forward perpendicular to it, which keeps the body upright on the
            // surface.
            Vector3 surfaceNormal = transform.position - CurrentPlanet.transform.position;
            transform.rotation = Quaternion.LookRotation(Vector3.Cross(surfaceNormal, -transform.right), surfaceNormal);
        }


        private void OnInputEvent(InputEvent inputEvent)
        {
            if (inputEvent.id == InputEvent.eID.BUTTON_TRIGGER)
            {
                // Only the trigger button is tracked; m_TriggerPressed is true while its state is
                // HELD and false otherwise.
                m_TriggerPressed = InputControl.cast<TriggerButton>(inputEvent.control).state == Button.eState.HELD;
            }
        }
    }
}
