using UnityEngine;

namespace TheDrop
{
    /// <summary>
    /// Plays an animation state, only when it differs from the one last set, so callers may repeat it
    /// every frame.
    /// </summary>
    public class AnimController : MonoBehaviour
    {
        #region Public Methods

        public void SetAnim(string state)
        {
            if (state != m_State)
            {
                m_State = state;
                GetComponentInChildren<Animator>().Play(state);
            }
        }

        #endregion

        #region Properties

        protected string m_State;

        #endregion
    }
}
