/*
 * Pauses the SKSplineAnimator on this object or a parent while the photo reaction runs, and
 * enables it again when the reaction ends.
 */
using UnityEngine;
using Framework;

using SplineKitPro;

namespace PrivateEye
{
    [RequireComponent(typeof(PhotoTarget))]
    public class PhotoReactSpline : PhotoReaction
    {
        private SKSplineAnimator m_animator;

        private void Start()
        {
            m_animator = GetComponentInParent<SKSplineAnimator>();
        }

        protected override void StartReaction()
        {
            m_animator.enabled = false;
        }

        protected override void EndReaction()
        {
            m_animator.enabled = true;
        }
    }
}
