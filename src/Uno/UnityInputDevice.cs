/*
 * Builds the same eID-to-control table as Tilt5InputDevice from Tilt Five wand controls, then
 * updates each control on every Update. The only difference is a higher trigger-button threshold.
 * Initialize must run first so that m_controls exists.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Uno
{
// Unity Input implementation
    public class UnityInputDevice : InputDevice
    {
        // Initialization function called on start of instantiation
        public override void Initialize()
        {
            // Initialize controls
            m_controls = new Dictionary<InputControl.eID, InputControl>();
            // Same mapping: A, B, X and Y are the virtual left, down, right and up directions, 1
            // and 2 are the right and left bumpers, START is center and LEFT_THUMB is the stick
            // click.
            m_controls[InputControl.eID.BUTTON_A] = new Tilt5Button(InputControl.eID.BUTTON_A, TiltFive.Input.WandButton.VIRTUAL_LEFT);
            m_controls[InputControl.eID.BUTTON_B] = new Tilt5Button(InputControl.eID.BUTTON_B, TiltFive.Input.WandButton.VIRTUAL_DOWN);
            m_controls[InputControl.eID.BUTTON_X] = new Tilt5Button(InputControl.eID.BUTTON_X, TiltFive.Input.WandButton.VIRTUAL_RIGHT);
            m_controls[InputControl.eID.BUTTON_Y] = new Tilt5Button(InputControl.eID.BUTTON_Y, TiltFive.Input.WandButton.VIRTUAL_UP);
            m_controls[InputControl.eID.BUTTON_1] = new Tilt5Button(InputControl.eID.BUTTON_1, TiltFive.Input.WandButton.BUMPER_RIGHT);
            m_controls[InputControl.eID.BUTTON_2] = new Tilt5Button(InputControl.eID.BUTTON_2, TiltFive.Input.WandButton.BUMPER_LEFT);
            m_controls[InputControl.eID.BUTTON_START] = new Tilt5Button(InputControl.eID.BUTTON_START, TiltFive.Input.WandButton.CENTER);
            m_controls[InputControl.eID.BUTTON_LEFT_THUMB] = new Tilt5Button(InputControl.eID.BUTTON_LEFT_THUMB, TiltFive.Input.WandButton.STICK_CLICK);
            // A threshold of 0.6 means a half-pulled trigger (0.5) stays INACTIVE here, while the
            // 0.2 threshold in Tilt5InputDevice would report PRESSED.
            m_controls[InputControl.eID.BUTTON_TRIGGER] = new Tilt5TriggerButton(InputControl.eID.BUTTON_TRIGGER, "Trigger", 0.6f);
            m_controls[InputControl.eID.TRIGGER] = new Tilt5Trigger(InputControl.eID.TRIGGER, "Trigger");
            m_controls[InputControl.eID.JOYSTICK] = new Tilt5Joystick(InputControl.eID.JOYSTICK, "Horizontal", "Vertical");
        }

        private void OnDestroy()
        {
        }

        // Function checks current input state
        public override void Update()
        {
            // Update all controls
            foreach (InputControl.eID id in m_controls.Keys)
            {
                // Each call moves button, trigger and joystick state forward by one step.
                // Listeners read the states after this call.
                m_controls[id].Update();
            }
        }

        /// <summary>
        /// No-op. The intensity argument is ignored, as is StopRumble.
        /// </summary>
        public override void StartRumble(float intensity)
        {
        }

        public override void StopRumble()
        {
        }
    }
}
