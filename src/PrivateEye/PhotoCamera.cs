using UnityEngine;

namespace PrivateEye
{
    /// <summary>
    /// Looks along its forward ray for the current target. Once found, the target's start reaction
    /// plays, and after the capture time the photo is taken.
    /// </summary>
    public class PhotoCamera : MonoBehaviour
    {
        [SerializeField]
        private float m_captureTime = 1.0f;
        [SerializeField]
        private int m_points = 100;
        [SerializeField]
        private float m_range = 100.0f;

        private PhotoTargetManager m_manager;
        private PhotoTarget m_target;
        private float m_timer;

        public bool targetFound { get; private set; }

        private void Start()
        {
            m_manager = FindObjectOfType<PhotoTargetManager>();
        }

        private void Update()
        {
            PhotoTarget current = m_manager.currentTarget;
            RaycastHit hit;
            bool seen = current != null && Physics.Raycast(transform.position, transform.forward, out hit, m_range)
                && hit.collider.GetComponentInParent<PhotoTarget>() == current;

            // Losing the target before the photo is taken starts the capture over
            if (!seen)
            {
                targetFound = false;
                return;
            }

            if (!targetFound)
            {
                targetFound = true;
                m_timer = 0.0f;
                m_target = current;
                m_target.PlayStartReaction();
            }

            m_timer += Time.deltaTime;
            if (m_timer >= m_captureTime)
            {
                targetFound = false;
                Uno.SignalManager.Instance.EmitSignal<int>("AddToScore", m_points);
                m_target.PlayEndReaction();
            }
        }
    }
}
