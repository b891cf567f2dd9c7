using UnityEngine;

namespace Uno
{
// Creates a representation of an input control
// @brief Represents a control on an input device. Types include Button, Joystick, and Trigger
    public abstract class InputControl
    {
        // Types of controls
        public enum eType
        {
            BUTTON,
            TRIGGER,
            JOYSTICK
        }

        // IDs of controls
        public enum eID
        {
            BUTTON_A,
            BUTTON_B,
            BUTTON_X,
            BUTTON_Y,
            BUTTON_1,
            BUTTON_2,
            BUTTON_START,
            BUTTON_LEFT_THUMB,

            BUTTON_TRIGGER,
            TRIGGER,

            JOYSTICK
        }

        // Virtual function to update the control
        public abstract void Update();

        public eID id { get; set; }

        public eType type { get; set; }

        /// <summary>
        /// Subclasses set type in their constructors. Only the id is fixed here.
        /// </summary>
        public InputControl(eID inID)
        {
            id = inID;
        }

        // Common method to cast an InputControl to any specific type
        public static T cast<T>(InputControl inputControl) where T : InputControl
        {
            // Succeeds for the exact type or any base type, so a Tilt5TriggerButton casts to
            // TriggerButton or Button.
            if (inputControl is T)
            {
                return (T)inputControl;
            }
            else
            {
                // A mismatched type throws instead of returning null, so callers must match the
                // event id to the right control class.
                throw new System.NotImplementedException();
            }
        }
    }
} // end of namespace Uno
