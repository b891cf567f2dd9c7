using UnityEngine;

namespace Uno
{
// Class toggles a renderer on and off at specified times
    public class FlashRenderer : MonoBehaviour
    {
        /// <summary>
        /// Chooses whether the renderer starts visible or hidden.
        /// </summary>
        [SerializeField]
        // Toggle at what state
        private bool m_startOn = true;

        [SerializeField]
        // Set for how long should we be on
        [Range(0f, 5f)]
        private float m_timeOn = 0f;

        [SerializeField]
        // Set for how long should we be off
        [Range(0f, 5f)]
        private float m_timeOff = 0f;

        // Keep track of the current timer
        private float m_timer = 0f;
        // Renderer to toggle
        private Renderer m_renderer;
        // Start is called before the first frame update
        void Start()
        {
            // Get renderer
            m_renderer = GetComponent<Renderer>();
            if (m_renderer == null)
            {
                // Sometimes there are multiple renderers
                m_renderer = GetComponentInChildren<Renderer>();
            }

            // The renderer's enabled flag is the only on/off state, so the timer always measures
            // the current phase.
            m_renderer.enabled = m_startOn;
        }

        // Update is called once per frame
        void Update()
        {
            bool onState = m_renderer.enabled;
            // increment timer
            m_timer += Time.deltaTime;

            // With m_timeOn 0.5 and m_timeOff 0.25, the renderer is visible for 0.5 s, then hidden
            // for 0.25 s, and repeats. At 0 the phase flips on every frame.
            if ( onState && m_timer >= m_timeOn ||
                !onState && m_timer >= m_timeOff)
            {
                // Reset timer
                m_timer = 0f;
                // Toggle renderer
                m_renderer.enabled = !m_renderer.enabled;
            }
        }
    }
} // end of namespace Uno
