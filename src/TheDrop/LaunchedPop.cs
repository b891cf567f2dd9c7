/*
 * Defines only an empty Start, so adding it to an object changes nothing in play.
 */
using UnityEngine;

namespace TheDrop
{
    public class LaunchedPop : MonoBehaviour
    {
        #region Public Methods

        #endregion

        #region Protected Methods

        protected void Start()
        {

        }

        #endregion

        #region Private Methods

        #endregion

        #region Properties

        #endregion
    }
}
