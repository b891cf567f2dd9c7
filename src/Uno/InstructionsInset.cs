using UnityEngine;

namespace Uno
{
// Class shows one instruction page at a time
    public class InstructionsInset : MonoBehaviour
    {
        [SerializeField]
        private GameObject[] m_pages = new GameObject[0];

        private int m_page;

        private void Awake()
        {
            ShowPage();
        }

        // Moves dir pages, wrapping round at either end
        public void TogglePage(int dir)
        {
            if (m_pages.Length == 0)
                return;
            m_page = ((m_page + dir) % m_pages.Length + m_pages.Length) % m_pages.Length;
            ShowPage();
        }

        private void ShowPage()
        {
            for (int i = 0; i < m_pages.Length; i++)
                m_pages[i].SetActive(i == m_page);
        }
    }
} // end of namespace Uno
