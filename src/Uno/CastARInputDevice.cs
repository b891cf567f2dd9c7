using UnityEngine;

namespace Uno
{
// CastAR Input implementation
    public class CastARInputDevice : InputDevice
    {
        // Initialization function called on start of instantiation
        public override void Initialize()
        {
        }

        /// <summary>
        /// Plain method on a non-MonoBehaviour class, so Unity never calls it.
        /// </summary>
        private void OnDestroy()
        {
        }

        // Function checks current input state
        public override void Update()
        {
            // Update all controls
            foreach (InputControl.eID id in m_controls.Keys)
            {
                // Each control refreshes its own state. The device only drives the loop, in
                // dictionary order.
                m_controls[id].Update();
            }
        }

        public override void StartRumble(float intensity)
        {
        }

        public override void StopRumble()
        {
        }
    }
}
