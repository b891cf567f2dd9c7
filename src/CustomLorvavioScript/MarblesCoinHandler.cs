/*
 * Counts collected coins and shows the count in a text element. After a start delay, it fades that
 * text and a coin image in from transparent. Awake stores the component in a static Instance for
 * callers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Uno;
using DG.Tweening;
using TMPro;

namespace CustomLorvavioScript
{
    public class MarblesCoinHandler : MonoBehaviour
    {
        public float waitingTime = 3;


        public Text textContainer;
        public Image imageCoin;
        public float timeShowUI;
        private int currentCoins;

        void Awake()
        {
            instance = this;
        }

        private static MarblesCoinHandler instance;
        public static MarblesCoinHandler Instance
        {
            get
            {
                return instance;
            }
        }


        IEnumerator Start()
        {
            yield return new WaitForSeconds(waitingTime);

            Color oldTextColor = textContainer.color;
            Color tempTextColor = oldTextColor;

            Color oldImageColor = imageCoin.color;
            Color tempImageColor = oldImageColor;

            // Only alpha is zeroed, so the fade restores the original color exactly; for example,
            // white at alpha 1 starts at alpha 0 and tweens back over timeShowUI seconds.
            tempTextColor.a = 0;
            tempImageColor.a = 0;

            textContainer.color = tempTextColor;
            textContainer.DOColor(oldTextColor, timeShowUI);

            imageCoin.color = tempImageColor;
            imageCoin.DOColor(oldImageColor, timeShowUI);
        }

        public void AddCoin()
        {
            currentCoins++;
            textContainer.text = "" + currentCoins;
        }
    }
}
