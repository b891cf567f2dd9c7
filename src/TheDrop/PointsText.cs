using TMPro;
using UnityEngine;

namespace TheDrop
{
    /// <summary>
    /// Shows the points scored on its text, then removes itself after its lifetime.
    /// </summary>
    public class PointsText : MonoBehaviour
    {
        #region Protected Methods

        protected void Start()
        {
            GetComponentInChildren<TMP_Text>().text = Points.ToString();
            Destroy(gameObject, m_LifeTime);
        }

        #endregion

        #region Properties

        public int Points;

        [SerializeField]
        protected float m_LifeTime = 1f;

        #endregion
    }
}
