using UnityEngine;

namespace PrivateEye
{
    /// <summary>
    /// The phone holder: keeps its transform on the followed transform.
    /// </summary>
    public class FollowCamera : MonoBehaviour
    {
        [SerializeField]
        private Transform m_target;

        private void LateUpdate()
        {
            if (m_target != null)
            {
                transform.position = m_target.position;
                transform.rotation = m_target.rotation;
            }
        }
    }
}
