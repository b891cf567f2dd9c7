/*
 * Keeps two objects hidden until the TimerUp signal, then shows them and fires the TimeIsUp
 * animator trigger. TimesUpSound plays a fixed sound.
 */
using DG.Tweening.Plugins.Options;
using UnityEngine;
using Uno;

namespace CustomLorvavioScript
{
    public class TimesUpHelper : MonoBehaviour
    {
        private Animator anim;

        public GameObject timeGO;
        public GameObject upGO;

        void Awake()
        {
            timeGO.SetActive(false);
            upGO.SetActive(false);

            SignalManager.Instance.SubscribeToSignal("TimerUp", StartTimesUp);
            // StartTimesUp uses this reference, so an Animator must sit on this same object.
            anim = GetComponent<Animator>();
        }

        void OnDestroy()
        {
            SignalManager.Instance.UnsubscribeToSignal("TimerUp", StartTimesUp);
        }

        public void TimesUpSound()
        {
            AudioManager.Instance.PlaySound("MiniGames_TimesUp!");
        }

        [ContextMenu("StartTimesUp")]
        void StartTimesUp()
        {

            timeGO.SetActive(true);
            upGO.SetActive(true);
            anim.SetTrigger("TimeIsUp");
        }

        public void DoneAnim()
        {

        }
    }
}
