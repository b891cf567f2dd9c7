/*
 * Holds a clump's spline choice and index and its optional help prefab as public fields for other
 * components to read; it defines no behaviour itself.
 */
using UnityEngine;

namespace TheDrop
{
    public class TargetClump : MonoBehaviour
    {
        #region Public Methods

        #endregion

        #region Protected Methods

        #endregion

        #region Private Methods

        #endregion

        #region Properties

        public bool m_UseSpline;
        public int m_SplineIndex;

        public bool m_UseHelp = false;
        public GameObject m_HelpPrefab;


        #endregion
    }
}
