using System.Collections.Generic;
using UnityEngine;

namespace Uno
{
// Creates a representation of an input device
// @brief Represents an abstract input device. Device can be one controller or a combination of multiple controllers/devices
    public abstract class InputDevice
    {
        // Contains a list of all available controls on this device
        protected Dictionary<InputControl.eID, InputControl> m_controls;

        // Device specific IDs
        public enum eDeviceID
        {
            // Unity's own Input manager
            DEVICE_UNITY,
        }

        // Pure virtual functions, all derivatives must override these methods
        public abstract void Initialize();		// Virtual constructor for derived classes to init
        /// <summary>
        /// Called once per frame by the owner. It must refresh every control before their states
        /// are read.
        /// </summary>
        public abstract void Update();			// Virtual function to process input
        public abstract void StartRumble(float intensity);
        public abstract void StopRumble();

        /// <summary>
        /// Null until Initialize has run.
        /// </summary>
        public Dictionary<InputControl.eID, InputControl> controls { get { return m_controls; } }

        /// <summary>
        /// Static, so every device reports the same id.
        /// </summary>
        public static eDeviceID id { get; } = eDeviceID.DEVICE_UNITY;
    }
} // End of namespace Uno
