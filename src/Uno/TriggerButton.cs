using UnityEngine;

namespace Uno
{
// Trigger implementation
    public class TriggerButton : Button
    {
        public float threshold { get; set; }

        public TriggerButton(eID id, float threshold) : base(id)
        {
            type = eType.BUTTON;
            this.threshold = threshold;
        }

        // Derived triggered button will have their own evaluate function
        public override void Update()
        {
            // Function exist for implementation agnostic classes
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Advances one step per call, so Update must run exactly once per frame. With threshold
        /// 0.2, the sequence 0.5, 0.5, 0.1, 0.1 gives PRESSED, HELD, RELEASED, INACTIVE.
        /// </summary>
        protected void EvaluateState(float axis)
        {
            // Inclusive: an axis exactly equal to threshold counts as down.
            if (axis >= threshold)
            {
                switch (state)
                {
                    case eState.INACTIVE:
                        state = eState.PRESSED;
                        break;

                    case eState.PRESSED:
                        state = eState.HELD;
                        break;

                    case eState.HELD:
                        state = eState.HELD;
                        break;

                    // Pressing again on the frame right after a release goes straight back to
                    // PRESSED.
                    case eState.RELEASED:
                        state = eState.PRESSED;
                        break;
                }
            }
            else
            {
                switch (state)
                {
                    case eState.INACTIVE:
                        state = eState.INACTIVE;
                        break;

                    // A one-frame tap still reports RELEASED before going INACTIVE.
                    case eState.PRESSED:
                        state = eState.RELEASED;
                        break;

                    case eState.HELD:
                        state = eState.RELEASED;
                        break;

                    // RELEASED lasts exactly one frame.
                    case eState.RELEASED:
                        state = eState.INACTIVE;
                        break;
                }
            }
        }
    }

// Derived from TriggerButton
    public class CastARTriggerButton : TriggerButton
    {
        public CastARTriggerButton(eID id, float threshold) : base(id, threshold)
        {
        }

        // Overrided Evalueate, determines the state of the button 
        public override void Update()
        {
            // A constant 0 never reaches a positive threshold, so this button stays INACTIVE.
            float axis = 0f;
            EvaluateState(axis);
        }
    }

    public class Tilt5TriggerButton : TriggerButton
    {
        string m_analogID;

        /// <summary>
        /// With the default threshold of 0, the button counts as down even at rest, because a 0
        /// axis passes the &gt;= test.
        /// </summary>
        public Tilt5TriggerButton(eID id, string analogID, float threshold = 0f) : base(id, threshold)
        {
            m_analogID = analogID;
        }

        // Overrided Evalueate, determines the state of the button 
        public override void Update()
        {
            // evaluates trigger axis as children
            float axis = Mathf.Abs(TiltFive.Input.GetTrigger(TiltFive.ControllerIndex.Primary));

            // Determine state based on axis
            EvaluateState(axis);
        }
    }

// Derived from TriggerButton
    public class UnityTriggerButton : TriggerButton
    {
        string m_analogID;

        public UnityTriggerButton(eID id, string analogID, float threshold = 0f) : base(id, threshold)
        {
            m_analogID = analogID;
        }

        // Overrided Evalueate, determines the state of the button 
        public override void Update()
        {
            float axis = Mathf.Abs(Input.GetAxis(m_analogID));
            EvaluateState(axis);
        }
    }
} // end of namespace Uno
