/*
 * Drives a special skydiver target. Its children stay hidden until SpecialEvent shows them and
 * starts the parachute path. When the photo reaction ends, the diver drops the parachute and falls
 * to the ground below. The fall is scheduled with Invoke, and the landing is timed from the
 * computed fall time.
 */
using UnityEngine;
using Framework;
using DG.Tweening;
using Uno;
using SplineKitPro;

namespace PrivateEye
{
    public class SkydiverController : MonoBehaviour
    {
        [SerializeField]
        private Rigidbody m_parachute;
        [SerializeField]
        private Vector3 m_parachuteDetachVelocity;
        [SerializeField]
        private float m_parachuteDrag;
        [SerializeField]
        private float m_parachuteFloatTime;
        [SerializeField]
        private Vector3 m_endRotation;
        [SerializeField]
        private float m_rotateTime;

        [SerializeField]
        private float m_fallSpeed = 1.0f;

        private AnimationController m_animController;
        private PhotoTarget m_photoTarget;
        private SKSplineAnimator m_splineAnimator;

        private bool m_detached;

        // Start is called before the first frame update
        private void Start()
        {
            m_animController = GetComponent<AnimationController>();
            m_photoTarget = GetComponent<PhotoTarget>();
            m_splineAnimator = transform.parent.GetComponent<SKSplineAnimator>();
            // PhotoEnd is raised by PhotoTarget.PlayEndReaction, so the detach and the fall begin
            // when that reaction ends.
            m_photoTarget.PhotoEnd += PhotoReaction;

            foreach(Transform t in transform)
            {
                t.gameObject.SetActive(false);
            }
        }

        public void SpecialEvent()
        {
            foreach (Transform t in transform)
            {
                t.gameObject.SetActive(true);
            }

            m_splineAnimator.enabled = true;
            m_animController.PlayAnimation("Parachute");
        }

        private void PhotoReaction()
        {
            m_splineAnimator.enabled = false;
            Detach();
            m_animController.PlayAnimation("FlyReact");
            // Invoke finds the method by name, so renaming Fall would break this call without a
            // compile error.
            Invoke("Fall", 1.25f);
        }

        public void Detach()
        {
            // The flag stops a second photo from detaching the parachute or restarting the
            // rotation.
            if (!m_detached)
            {
                transform.DORotate(m_endRotation, m_rotateTime);
                // Unparenting the parachute and turning off isKinematic hand it to physics; it
                // drifts with the set drag and impulse and is destroyed after m_parachuteFloatTime
                // seconds.
                m_parachute.transform.parent = null;
                m_parachute.isKinematic = false;
                m_parachute.drag = m_parachuteDrag;
                m_parachute.AddForce(m_parachuteDetachVelocity, ForceMode.Impulse);
                Destroy(m_parachute.gameObject, m_parachuteFloatTime);

                m_detached = true;
            }
        }

        public void Fall()
        {
            RaycastHit hit;
            if (Physics.Raycast(transform.position, Vector3.down, out hit))
            {
                m_animController.PlayAnimation("Fall");
                m_splineAnimator.enabled = false;
                // Moves the diver out from under the spline-animated parent, so the path no longer
                // carries it.
                transform.parent = m_splineAnimator.transform.parent;
                // Fall time is distance over speed: a hit 10 units below at speed 2 takes 5 s, and
                // Land is queued at 4.75 s so the landing animation starts just before touchdown.
                float dt = hit.distance / m_fallSpeed;
                transform.DOMove(hit.point, dt).SetEase(Ease.InCubic);
                Invoke("Land", dt * .95f);
            }
        }

        private void Land()
        {
            m_animController.PlayAnimation("Land");
        }
    }
}
