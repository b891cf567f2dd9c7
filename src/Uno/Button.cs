using UnityEngine;

namespace Uno
{
// Button control for input
    public class Button : InputControl
    {
        /// <summary>
        /// The per-frame lifecycle of a press. Derived controls move between these states once per
        /// Update.
        /// </summary>
        public enum eState
        {
            INACTIVE,           // neither pressed nor released
            PRESSED,            // first press
            HELD,               // second and further pressing                     
            RELEASED            // first release
        }

        // Current state of the button
        public eState state { get; set; } = eState.INACTIVE;

        /// <summary>
        /// Starts INACTIVE so the first frame a control is down reads as PRESSED.
        /// </summary>
        public Button(eID id) : base(id)
        {
            type = eType.BUTTON;
            state = eState.INACTIVE;
        }

        // Derived buttons will have their own evaluate function
        public override void Update()
        {
            // Function exist for implementation agnostic classes
            throw new System.NotImplementedException();
        }
    }
}
