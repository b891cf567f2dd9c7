using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Uno
{
// Class plays sounds by name, on channels that play one sound at a time or as one-shots
    public class AudioManager : ManagerBase
    {
        // Null when no AudioManager is in the scene
        public static AudioManager Instance { get; private set; }

        // Channels
        public enum eChannel
        {
            VO              // Voice over
        }

        // Priority of a sound on a channel
        public enum ePriority
        {
            LOW,            // plays only when the channel is free or plays a less important sound
            FORCE           // replaces what the channel plays
        }

        // Clips, found by name
        [SerializeField]
        private List<AudioClip> m_clips = new List<AudioClip>();

        private Dictionary<eChannel, AudioSource> m_channels = new Dictionary<eChannel, AudioSource>();
        private Dictionary<eChannel, float> m_importance = new Dictionary<eChannel, float>();

        private void Awake()
        {
            Instance = this;
            foreach (eChannel channel in System.Enum.GetValues(typeof(eChannel)))
                m_channels[channel] = gameObject.AddComponent<AudioSource>();
        }

        private void Start()
        {
            StartCoroutine(Initialize());
        }

        public override IEnumerator Initialize()
        {
            SignalManager.Instance.EmitSignal<ManagerBase>("ManagerInitialized", this);
            yield break;
        }

        public void StopChannel(eChannel channel)
        {
            m_channels[channel].Stop();
        }

        public void PlaySoundChannel(string name, eChannel channel, ePriority priority, float importance = 100, float wait = 0)
        {
            AudioClip clip = FindClip(name);
            AudioSource source = m_channels[channel];
            if (clip == null)
                return;
            if (priority == ePriority.LOW && source.isPlaying && m_importance[channel] >= importance)
                return;

            m_importance[channel] = importance;
            source.Stop();
            StartCoroutine(PlayAfter(source, clip, wait));
        }

        // Plays a one-shot at the given place, after the delay
        public void PlaySound(string name, float volume = 1, Transform at = null, float delay = 0)
        {
            AudioClip clip = FindClip(name);
            if (clip == null)
                return;

            GameObject oneShot = new GameObject(name);
            oneShot.transform.parent = transform;
            oneShot.transform.position = at != null ? at.position : transform.position;
            AudioSource source = oneShot.AddComponent<AudioSource>();
            source.volume = volume;
            StartCoroutine(PlayAfter(source, clip, delay));
            Destroy(oneShot, delay + clip.length);
        }

        public void PlaySound3D(string name, Transform at, float volume)
        {
            PlaySound(name, volume, at);
        }

        private IEnumerator PlayAfter(AudioSource source, AudioClip clip, float delay)
        {
            if (delay > 0)
                yield return new WaitForSeconds(delay);
            source.clip = clip;
            source.Play();
        }

        private AudioClip FindClip(string name)
        {
            AudioClip clip = m_clips.Find(c => c != null && c.name == name);
            if (clip == null)
                Debug.LogWarning("AudioManager: no clip named " + name);
            return clip;
        }
    }
} // end of namespace Uno
