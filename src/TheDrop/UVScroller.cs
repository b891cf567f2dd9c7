using UnityEngine;

namespace TheDrop
{
    /// <summary>
    /// Scrolls the main texture of its renderer at its speed while scrolling is on.
    /// </summary>
    public class UVScroller : MonoBehaviour
    {
        #region Protected Methods

        protected void Update()
        {
            if (m_Scrolling)
            {
                Material material = GetComponent<Renderer>().material;
                material.SetTextureOffset("_MainTex", material.GetTextureOffset("_MainTex") + m_Speed * Time.deltaTime);
            }
        }

        #endregion

        #region Properties

        public bool m_Scrolling = false;

        [SerializeField]
        protected Vector2 m_Speed = new Vector2(0f, 0.1f);

        #endregion
    }
}
