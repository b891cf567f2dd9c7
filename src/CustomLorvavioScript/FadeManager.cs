/*
 * Fades a full-screen image between two colors when the FadeOut or FadeIn signal arrives. Once the
 * fade time has passed, it emits FadeOutComplete or FadeInComplete. FadeOut also emits
 * kHideInstructions right away.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Uno;
using DG.Tweening;

namespace CustomLorvavioScript
{
    public class FadeManager : MonoBehaviour
    {
        public float fadeTimer = 0.1f;
        public Image blockingImage;
        public Color fadedOutColor;
        public Color fadedInColor;

        void Awake()
        {
            SignalManager.Instance.SubscribeToSignal("FadeOut", FadeOut);
            SignalManager.Instance.SubscribeToSignal("FadeIn", FadeIn);
        }

        void OnDestroy()
        {
            SignalManager.Instance.UnsubscribeToSignal("FadeOut", FadeOut);
            SignalManager.Instance.UnsubscribeToSignal("FadeIn", FadeIn);
        }

        public void FadeOut()
        {
            // SetUpdate(true) runs the tween on unscaled time, so fades still play while
            // Time.timeScale is zero.
            blockingImage.DOColor(fadedOutColor, fadeTimer).SetUpdate(true);
            StartCoroutine(SendMessage(fadeTimer, "FadeOutComplete"));
            SignalManager.Instance.EmitSignal("kHideInstructions");
        }

        public void FadeIn()
        {
            blockingImage.DOColor(fadedInColor, fadeTimer).SetUpdate(true);
            StartCoroutine(SendMessage(fadeTimer, "FadeInComplete"));
        }

        public void FadeToBlack()
        {
            FadeOut();
        }

        IEnumerator SendMessage(float timeWaiting, string signalName)
        {
            // The realtime wait matches the unscaled tween, so the completion signal fires when
            // the fade ends even with time scaled to zero.
            yield return new WaitForSecondsRealtime(timeWaiting);
            SignalManager.Instance.EmitSignal(signalName);
        }
    }
}
