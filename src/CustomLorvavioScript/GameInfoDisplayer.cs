/*
 * Writes a title and a description into two assigned text components, replacing whatever text they
 * held.
 */
using TMPro;
using UnityEngine;

namespace CustomLorvavioScript
{
    public class GameInfoDisplayer : MonoBehaviour
    {
        public TMP_Text titleComponent;
        public TMP_Text descriptionComponent;
        public void ChangeOption(string title, string description)
        {
            titleComponent.text = title;
            descriptionComponent.text = description;
        }
    }
}
