/*
 * Scores a launched player object that reaches a target by trigger or by collision. Both paths
 * record a landing position, play the hit sound, stop and remove a spline-driven parent when
 * m_UseSpline is set, and call SetScore. SetScore either measures the landing against the scaled
 * radius, optionally split into three rings for points, or awards m_PointValue outright. It then
 * plays voice lines, particles and a TargetBounce ripple. With m_KillOnCollect, the target hides
 * and removes itself along with its parent's help text.
 */
using UnityEngine;
using SplineKitPro;
using Uno;

namespace TheDrop
{
    public class Target : MonoBehaviour
    {
        #region Public Methods

        #endregion

        #region Protected Methods

        protected void Awake()
        {
            if (m_UseSpline && m_SplineAnimator != null)
            {
                // Points the parent's SKSplineAnimator at this spline, so with m_UseSpline on, the
                // target expects a parent with that component.
                transform.parent.GetComponent<SKSplineAnimator>().SplineGameObject = m_SplineAnimator.gameObject;
            }

            if (GetComponentInChildren<ParticleSystem>() != null)
            {
                m_Particles = GetComponentInChildren<ParticleSystem>();
            }
        }

        protected void Start()
        {
            if (GetComponent<AudioSource>() != null)
            {
                m_Audio = GetComponent<AudioSource>();
                m_Audio.clip = m_TargetHitCip;
            }

            if (GetComponent<TargetBounce>() != null)
            {
                m_TargetBounce = GetComponent<TargetBounce>();
            }

            // to get the proper circular radius, multiply by object transform
            m_Radius *= transform.localScale.x;
        }

        protected void OnTriggerEnter(Collider col)
        {
            if (col.gameObject.tag == "Player" && col.gameObject.GetComponent<CollisionHandler>() != null)
            {
                if (m_UseSpline)
                {
                    // Disabling the animator stops the movement; the parent, and this target with
                    // it, is destroyed 0.2 s later.
                    transform.parent.GetComponent<SKSplineAnimator>().enabled = false;
                    Destroy(transform.parent.gameObject, 0.2f);
                }

                if (m_Audio != null)
                {
                    m_Audio.Play();
                }
                // The trigger path uses the player's centre as the landing point and places no
                // landing marker.
                m_LandingPos = col.transform.position;
                SetScore();
            }
        }

        protected void OnCollisionEnter(Collision col)
        {
            // Ignores repeat collisions from the object that scored last, while a different player
            // object can still score.
            if (col.gameObject != m_TriggeringObject || m_TriggeringObject == null)
            {
                // A player already flagged m_OnGround by its CollisionHandler does not score.
                if (col.gameObject.tag == "Player" && col.gameObject.GetComponent<CollisionHandler>() != null && !col.gameObject.GetComponent<CollisionHandler>().m_OnGround)
                {
                    m_TriggeringObject = col.gameObject;
                    // The first contact point is the spot used for scoring, the marker and the
                    // bounce ripple.
                    m_LandingPos = col.contacts[0].point;

                    if (m_Audio != null)
                    {
                        m_Audio.Play();
                    }

                    if (m_UseSpline)
                    {
                        transform.parent.GetComponent<SKSplineAnimator>().enabled = false;
                        Destroy(transform.parent.gameObject, 0.2f);
                    }

                    // The player object must carry a LandingMarker.
                    m_TriggeringObject.GetComponent<LandingMarker>().PlaceMarker(m_LandingPos);
                    SetScore();
                }
            }
        }

        protected void SetScore()
        {
            if (m_UseRadius)
            {
                float distance = Vector3.Distance(transform.position, m_LandingPos);

                // m_Radius was scaled by localScale.x in Start, e.g. 1 at scale 2 becomes 2, and a
                // landing exactly on the edge counts as a hit.
                if (distance <= m_Radius)
                {
                    AudioManager.Instance.PlaySoundChannel("VO_TargetHit", AudioManager.eChannel.VO, SoundPriority, Importance, WaitTimeVO);

                    // A chance of 0 always plays, and this overload picks clap or cheer at even
                    // odds.
                    StaticFunctions.EventCall("AU_Clap", "AU_Cheer", 0.0f, 0.0f);

                    if (m_TargetBounce != null)
                    {
                        m_TargetBounce.OnLanding(m_LandingPos);
                    }

                    if (m_UseRings)
                    {
                        // The rings split the radius into thirds: with a radius of 3, ring is 0.99
                        // and ring2 is 1.98, so a landing 0.5 away scores m_RingValues.x, 1.5
                        // scores y and 2.5 scores z, each truncated to int.
                        float ring = m_Radius * 0.33f;
                        float ring2 = ring * 2;

                        if (distance < ring)
                        {
                            // Inner ring
                            PointsText((int)m_RingValues.x);
                            PlayParticle();
                        }
                        else if (distance < ring2)
                        {
                            // Middle ring
                            PointsText((int)m_RingValues.y);
                            PlayParticle();
                        }
                        else
                        {
                            // Outer ring
                            PointsText((int)m_RingValues.z);
                            PlayParticle();
                        }
                    }
                    else
                    {
                        // Give points baced off m_PointValue
                        PointsText(m_PointValue);
                        PlayParticle();
                    }
                }
                else
                {
                    // A miss always plays its line and awards no points; the kill-on-collect step
                    // below still runs.
                    StaticFunctions.EventCall("VO_MissedTarget", 0.0f, 0.0f);
                }
            }
            else
            {
                // Here the chance is 0.5, so one of the two lines plays only when the roll is at
                // most 0.5.
                StaticFunctions.EventCall("VO_RightOnTarget", "VO_DirectHit", 0.5f, 0.0f);

                PointsText(m_PointValue);
                PlayParticle();
            }

            if (m_KillOnCollect)
            {
                // The renderer is hidden at once, but destruction waits m_ParticleDelay (1 s) so
                // the particles can play; transform.parent must exist at this point.
                GetComponent<Renderer>().enabled = false;
                Destroy(this.gameObject, m_ParticleDelay);

                if(transform.parent.GetComponent<HelpText>() != null)
                {
                    if(transform.parent.GetComponent<HelpText>().m_HelpPrefab != null)
                    {
                        Destroy(transform.parent.GetComponent<HelpText>().m_HelpPrefab.gameObject);
                    }
                }
            }
        }

        protected void OnDrawGizmosSelected()
        {
            // Draws m_Radius as it currently stands: unscaled in edit mode, and scaled by
            // localScale.x once Start has run.
            if (m_ShowGizmo)
            {
                Gizmos.color = Color.yellow;
                Gizmos.DrawSphere(transform.position, m_Radius);
            }
        }

        protected void PointsText(int points)
        {
            PointsText obj = Instantiate(m_PointsTextPrefab, this.transform.position, Quaternion.identity);
            obj.Points = points;
        }

        protected void PlayParticle()
        {
            if (m_Particles != null)
            {
                m_Particles.Play();
            }
        }

        #endregion

        #region Private Methods

        #endregion

        #region Properties

        public SKSplineAnimator m_SplineAnimator;
        [SerializeField]
        protected float m_Radius = 1f;
        protected float m_ParticleDelay = 1f;

        [SerializeField]
        protected int m_PointValue;

        [SerializeField]
        protected PointsText m_PointsTextPrefab;

        [SerializeField]
        protected bool m_UseSpline;
        [SerializeField]
        protected bool m_UseRadius;
        [SerializeField]
        protected bool m_UseRings;
        [SerializeField]
        protected Vector3 m_RingValues;

        [HideInInspector]
        public bool m_Triggered = false;
        [SerializeField]
        protected bool m_KillOnCollect;
        [SerializeField]
        protected bool m_ShowGizmo;

        protected AudioSource m_Audio;
        [SerializeField]
        protected AudioClip m_TargetHitCip;

        protected ParticleSystem m_Particles;
        [SerializeField]
        private float Importance = 100.0f;
        [SerializeField] private float WaitTimeVO = 1.0f;
        [SerializeField] private AudioManager.ePriority SoundPriority;
        [SerializeField] private string SoundGroup;
        protected bool m_RadiusDistance = false;
        protected Vector3 m_LandingPos;
        protected CollisionHandler m_CollisionInfo;
        protected GameObject m_TriggeringObject;
        protected TargetBounce m_TargetBounce;

        #endregion
    }
}
