using System.Collections.Generic;
using SplineKitPro;
using UnityEngine;

namespace TheDrop
{
    /// <summary>
    /// Spawns the clumps of its list in turn at its own position, one each interval, while active.
    /// </summary>
    public class TargetSpawner : MonoBehaviour
    {
        #region Public Methods

        /// <summary>
        /// Keeps the children of the splines object, in order, for clumps that ride a spline.
        /// </summary>
        public void RegisterSplines(GameObject splines)
        {
            m_Splines.Clear();
            foreach (Transform spline in splines.transform)
            {
                m_Splines.Add(spline.gameObject);
            }
        }

        public void SpawnInit()
        {
            m_IsActive = true;
            // The first clump comes at once
            m_Timer = m_SpawnInterval;
        }

        #endregion

        #region Protected Methods

        protected void Update()
        {
            if (!m_IsActive || m_SpawnList == null || m_SpawnList.Length == 0)
            {
                return;
            }

            m_Timer += Time.deltaTime;
            if (m_Timer >= m_SpawnInterval)
            {
                m_Timer = 0f;
                Spawn(m_SpawnList[m_NextClump]);
                m_NextClump = (m_NextClump + 1) % m_SpawnList.Length;
            }
        }

        protected void Spawn(TargetClump prefab)
        {
            TargetClump clump = Instantiate(prefab, transform.position, transform.rotation);

            if (clump.m_UseSpline)
            {
                clump.GetComponent<SKSplineAnimator>().SplineGameObject = m_Splines[clump.m_SplineIndex];
            }

            if (clump.m_UseHelp)
            {
                clump.GetComponent<HelpText>().DisplayText(clump.m_HelpPrefab);
            }
        }

        #endregion

        #region Properties

        public TargetClump[] m_SpawnList;
        public bool m_IsActive = false;

        [SerializeField]
        protected float m_SpawnInterval = 3f;

        protected float m_Timer;
        protected int m_NextClump;
        protected List<GameObject> m_Splines = new List<GameObject>();

        #endregion
    }
}
