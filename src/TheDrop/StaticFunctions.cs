using UnityEngine;
using Uno;

namespace TheDrop
{
    public class StaticFunctions : MonoBehaviour
    {
        /// <summary>
        /// Plays the clip when the roll falls within the chance. A chance of zero or less always
        /// plays it.
        /// </summary>
        public static void EventCall(string eventString, float chance, float delay)
        {
            if (chance > 0.0f)
            {
                float getChance = Random.Range(0.0f, 1.0f);
                if (getChance > chance)
                    return;
            }

            //play the VO
            AudioManager.Instance.PlaySound(eventString, 1.0f, null, delay);
        }

        public static void EventCall(string eventStringA, string eventStringB, float chance, float delay)
        {
            // Picks either clip with roughly equal odds before the chance check.
            if (Random.Range(0.0f, 1.0f) <= 0.5f)
            {
                EventCall(eventStringA, chance, delay);
            } else
            {
                EventCall(eventStringB, chance, delay);
            }
        }
    }

}
