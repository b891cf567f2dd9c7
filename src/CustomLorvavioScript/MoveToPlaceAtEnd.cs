/*
 * On the ExitGame signal, reparents this object and tweens it to a local position and rotation
 * over a set time. It can also tween its scale.
 */
using System.Security;
using DG.Tweening;
using UnityEngine;
using Uno;

namespace CustomLorvavioScript
{
    public class MoveToPlaceAtEnd : MonoBehaviour
    {
        public float timer = 1;
        public Vector3 destination;
        public Vector3 FinalRotation = new Vector3(0, -180, 0);
        public Vector3 ChangeScaleVector = Vector3.one;
        public bool ChangeScale;
        public Transform parentReference;
        // Start is called before the first frame update
        void Start()
        {
            SignalManager.Instance.SubscribeToSignal("ExitGame", MoveToPlace);
        }

        void OnDestroy()
        {
            SignalManager.Instance.UnsubscribeToSignal("ExitGame", MoveToPlace);
        }

        void MoveToPlace()
        {
            // Reparenting comes first because the tweens target local values, which are relative
            // to the new parent.
            transform.parent = parentReference;

            transform.DOLocalMove(destination, timer, false);
            transform.DOLocalRotate(FinalRotation, timer);
            if (ChangeScale)
                transform.DOScale(ChangeScaleVector, timer);
        }
    }
}
