using System.Collections;
using UnityEngine;

namespace Uno
{
// Class owns the input device and sends the state of its controls as InputEvent signals every frame
    public class InputManager : ManagerBase
    {
        // The wand
        private InputDevice m_device = new Tilt5InputDevice();

        // Start is called before the first frame update, after every Awake, so the ServiceLocator listens
        private void Start()
        {
            StartCoroutine(Initialize());
        }

        public override IEnumerator Initialize()
        {
            m_device.Initialize();
            SignalManager.Instance.EmitSignal<ManagerBase>("ManagerInitialized", this);
            yield break;
        }

        // Update is called once per frame
        private void Update()
        {
            if (m_device.controls == null)
                return;

            m_device.Update();

            foreach (InputControl control in m_device.controls.Values)
            {
                // The event's id is the control's id
                SignalManager.Instance.EmitSignal<InputEvent>("InputEvent", new InputEvent((InputEvent.eID)control.id, control, "InputEvent"));
            }

            // The start button pauses the game
            if (InputControl.cast<Button>(m_device.controls[InputControl.eID.BUTTON_START]).state == Button.eState.PRESSED)
                SignalManager.Instance.EmitSignal("PauseGame");
        }
    }
} // end of namespace Uno
