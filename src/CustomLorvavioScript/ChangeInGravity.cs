/*
 * Replaces global physics gravity with a configured vector while this component lives, and
 * restores the earlier value when it is destroyed.
 */
using UnityEngine;

namespace CustomLorvavioScript
{
    public class ChangeInGravity : MonoBehaviour
    {
        [SerializeField] private Vector3 newGravity;
        private Vector3 oldGravity;

        void OnDestroy()
        {
            Physics.gravity = oldGravity;
        }

        void Start()
        {
            oldGravity = Physics.gravity;
            Physics.gravity = newGravity;
        }
    }
}
