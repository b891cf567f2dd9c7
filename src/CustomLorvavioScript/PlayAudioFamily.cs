/*
 * Plays the named clip on the voice channel at low priority, first stopping whatever that channel
 * was playing.
 */
using UnityEngine;
using Uno;

namespace CustomLorvavioScript
{
    public class PlayAudioFamily : MonoBehaviour
    {
        public string AudioName;
        public void PlayAudioFamilyElement()
        {

            AudioManager.Instance.StopChannel(AudioManager.eChannel.VO);
            AudioManager.Instance.PlaySoundChannel(AudioName, AudioManager.eChannel.VO, AudioManager.ePriority.LOW, 100);

        }
    }
}
