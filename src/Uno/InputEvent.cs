using UnityEngine;

namespace Uno
{
    // Creates an event structure with event data when an control is triggered
    public struct InputEvent
    {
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

        /// <summary>
        /// Listeners branch on this id and then cast the control to the class registered under it.
        /// </summary>
        public eID id;
        public InputControl control;
        public string signalName;

        /// <summary>
        /// All three fields are copied as given. The control is shared by reference, not
        /// snapshotted.
        /// </summary>
        public InputEvent(eID inID, InputControl inControl, string inSignalName)
        {
            id = inID;
            control = inControl;
            signalName = inSignalName;
        }
    }
}
