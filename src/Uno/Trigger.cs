using UnityEngine;

namespace Uno
{
// Trigger implementation
    public class Trigger : InputControl
    {
        /// <summary>
        /// Kept non-negative by the derived classes, which take the absolute value.
        /// </summary>
        public float axis { get; set; }

        public Trigger(eID id) : base(id)
        {
            type = eType.TRIGGER;
            axis = 0f;
        }

        // Derived triggers will have their own evaluate function
        public override void Update()
        {
            // Function exist for implementation agnostic classes
            throw new System.NotImplementedException();
        }
    }

// Derived from Trigger
    public class CastARTrigger : Trigger
    {
        public CastARTrigger(eID id) : base(id)
        {
        }

        // Overrided Evalueate, determines the axis of the trigger
        public override void Update()
        {
        }
    }

    public class Tilt5Trigger : Trigger
    {
        string m_analogID;

        public Tilt5Trigger(eID id, string analogID) : base(id)
        {
            m_analogID = analogID;
        }

        // Overrided Evalueate, determines the axis of the trigger
        public override void Update()
        {
            // evaluates trigger axis 
            axis = Mathf.Abs(TiltFive.Input.GetTrigger(TiltFive.ControllerIndex.Primary));
        }
    }

// Derived from Trigger
    public class UnityTrigger : Trigger
    {
        string m_analogID;

        public UnityTrigger(eID id, string analogID) : base(id)
        {
            m_analogID = analogID;
        }

        // Overrided Evalueate, determines the axis of the trigger
        public override void Update()
        {
            // Throws if m_analogID is not a defined Input Manager axis.
            axis = Mathf.Abs(Input.GetAxis(m_analogID));
        }
    }
} // end of namespace Uno
