using UnityEngine;

namespace Uno
{
// Componen to be attached to spell
// Adds autodestruct to child trail renderers, to gracefully escape from the spell
    class DetachTrailOnDestroy : MonoBehaviour
    {
        /// <summary>
        /// Filled in Awake; OnDestroy reads it to find the trails to release.
        /// </summary>
        TrailRenderer[] m_renderers;

        void Awake()
        {
            // Find trails
            m_renderers = GetComponentsInChildren<TrailRenderer>();
        }

        void OnDestroy()
        {
            foreach (TrailRenderer renderer in m_renderers)
            {
                // Unity's null check: a trail already destroyed along with the spell tests false
                // and is skipped.
                if (renderer)
                {
                    // Add auto destruct for clean exit
                    renderer.autodestruct = true;
                    // detach this 
                    renderer.transform.parent = null;
                }
            }
        }
    }
}
