using UnityEngine;

namespace Uno
{
// Joystick implementation
    public class Joystick : InputControl
    {
        public Vector2 axis { get; set; }
        public float deadzone { get; set; }

        public Joystick(eID id) : base(id)
        {
            type = eType.JOYSTICK;
            axis = Vector2.zero;
            // Default dead zone. Readers of the axis decide whether to apply it.
            deadzone = 0.2f;
        }

        // Derived joysticks will have their own evaluate function
        public override void Update()
        {
            throw new System.NotImplementedException();
        }
    }

// Derived from Joystick
    public class CastARJoystick : Joystick
    {
        public CastARJoystick(eID id) : base(id)
        {
        }

        /// <summary>
        /// Axis is never written here, so it stays at Vector2.zero.
        /// </summary>
        public override void Update()
        {
        }
    }

    public class Tilt5Joystick : Joystick
    {
        string axisX;
        string axisY;

        public Tilt5Joystick(eID id, string axisX, string axisY) : base(id)
        {
            this.axisX = axisX;
            this.axisY = axisY;
        }

        /// <summary>
        /// Always reads controller 0. Only one wand is polled.
        /// </summary>
        public override void Update()
        {
            // Update joystick from the wand's stick tilt
            axis = TiltFive.Input.GetStickTilt(TiltFive.ControllerIndex.Primary);
        }
    }

// Derived from Joystick
    public class UnityJoystick : Joystick
    {
        string axisX;
        string axisY;

        public UnityJoystick(eID id, string axisX, string axisY) : base(id)
        {
            this.axisX = axisX;
            this.axisY = axisY;
        }

        public override void Update()
        {
            // Update x and y of joystick based on which analog x(horizontal) and y(vertical) axis are mapped to
            Vector2 temp = axis;
            // Unity's GetAxis throws if the axis name is not defined in the Input Manager.
            temp.x = Input.GetAxis(axisX);
            temp.y = Input.GetAxis(axisY);
            axis = temp;
        }
    }
} // end of namespace Uno
