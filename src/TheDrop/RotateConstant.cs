/*
 * Spins the object at a constant rate. m_RotationSpeed gives degrees per second for each axis,
 * applied every frame around local or world axes; for example, (0, 90, 0) makes a quarter turn
 * each second.
 */
using UnityEngine;

namespace TheDrop
{
    public class RotateConstant : MonoBehaviour
    {
        #region Constant Rotation
        [SerializeField]
        protected bool m_UseLocalAxis;
        public Vector3 m_RotationSpeed = Vector3.zero;
        #endregion

        #region Public Methods

        #endregion

        #region Protected Methods

        protected void Update()
        {
            if (m_UseLocalAxis)
            {
                transform.Rotate(m_RotationSpeed * Time.deltaTime, Space.Self);
            }
            else
            {
                transform.Rotate(m_RotationSpeed * Time.deltaTime, Space.World);
            }
        }

        #endregion

        #region Private Methods

        #endregion

        #region Properties

        #endregion
    }
}
