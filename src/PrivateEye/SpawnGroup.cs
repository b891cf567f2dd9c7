/*
 * Chooses in Awake which of its child spawn points can be used. It keeps all of them when
 * m_maxSpawns is at least their count; otherwise it keeps m_maxSpawns of them, drawn through a
 * RandomSampler. Because this runs in Awake, the choice is ready before any spawner's Start reads
 * spawnPoints.
 */
using UnityEngine;
using Framework;

namespace PrivateEye
{
    public class SpawnGroup : MonoBehaviour
    {
        [SerializeField]
        private int m_maxSpawns;

        private SpawnPoint[] m_spawnPoints;
        public SpawnPoint[] spawnPoints => m_spawnPoints;

        private void Awake()
        {
            SpawnPoint[] allPoints = GetComponentsInChildren<SpawnPoint>();
            if (m_maxSpawns < allPoints.Length)
            {
                m_spawnPoints = new SpawnPoint[m_maxSpawns];
                RandomSampler sampler = new RandomSampler(0, allPoints.Length);

                for (int i = 0; i < m_maxSpawns; ++i)
                    m_spawnPoints[i] = allPoints[sampler.Next()];
            }
            else
            {
                m_spawnPoints = allPoints;
            }
        }
    }
}
