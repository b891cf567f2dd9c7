using UnityEngine;

namespace Uno
{
// Derived from Input button. Overrides evaluate for Tilt5 implementation for button states
    public class Tilt5Button : Button
    {
        private TiltFive.Input.WandButton m_buttonID;

        public Tilt5Button(eID inID, TiltFive.Input.WandButton buttonID) : base(inID)
        {
            m_buttonID = buttonID;
        }

        // Overrided Evalueate, determines the state of the button 
        public override void Update()
        {
            // Order matters: the down edge is checked before the held state, so the first frame
            // reads PRESSED rather than HELD.
            if (TiltFive.Input.GetButtonDown(m_buttonID, TiltFive.ControllerIndex.Primary))
                state = eState.PRESSED;
            else if (TiltFive.Input.GetButton(m_buttonID, TiltFive.ControllerIndex.Primary))
                state = eState.HELD;
            else if (TiltFive.Input.GetButtonUp(m_buttonID, TiltFive.ControllerIndex.Primary))
                state = eState.RELEASED;
            else
                state = eState.INACTIVE;
        }
    }

// Derived from Input button. Overrides evaluate for Unity implementation for button states
    public class UnityButton : Button
    {
        private string m_buttonID;

        public UnityButton(eID inID, string buttonID) : base(inID)
        {
            m_buttonID = buttonID;
        }

        // Overrided Evalueate, determines the state of the button 
        public override void Update()
        {
            // Same precedence as the Tilt5 version. An undefined button name makes Unity throw.
            if (Input.GetButtonDown(m_buttonID))
                state = eState.PRESSED;
            else if (Input.GetButton(m_buttonID))
                state = eState.HELD;
            else if (Input.GetButtonUp(m_buttonID))
                state = eState.RELEASED;
            else
                state = eState.INACTIVE;
        }
    }
} // end of namespace Uno
