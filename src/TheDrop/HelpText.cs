/*
 * Spawns a help object at an anchor transform and can later destroy it. With m_FaceCamera set, the
 * spawned object is detached and given world rotation, and Update moves it onto the anchor each
 * frame, so it follows the anchor's position but not its rotation.
 */
using UnityEngine;

namespace TheDrop
{
    public class HelpText : MonoBehaviour
    {
        #region Public Methods

        #endregion

        #region Protected Methods

        protected void Update()
        {
            // set the position
            if (m_FaceCamera && m_HelpPrefab != null)
            {
                m_HelpPrefab.transform.position = m_HelpTextPos.position;
            }
        }

        public void DisplayText(GameObject helpPrefab)
        {
            GameObject helper = Instantiate(helpPrefab, m_HelpTextPos.position, m_HelpTextPos.rotation, this.transform);
            // m_HelpPrefab holds the spawned instance, not the prefab; a second call overwrites
            // it, so RemoveText then destroys only the newest one.
            m_HelpPrefab = helper;

            if (m_FaceCamera)
            {
                m_HelpPrefab.transform.parent = null;
                m_HelpPrefab.transform.rotation = Quaternion.identity;
            }
        }
        public void RemoveText()
        {
            if (m_HelpPrefab != null)
            {
                Destroy(m_HelpPrefab);
            }
        }

        #endregion

        #region Private Methods

        #endregion

        #region Properties

        [SerializeField]
        protected Transform m_HelpTextPos;
        [SerializeField]
        protected bool m_FaceCamera;

        public GameObject m_HelpPrefab;

        #endregion
    }
}
