/*
 * Copies a followed transform's world position onto this object every frame, leaving rotation and
 * scale alone.
 */
using DG.Tweening;
using UnityEngine;

namespace CustomLorvavioScript
{
    public class MirrorTransformPos : MonoBehaviour
    {
        public Transform toFollow;

        // Update is called once per frame
        void Update()
        {
            if (toFollow != null)
            {
                transform.position = toFollow.position;
            }
        }
    }
}
