/*
 * Keeps the SKSplineAnimator on this object disabled until the StartGame signal, then enables it
 * after m_delay seconds, so path movement begins only once play starts. OnDestroy removes the
 * subscription.
 */
using UnityEngine;
using SplineKitPro;

namespace PrivateEye
{
    [RequireComponent(typeof(SKSplineAnimator))]
    public class StartSplineAnimatorDelayed : MonoBehaviour
    {
        [SerializeField]
        private float m_delay;

        private SKSplineAnimator m_animator;

        // Start is called before the first frame update
        void Start()
        {
            m_animator = GetComponent<SKSplineAnimator>();
            m_animator.enabled = false;

            Uno.SignalManager.Instance.SubscribeToSignal("StartGame", OnGameStart);
        }

        private void OnDestroy()
        {
            Uno.SignalManager.Instance.UnsubscribeToSignal("StartGame", OnGameStart);
        }

        private void OnGameStart()
        {
            Invoke("StartAnimator", m_delay);
        }

        private void StartAnimator()
        {
            m_animator.enabled = true;
        }
    }
}
