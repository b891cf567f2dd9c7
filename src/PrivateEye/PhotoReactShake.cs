/*
 * When the reaction ends, shakes the object's position, rotation and scale with DOTween over one
 * shared duration. Each shake uses 10 vibrations, 90 degrees of randomness and a fade-out.
 */
using UnityEngine;
using Framework;
using DG.Tweening;

namespace PrivateEye
{
    [RequireComponent(typeof(PhotoTarget))]    
    public class PhotoReactShake : PhotoReaction
    {
        [SerializeField]
        private float       m_duration;
        [SerializeField]
        private Vector3     m_shakePosStrength;
        [SerializeField]
        private Vector3     m_shakeRotStrength;
        [SerializeField]
        private Vector3     m_shakeScaleStrength;

        protected override void EndReaction()
        {
            // A zero strength vector skips that channel, so only the configured kinds of shake
            // start a tween.
            if (m_shakePosStrength.sqrMagnitude != 0)
                transform.DOShakePosition(m_duration, m_shakePosStrength, 10, 90, false, true);
            
            if (m_shakeRotStrength.sqrMagnitude != 0)
                transform.DOShakeRotation(m_duration, m_shakeRotStrength, 10, 90, true);
            
            if (m_shakeScaleStrength.sqrMagnitude != 0)
                transform.DOShakeScale(m_duration, m_shakeScaleStrength, 10, 90, true);            
        }
    }
}
