/*
 * Slides the object in world space at a steady speed along m_Direction. With m_UseGlobalScroll
 * set, Start copies the speed once from the GameController, or from an EditorLogger when there is
 * no controller, so later changes to those values do not reach it.
 */
using UnityEngine;

namespace TheDrop
{
    public class Scroller : MonoBehaviour
    {
        #region Public Methods

        #endregion

        #region Protected Methods

        protected void Start()
        {
            m_Controller = FindObjectOfType<GameController>();
            if (m_Controller != null)
            {
                if (m_UseGlobalScroll)
                {
                    m_ScrollSpeed = m_Controller.m_GlobalScrollSpeed;
                }
            }
            else
            {
                // With no GameController and m_UseGlobalScroll set, an EditorLogger must exist.
                m_Logger = FindObjectOfType<EditorLogger>();
                if(m_UseGlobalScroll)
                {
                    m_ScrollSpeed = m_Logger.m_GlobalSpeed;
                }
            }
        }

        protected void FixedUpdate()
        {
            // Inside FixedUpdate Time.deltaTime returns the fixed step; m_Direction is not
            // normalised, so (0, 0, -2) at speed 3 moves 6 units a second.
            transform.Translate(m_Direction * m_ScrollSpeed * Time.deltaTime, Space.World);
        }

        #endregion

        #region Private Methods

        #endregion

        #region Properties

        [SerializeField]
        protected bool m_UseGlobalScroll = true;
        [SerializeField]
        protected Vector3 m_Direction;
        [SerializeField]
        public float m_ScrollSpeed;
        protected GameController m_Controller;
        protected EditorLogger m_Logger;

        #endregion
    }
}
