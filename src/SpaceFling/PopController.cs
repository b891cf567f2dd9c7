using UnityEngine;

namespace SpaceFling
{
    /// <summary>
    /// Sits on the parent of a ball; while m_LandFollowers is set, the push pops trailing the ball
    /// fly off to land.
    /// </summary>
    public class PopController : MonoBehaviour
    {
        public bool m_LandFollowers;
    }
}
