/*
 * Spawns a marker where a launched object lands and grows it to a scale of three over one second
 * with iTween; Target calls this on the colliding player's object.
 */
using UnityEngine;

namespace TheDrop
{
    public class LandingMarker : MonoBehaviour
    {
        #region Public Methods

        // Called on landing
        public void PlaceMarker(Vector3 hitPos)
        {
            iTween.ScaleTo(Instantiate(m_LandingMarker, hitPos, Quaternion.identity), new Vector3(3f, 3f, 3f), 1f);
        }

        #endregion

        #region Protected Methods

        #endregion

        #region Private Methods

        #endregion

        #region Properties

        [SerializeField]
        protected GameObject m_LandingMarker;

        #endregion
    }
}
