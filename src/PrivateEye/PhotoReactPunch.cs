/*
 * When the reaction ends, punches the object's position, rotation and scale by the configured
 * offsets with DOTween. All three tweens share one duration and use 10 vibrations with full
 * elasticity.
 */
using UnityEngine;
using Framework;
using DG.Tweening;

namespace PrivateEye
{
    [RequireComponent(typeof(PhotoTarget))]    
    public class PhotoReactPunch : PhotoReaction
    {
        [SerializeField]
        private float       m_duration;
        [SerializeField]
        private Vector3     m_positionOffset;
        [SerializeField]
        private Vector3     m_rotationOffset;
        [SerializeField]
        private Vector3     m_scaleOffset;

        protected override void EndReaction()
        {
            transform.DOPunchPosition(m_positionOffset, m_duration, 10, 1, false);
            transform.DOPunchRotation(m_rotationOffset, m_duration, 10, 1);
            transform.DOPunchScale(m_scaleOffset, m_duration, 10, 1);
        }
    }
}
