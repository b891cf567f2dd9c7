/*
 * Each frame turns this object to face a target transform, then adds a fixed Euler offset to its
 * local rotation. Nothing happens while no target is set.
 */
using UnityEngine;

namespace CustomLorvavioScript
{
    public class LookAtTransform : MonoBehaviour
    {
        public Vector3 offset = Vector3.zero;
        public Transform objective;
        private Vector3 tempValue;

        // Update is called once per frame
        void Update()
        {
            if (objective != null)
            {
                transform.LookAt(objective);
                if (offset != Vector3.zero)
                {
                    tempValue = transform.localEulerAngles;
                    tempValue += offset;
                    transform.localEulerAngles = tempValue;
                }
            }

        }
    }
}
