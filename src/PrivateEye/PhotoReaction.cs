using UnityEngine;

namespace PrivateEye
{
    /// <summary>
    /// Base of the reactions of a photo target: hooks the target's start and end events.
    /// </summary>
    [RequireComponent(typeof(PhotoTarget))]
    public abstract class PhotoReaction : MonoBehaviour
    {
        private PhotoTarget m_target;

        private void Awake()
        {
            m_target = GetComponent<PhotoTarget>();
            m_target.PhotoStart += StartReaction;
            m_target.PhotoEnd += EndReaction;
        }

        private void OnDestroy()
        {
            m_target.PhotoStart -= StartReaction;
            m_target.PhotoEnd -= EndReaction;
        }

        /// <summary>
        /// Plays when the camera has found the target.
        /// </summary>
        protected virtual void StartReaction()
        {
        }

        /// <summary>
        /// Plays when the photo has been taken.
        /// </summary>
        protected virtual void EndReaction()
        {
        }
    }
}
