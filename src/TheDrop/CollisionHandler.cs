using UnityEngine;

namespace TheDrop
{
    /// <summary>
    /// Sits on a launched character. Its first landing lets the launcher go on to its delay, and a
    /// landing on anything but a target puts it on the ground, where it can no longer score.
    /// </summary>
    public class CollisionHandler : MonoBehaviour
    {
        #region Protected Methods

        protected void OnCollisionEnter(Collision col)
        {
            if (!m_Landed)
            {
                m_Landed = true;
                Launcher launcher = FindObjectOfType<Launcher>();
                if (launcher != null && launcher.m_State == Launcher.eState.Fired)
                {
                    launcher.m_State = Launcher.eState.Delay;
                }
            }

            if (col.gameObject.GetComponent<Target>() == null)
            {
                m_OnGround = true;
            }
        }

        #endregion

        #region Properties

        public bool m_OnGround = false;
        protected bool m_Landed = false;

        #endregion
    }
}
