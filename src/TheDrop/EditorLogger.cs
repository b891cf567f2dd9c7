using UnityEngine;

namespace TheDrop
{
    /// <summary>
    /// Holds the scroll speed of a scene that has no GameController.
    /// </summary>
    public class EditorLogger : MonoBehaviour
    {
        #region Properties

        public float m_GlobalSpeed = 3f;

        #endregion
    }
}
