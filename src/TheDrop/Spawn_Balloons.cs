/*
 * Accumulates scaled frame time and, once it reaches m_SpawnInterval, resets it to zero, dropping
 * any leftover, then instantiates m_BalloonPrefab unrotated at a random offset from this object.
 */
using UnityEngine;

namespace TheDrop
{
    /// <summary>
    /// While enabled, spawns a balloon at a random point of its area each interval.
    /// </summary>
    public class Spawn_Balloons : MonoBehaviour
    {
        #region Protected Methods

        protected void Update()
        {
            m_Timer += Time.deltaTime;
            if (m_Timer >= m_SpawnInterval)
            {
                m_Timer = 0f;
                // m_Area is the full size of the box, so halving keeps offsets within half of it
                // either way: the default 10 by 0 by 10 gives x and z between −5 and 5, and y
                // always 0.
                Vector3 offset = new Vector3(Random.Range(-m_Area.x, m_Area.x), Random.Range(-m_Area.y, m_Area.y), Random.Range(-m_Area.z, m_Area.z)) * 0.5f;
                Instantiate(m_BalloonPrefab, transform.position + offset, Quaternion.identity);
            }
        }

        #endregion

        #region Properties

        [SerializeField]
        protected GameObject m_BalloonPrefab;
        [SerializeField]
        protected Vector3 m_Area = new Vector3(10f, 0f, 10f);
        [SerializeField]
        protected float m_SpawnInterval = 2f;

        protected float m_Timer;

        #endregion
    }
}
