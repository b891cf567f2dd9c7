using UnityEngine;

namespace SpaceFling
{
    /// <summary>
    /// Sits on a ball and counts the push pops that trail it; each new one trails one place further
    /// along the chain.
    /// </summary>
    public class PushPopChainController : MonoBehaviour
    {
        // Offset of each place along the chain, sideways and up
        [SerializeField]
        private Vector2 m_Spacing = new Vector2(0.5f, 0.25f);

        private int m_Followers;

        public Vector2 ChainNewPushPop()
        {
            m_Followers++;
            return m_Spacing * m_Followers;
        }
    }
}
