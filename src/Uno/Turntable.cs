using UnityEngine;

namespace Uno
{
// Class turns the scene about the world up axis with the joystick while enabled
    public class Turntable : MonoBehaviour
    {
        public static Turntable instance;

        // Degrees per second at full tilt
        [SerializeField]
        private float m_speed = 90f;

        private float m_tilt;

        private void Awake()
        {
            instance = this;
            SignalManager.Instance.SubscribeToSignal<InputEvent>("InputEvent", OnInput);
        }

        private void OnDestroy()
        {
            SignalManager.Instance.UnsubscribeToSignal<InputEvent>("InputEvent", OnInput);
        }

        private void OnInput(InputEvent inputEvent)
        {
            if (inputEvent.id == InputEvent.eID.JOYSTICK)
                m_tilt = InputControl.cast<Joystick>(inputEvent.control).axis.x;
        }

        // Update is called once per frame, only while enabled
        private void Update()
        {
            transform.Rotate(Vector3.up * m_tilt * m_speed * Time.deltaTime, Space.World);
        }
    }
} // end of namespace Uno
