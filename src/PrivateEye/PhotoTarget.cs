/*
 * Marks an object as something the player can photograph, and carries its preview image, its
 * special flag and the animation state it was spawned with. Other components subscribe to
 * PhotoStart and PhotoEnd, and the Play methods raise these only when a handler is attached.
 */
using UnityEngine;
using Framework;

namespace PrivateEye
{
    public class PhotoTarget : MonoBehaviour
    {
        [SerializeField]
        private Texture     m_previewTexture;
        [SerializeField]
        private bool        m_special;

        public delegate void PhotoEvent();
        public event PhotoEvent PhotoStart;
        public event PhotoEvent PhotoEnd;

        public Texture previewTexture
        {
            get => m_previewTexture;
            set => m_previewTexture = value;
        }
        public bool special => m_special;
        public string animationState { get; set; }

        public void PlayStartReaction()
        { 
            if (PhotoStart != null)
                PhotoStart();
        }

        public void PlayEndReaction()
        {
            if (PhotoEnd != null)
                PhotoEnd();
        }
   }
}
