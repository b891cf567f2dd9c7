/*
 * Wraps a menu item with select, deselect and confirm events, and scales its name label in or out.
 * Awake fires the deselect event once and records the label's scale, which SelectedItem tweens
 * back to.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

namespace CustomLorvavioScript
{
    public class SelectableElement : MonoBehaviour
    {

        public UnityEvent selectedItem;
        public UnityEvent deSelectedItem;
        public UnityEvent confirmItem;
        public bool enabledItem = true;

        public bool showPlayButton = true;
        public Transform gameName;
        private Vector3 originalSize;

        void Awake()
        {
            deSelectedItem?.Invoke();
            originalSize = gameName.localScale;
        }
        public void SelectedItem(float timer)
        {
            selectedItem?.Invoke();
            gameName.DOScale(originalSize, timer);
        }
        public void DeSelectedItem(float timer)
        {
            deSelectedItem?.Invoke();
            gameName.DOScale(Vector3.zero, timer);
        }

        public void ConfirmItem()
        {
            // Disabled items ignore confirmation, so their confirm event never fires.
            if (enabledItem)
                confirmItem?.Invoke();
        }
    }
}
